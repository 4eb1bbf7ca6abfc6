/*
 * Drives Level_1 through the player's text commands and checks the scene they leave: the opening
 * setup, popup tips, placing cards into the pass chain, editing pawns, reset, the info view and
 * sprite sorting. Pawn 0 is the striker and placed pawns follow in order; placing takes the card
 * at the given index and the rest shift down, so tests often place card 0 again.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelTests : Game
{
    static int Count(string name) => Object.FindObjectsOfType<Transform>().Count(t => t.name == name);

    [Fact]
    public void SetUpGivesTheStrikerTheBallCardsAndInfoViews()
    {
        Start("Level_1", true);
        Run("wait 0.3");
        Football ball = Object.FindObjectOfType<Football>();
        // With the story on, the striker starts at x −6 and the ball half a unit ahead of it,
        // already under its control.
        Assert.Equal(new Vector3(-6, 0, 0), PawnAt(0).transform.position);
        Assert.Equal(new Vector3(-5.5f, 0, 0), ball.transform.position);
        Assert.Equal(PawnAt(0), Strategy.currentBallController);
        Assert.Equal(PawnAt(0), ball.ballController);
        Assert.Equal(new[] { "Passer", "Dribbler", "Phantom" }, UIController.Instance.pawndrags.Select(d => d.GetComponent<PawnDragView>().data.pname));
        Assert.Equal(1, GameObject.Find("Info").transform.childCount);
        Assert.Equal(1f, UIController.Instance.cinematicMask.Find("Bottom").localScale.y, 3);
    }

    [Fact]
    public void PopupTipsShowInTurnUntilPlayStopsThem()
    {
        StartLevel();
        TextMeshProUGUI content = UIController.Instance.floatingDialog.Find("Content").GetComponent<TextMeshProUGUI>();
        // No tip shows at 0.9 s; by 1.6 s the first tip is up with the dialog at x 660.
        Run("wait 0.9");
        Assert.Equal("", content.text);
        Run("wait 0.7");
        Assert.Equal("Drag a card onto the pitch to place a pawn.", content.text);
        Assert.Equal(660f, UIController.Instance.floatingDialog.localPosition.x, 1);

        // Playing slides the dialog out to x 2820 but leaves its text in place.
        Run("play", "wait 3");
        Assert.Equal("Drag a card onto the pitch to place a pawn.", content.text);
        Assert.Equal(2820f, UIController.Instance.floatingDialog.localPosition.x, 1);
    }

    [Fact]
    public void PlacingACardSpawnsItsPawnAndLinksTheChain()
    {
        StartLevel();
        Run("card 0");
        Assert.Equal("Passer", UIController.Instance.pawnInfo.Find("Stats").Find("Name").Find("Text").GetComponent<TextMeshProUGUI>().text);

        Run("place 0 -2.5 0");
        Assert.Equal(2, Strategy.pawns.Count);
        Assert.Equal("Passer(Clone)", PawnAt(1).name);
        Assert.Equal(new Vector3(-2.5f, 0, 0), PawnAt(1).transform.position);
        Assert.Equal(new[] { "Dribbler", "Phantom" }, UIController.Instance.pawndrags.Select(d => d.GetComponent<PawnDragView>().data.pname));
        Assert.Equal(PawnAt(1), PawnAt(0).potentialPassee);
        Assert.Equal(3, Count("OnLinkEffect(Clone)"));
        Assert.Contains(Object.FindObjectsOfType<AudioSource>(), a => a.clip.name == "Stone 06");
        Assert.True(GameObject.Find("DottedLine").transform.childCount > 0);

        PawnInfoView moving = PawnAt(1).infoView.GetComponent<PawnInfoView>();
        PawnDragView card = UIController.Instance.pawndrags[0].GetComponent<PawnDragView>();
        // The drags interleave: a card dropped while a placed pawn is still being dragged spawns
        // nothing and leaves the phase at SettingPositon until the pawn's drag ends.
        moving.OnBeginDrag();
        card.OnBeginDrag();
        Engine.Frame();
        card.OnMouseDrag();
        moving.OnMouseDrag();
        card.OnEndDrag();
        Assert.Equal(StrategyController.PlacingPhase.SettingPositon, Strategy.placingPhase);
        Engine.Frame();
        moving.OnEndDrag();
        Assert.Equal(2, Strategy.pawns.Count);
        Assert.Equal(StrategyController.PlacingPhase.Idle, Strategy.placingPhase);

        Color before = UIController.Instance.playButton.GetComponent<Image>().color;
        // Once every card is used, the play button changes colour.
        Run("place 0 1 0", "place 0 4.5 0", "wait 0.3");
        Assert.Empty(UIController.Instance.pawndrags);
        Assert.NotEqual(before, UIController.Instance.playButton.GetComponent<Image>().color);
    }

    [Fact]
    public void DroppingOnADisplaceableSpotKeepsTheCard()
    {
        StartLevel();
        // Both spots are expected to refuse the card, so it stays in the list and no pawn spawns.
        Run("place 0 7 0.5");
        Run("place 0 -5.5 0.5");
        Assert.Single(Strategy.pawns);
        Assert.Equal(3, UIController.Instance.pawndrags.Count);
        Assert.Equal(0, Count("Passer(Clone)"));
    }

    [Fact]
    public void EditingMovesFocusesAndRemovesPawns()
    {
        StartLevel();
        Run("place 0 -2.5 0", "place 0 1 0");
        // Passer is index 1 and Dribbler index 2, so the chain runs Passer to Dribbler until the
        // move to y 4.5 breaks it.
        Assert.Equal(PawnAt(2), PawnAt(1).potentialPassee);

        Run("move 2 -2.5 4.5");
        Assert.Equal(new Vector3(-2.5f, 4.5f, 0), PawnAt(2).transform.position);
        Assert.Null(PawnAt(1).potentialPassee);
        Run("move 0 0 0");
        Assert.Equal(new Vector3(-6, 0, 0), PawnAt(0).transform.position);

        // A second focus on the same pawn clears it.
        Run("focus 1", "focus 1");
        Assert.Null(Strategy.focalPawn);
        Assert.False(UIController.Instance.removeButton.activeSelf);
        // Remove with the striker focused keeps all three pawns, and pause before play leaves
        // timeScale at 1.
        Run("focus 0", "remove", "pause");
        Assert.Equal(3, Strategy.pawns.Count);
        Assert.Equal(1f, Time.timeScale);
        Run("focus 2");
        Assert.True(UIController.Instance.removeButton.activeSelf);
        Assert.NotNull(PawnAt(2).visualRange.Find("ShootRange").GetComponent<MeshFilter>().mesh);

        // Removing the focused Dribbler deletes its clone and returns its card to the end of the
        // list.
        Run("remove");
        Assert.Equal(2, Strategy.pawns.Count);
        Assert.Equal(0, Count("Dribbler(Clone)"));
        Assert.Equal("Dribbler", UIController.Instance.pawndrags.Last().GetComponent<PawnDragView>().data.pname);
    }

    [Fact]
    public void ResetSkipsTheStoryAndLevelsGoesBack()
    {
        Start("Level_1", true);
        // Reset after a placement reloads Level_1 with only the striker, the story panel hidden
        // and play in the Strategy state.
        Run("next", "place 0 -2.5 0", "reset", "wait 0.1");
        Assert.Equal("Level_1", SceneManager.GetActiveScene().name);
        Assert.Single(Strategy.pawns);
        Assert.False(VisualNovelController.Instance.storyPanel.activeSelf);
        Assert.Equal(GameController.GameState.Strategy, GameController.Instance.gameState);

        Run("levels", "wait 0.1");
        Assert.Equal("LevelSelection", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void InfoViewFollowsItsPawnAndShowsItsState()
    {
        StartLevel();
        Run("place 0 -2.5 0");
        Assert.Equal(Vector3.one, PawnAt(1).infoView.GetComponent<PawnInfoView>().stateIcon.Find("Focus").localScale);
        Run("play", "wait 0.1");
        PawnInfoView striker = PawnAt(0).infoView.GetComponent<PawnInfoView>();
        Vector2 screen = Camera.main.WorldToScreenPoint(PawnAt(0).transform.position);
        // The info view sits at the pawn's screen point; its anchored position is the same point
        // measured from (960, 540).
        Assert.Equal(screen - new Vector2(960, 540), ((RectTransform)striker.transform).anchoredPosition);
        Assert.Equal((Vector3)screen, striker.transform.position);
        // Once play starts the striker's charge slider shows with a positive value, and the placed
        // pawn's Focus icon shrinks to zero.
        Assert.True(striker.chargeSlider.gameObject.activeSelf);
        Assert.True(striker.chargeSlider.GetComponent<Slider>().value > 0);
        Assert.Equal(Vector3.zero, PawnAt(1).infoView.GetComponent<PawnInfoView>().stateIcon.Find("Focus").localScale);
    }

    [Fact]
    public void LowerPawnsDrawInFront()
    {
        StartLevel();
        Run("place 0 -2.5 -1.23");
        // A pawn at y −1.23 is expected at sorting order 12 while the ball's sprite keeps 0.
        Assert.Equal(12, PawnAt(1).transform.Find("Sprite").GetComponent<SpriteRenderer>().sortingOrder);
        Assert.Equal(0, Object.FindObjectOfType<Football>().GetComponentInChildren<SpriteRenderer>().sortingOrder);
    }
}
