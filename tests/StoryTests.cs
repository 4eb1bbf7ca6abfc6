/*
 * Steps through the level's opening story with `next` and `choose` commands, checking the line,
 * speaker, avatar side and options at each step. The final checks confirm that the story ends by
 * closing the panel and handing control to the Strategy state.
 */
using TMPro;
using UnityEngine;
using Xunit;

public class StoryTests : Game
{
    [Fact]
    public void StoryShowsLinesBranchesAndStartsTheGame()
    {
        Start("Level_1", true);
        VisualNovelController novel = VisualNovelController.Instance;
        Assert.Equal("Welcome to the pitch.", novel.contentText.text);
        Assert.True(novel.leftAvatar.gameObject.activeSelf);
        Assert.False(novel.rightAvatar.gameObject.activeSelf);

        // A named speaker switches the visible avatar from left to right.
        Run("next");
        Assert.Equal("Striker", novel.nameText.text);
        Assert.True(novel.rightAvatar.gameObject.activeSelf);
        Assert.False(novel.leftAvatar.gameObject.activeSelf);

        Run("next", "next");
        Assert.Equal("Shall I explain the defence?", novel.contentText.text);
        Assert.Equal("No, let's play", novel.optionSlots[1].GetComponent<TextMeshProUGUI>().text);

        // Choosing option 0 shows its branch line and hides the option slots.
        Run("choose 0");
        Assert.Equal("Their defender patrols the left. Keep the chain away from him.", novel.contentText.text);
        Assert.False(novel.optionSlots[0].activeSelf);

        Run("next", "next", "wait 0.5");
        Assert.False(novel.storyPanel.activeSelf);
        Assert.Equal(GameController.GameState.Strategy, GameController.Instance.gameState);
        // After the half-second wait, the top cinematic bar has collapsed to zero height.
        Assert.Equal(0f, UIController.Instance.cinematicMask.Find("Top").localScale.y);
    }
}
