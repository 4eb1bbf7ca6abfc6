/*
 * Data for one dialogue line: a speaker sprite, name, text, effect strings and side flag, plus
 * choices that each lead to another NovelScript.
 */
using UnityEngine;

[System.Serializable]
public class ScriptOption
{
    public string label;
    public NovelScript result;
}

[System.Serializable]
public class ScriptLine
{
    public Sprite sprite;
    public string name;
    public string content;
    public string[] effstring;
    public bool left = true;
    public ScriptOption[] options;
}
