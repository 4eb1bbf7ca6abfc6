/*
 * Asset holding an ordered array of pop-up lines, creatable from the editor's asset menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PopUpScript", menuName = "PopUp Script")]
public class PopupScript : ScriptableObject
{
    public PopupLine[] lines;
}
