/*
 * Asset type holding an ordered array of dialogue lines, creatable from the editor's asset menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ScriptData", menuName = "Script Data")]
public class NovelScript : ScriptableObject
{
    public ScriptLine[] lines;
}
