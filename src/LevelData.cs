/*
 * Level asset: starting pawns with their positions, pawn types offered to the player, and optional
 * story and popup scripts.
 */
using UnityEngine;

[System.Serializable]
public class PawnStatus
{
    public PawnData pawnData;
    public Vector2 pawnPosition;
}

[CreateAssetMenu(fileName = "Level", menuName = "Level Data")]
public class LevelData : ScriptableObject
{
    public NovelScript storyScript;
    public PopupScript popupScript;
    public PawnStatus[] pawns;
    public PawnData[] pawnOptions;
}
