/*
 * Splits one typed command into words and looks up the menu, level-selection and strategy objects
 * currently in the scene. It then calls the same methods their UI would and advances the engine by
 * one frame. A command is accepted only when its guard holds: the scene object exists, its button
 * or panel is shown, and its arguments parse and fall in range. Anything else is reported as
 * unknown or unavailable. Index and Point check the arguments, Cards limits card indexes to a
 * visible list, and place and move replay a begin, drag and end sequence with frames in between.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Turns one typed command into the call that the game's buttons and drags make, then runs one frame.
/// </summary>
public static class Commands
{
    public const string Help = "commands: wait S | start | credits | level ID | next | choose N | card N | place N X Y | move P X Y | focus P | remove | play | pause | reset | levels | quit";

    /// <summary>
    /// Runs one command line; false when it asks to quit.
    /// </summary>
    public static bool Run(string line)
    {
        // RemoveEmptyEntries lets repeated spaces through, so "place  0 1 2" still splits into
        // four words.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            // A blank line does nothing and runs no frame.
            return true;
        }
        if (words[0] == "quit")
        {
            // quit is checked before Execute, so it never runs a frame.
            return false;
        }
        try
        {
            if (!Execute(words))
            {
                Console.WriteLine("Unknown or unavailable here: " + line.Trim());
            }
        }
        catch (Exception e)
        {
            // A command that throws is logged and the loop goes on; the frame below still runs.
            Debug.LogException(e);
        }
        // Every non-blank line that is not quit advances one frame, whether it was handled or not.
        Engine.Frame();
        return true;
    }

    static bool Execute(string[] w)
    {
        // The scene objects are looked up again for each command, so after a scene change the
        // guards see whichever ones now exist; a missing one is null and disables its commands.
        AudioClip click = Resources.Load<AudioClip>("Audios/Click");
        MainMenuScene menu = UnityEngine.Object.FindObjectOfType<MainMenuScene>();
        LevelSelectionScene levels = UnityEngine.Object.FindObjectOfType<LevelSelectionScene>();
        StrategyController strategy = UnityEngine.Object.FindObjectOfType<StrategyController>();
        switch (w[0])
        {
            // Invariant culture makes "wait 0.5" parse the same in any locale.
            case "wait" when w.Length == 2 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                Engine.Run(seconds);
                return true;
            case "start" when menu != null:
                menu.PlayButtonSFX(click);
                menu.LevelSelectionScene();
                return true;
            case "credits" when menu != null:
                menu.PlayButtonSFX(click);
                menu.ToggleCredit();
                return true;
            case "level" when levels != null && w.Length == 2:
                levels.PlayButtonSFX(click);
                levels.Level(w[1]);
                return true;
            case "next" when strategy != null && VisualNovelController.Instance.storyPanel.activeSelf:
                VisualNovelController.Instance.NextLine();
                return true;
            // The option must be in range and its slot shown, so "choose 1" is refused when the
            // current line offers only one option.
            case "choose" when strategy != null && w.Length == 2 && int.TryParse(w[1], out int option)
                && option >= 0 && option < VisualNovelController.Instance.optionSlots.Length && VisualNovelController.Instance.optionSlots[option].activeInHierarchy:
                VisualNovelController.Instance.ChooseOption(option);
                return true;
            // Cards returns 0 while the card list is hidden, so every index fails then.
            case "card" when Index(w, 2, out int card, Cards(strategy)):
                UIController.Instance.pawndrags[card].GetComponent<PawnDragView>().OnClick();
                return true;
            // Index checks for exactly four words first, so Point can read w[2] and w[3] without
            // running past the array.
            case "place" when Index(w, 4, out int placed, Cards(strategy)) && Point(w, out Vector3 to):
                PawnDragView view = UIController.Instance.pawndrags[placed].GetComponent<PawnDragView>();
                // The world point becomes the screen position in Input.mousePosition, then the
                // drag is split into phases with one Engine.Frame between each.
                Input.mousePosition = Camera.main.WorldToScreenPoint(to);
                view.OnBeginDrag();
                Engine.Frame();
                view.OnMouseDrag();
                Engine.Frame();
                view.OnEndDrag();
                return true;
            // Pawn indexes run over strategy.pawns, with a count of 0 when no strategy object
            // exists.
            case "move" when Index(w, 4, out int moved, strategy != null ? strategy.pawns.Count : 0) && Point(w, out Vector3 target):
                PawnInfoView info = InfoView(strategy, moved);
                Input.mousePosition = Camera.main.WorldToScreenPoint(target);
                info.OnBeginDrag();
                Engine.Frame();
                info.OnMouseDrag();
                Engine.Frame();
                info.OnEndDrag();
                return true;
            case "focus" when Index(w, 2, out int focused, strategy != null ? strategy.pawns.Count : 0):
                InfoView(strategy, focused).OnClick();
                return true;
            case "remove" when strategy != null && UIController.Instance.removeButton.activeSelf:
                strategy.RemoveFocalPawn();
                return true;
            case "play" when strategy != null && UIController.Instance.playButton.activeSelf:
                strategy.SimulationStart();
                return true;
            case "pause" when strategy != null && UIController.Instance.pauseButton.activeSelf:
                strategy.SimulationPause();
                return true;
            case "reset" when strategy != null:
                GameController.Instance.ResetLevel();
                return true;
            case "levels" when strategy != null:
                GameController.Instance.LevelSelection();
                return true;
        }
        return false;
    }

    /// <summary>
    /// The number of cards the user can click: none while the card list is hidden.
    /// </summary>
    static int Cards(StrategyController strategy)
    {
        return strategy != null && UIController.Instance.pawnDragList.gameObject.activeInHierarchy ? UIController.Instance.pawndrags.Count : 0;
    }

    static PawnInfoView InfoView(StrategyController strategy, int index)
    {
        return strategy.pawns[index].GetComponent<Pawn>().infoView.GetComponent<PawnInfoView>();
    }

    /// <summary>
    /// True when the command has its word count and its first argument indexes a list of that size.
    /// </summary>
    static bool Index(string[] w, int length, out int index, int count)
    {
        index = -1;
        // && stops at the first failed test, so w[1] is read only once the word count matches;
        // callers use index only when this returns true.
        return w.Length == length && int.TryParse(w[1], out index) && index >= 0 && index < count;
    }

    static bool Point(string[] w, out Vector3 point)
    {
        // The single & runs both TryParse calls, so x and y are both assigned before use; "place 0
        // 1.5 -2" gives (1.5, -2, 0).
        bool ok = float.TryParse(w[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
            & float.TryParse(w[3], NumberStyles.Float, CultureInfo.InvariantCulture, out float y);
        point = new Vector3(x, y, 0);
        return ok;
    }
}
