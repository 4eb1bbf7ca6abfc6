/*
 * Asset describing one pawn type: id, name, avatar, prefab, and text for range, charge and
 * description.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Pawn", menuName = "Pawn Data")]
public class PawnData : ScriptableObject
{
    public int pid;
    public string pname;
    public Sprite pavatar;
    public GameObject pprefab;
    public string pshootrange;
    public string pchargetime;
    public string pdesc;

}
