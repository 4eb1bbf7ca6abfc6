/*
 * Exposes a LevelData reference through a static Instance, which the copy that woke most recently
 * sets.
 */
using UnityEngine;

public class TempLevelDataSaver : MonoBehaviour
{
    [SerializeField] public LevelData levelData;

    public static TempLevelDataSaver Instance { get; private set; }


    private void Awake()
    {
        Instance = this;
    }
}
