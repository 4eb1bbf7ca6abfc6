/*
 * Serializable pop-up entry holding a sprite, its text and a float delay value.
 */
using UnityEngine;

[System.Serializable]
public class PopupLine
{
    public Sprite sprite;
    public string content;
    public float delay;
}
