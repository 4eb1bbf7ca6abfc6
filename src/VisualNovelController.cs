/*
 * Steps through a NovelScript one line at a time on the story panel, showing the speaker's name,
 * text, avatar and as many options as fit the slots. InitScript starts a script, NextLine and
 * ChooseOption move it on, and Advance calls StartGame once the last line is passed. StartGame
 * hides the panel, leaves cinematic mode, switches the game to Strategy and runs the level's popup
 * tips in a coroutine that StopPopUpTexts can cancel.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays a level's story on the story panel, then starts the game and its popup tips.
/// </summary>
public class VisualNovelController : MonoBehaviour
{
    // singleton ref for access
    protected static VisualNovelController _instance;

    public GameObject storyPanel;
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI contentText;
    public Image leftAvatar;
    public Image rightAvatar;
    /// <summary>
    /// Each slot shows one option's label in its TextMeshProUGUI child.
    /// </summary>
    public GameObject[] optionSlots;

    NovelScript currentScript;
    int currentLine;
    Coroutine popUpTexts;

    public void Awake()
    {
        // Each Awake overwrites the shared instance, so Instance returns the one that woke last.
        _instance = this;
    }

    public static VisualNovelController Instance
    {
        get
        {
            return _instance;
        }
    }

    public void InitScript(NovelScript script)
    {
        currentScript = script;
        currentLine = 0;
        storyPanel.SetActive(true);
        ShowLine();
    }

    void ShowLine()
    {
        // Expects at least one line; an empty lines array fails here.
        ScriptLine line = currentScript.lines[currentLine];
        nameText.text = line.name;
        contentText.text = line.content;

        // The speaker's avatar shows on its side and the other one is hidden.
        Image avatar = line.left ? leftAvatar : rightAvatar;
        Image other = line.left ? rightAvatar : leftAvatar;
        avatar.gameObject.SetActive(true);
        avatar.sprite = line.sprite;
        other.gameObject.SetActive(false);

        for (int i = 0; i < optionSlots.Length; i++)
        {
            // A null or empty options array hides every slot; with three options and two slots,
            // only the first two show.
            bool shown = line.options != null && i < line.options.Length;
            optionSlots[i].SetActive(shown);
            if (shown)
            {
                optionSlots[i].GetComponentInChildren<TextMeshProUGUI>().text = line.options[i].label;
            }
        }
    }

    public void NextLine()
    {
        // While options show, only ChooseOption moves the story on.
        ScriptOption[] options = currentScript.lines[currentLine].options;
        // An empty options array, as Line's params produces, does not block.
        if (options != null && options.Length > 0)
        {
            return;
        }
        Advance();
    }

    public void ChooseOption(int index)
    {
        ScriptOption option = currentScript.lines[currentLine].options[index];
        if (option.result != null)
        {
            InitScript(option.result);
        }
        else
        {
            Advance();
        }
    }

    void Advance()
    {
        currentLine++;
        // Passing the last line starts the game: with three lines, the call that moves to index 3
        // calls StartGame.
        if (currentLine >= currentScript.lines.Length)
        {
            StartGame();
            return;
        }
        ShowLine();
    }

    public void StartGame()
    {
        storyPanel.SetActive(false);
        UIController.Instance.CinematicMode(false);
        GameController.Instance.gameState = GameController.GameState.Strategy;

        PopupScript popupScript = TempLevelDataSaver.Instance.levelData.popupScript;
        if (popupScript != null)
        {
            popUpTexts = StartCoroutine(PopUpTexts(popupScript));
        }
    }

    IEnumerator PopUpTexts(PopupScript popupScript)
    {
        foreach (PopupLine line in popupScript.lines)
        {
            // The waits run one after another, so delays of 1 and 3 show tips at 1 s and 4 s.
            yield return new WaitForSeconds(line.delay);
            UIController.Instance.ShowFloatingDialog(line.sprite, line.content);
        }
    }

    public void StopPopUpTexts()
    {
        if (popUpTexts != null)
        {
            StopCoroutine(popUpTexts);
            popUpTexts = null;
        }
        // The dialog is hidden even when no coroutine was running.
        UIController.Instance.HideFloatingDialog();
    }
}
