/*
 * Checks the main menu and level selection through the start, credits and level commands; Clicks
 * counts sources playing the Click clip, so each command is expected to play one.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : Game
{
    static int Clicks => Object.FindObjectsOfType<AudioSource>().Count(a => a.clip != null && a.clip.name == "Click");

    [Fact]
    public void StartIsIgnoredForTheFirstSecondAndAHalf()
    {
        Start("MainMenu");
        // Start plays its click at once but is ignored this early; after 1.5 s in all it loads
        // LevelSelection.
        Run("start");
        Assert.Equal(1, Clicks);
        Run("wait 0.5");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);

        Run("wait 1", "start");
        Assert.Equal("LevelSelection", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void CreditsSlideInAndBack()
    {
        Start("MainMenu");
        Transform panel = GameObject.Find("CreditPanel").transform;
        Run("credits");
        Assert.Equal(1, Clicks);
        Run("wait 1.1");
        Assert.Equal(620f, panel.localPosition.x, 1);
        Run("credits", "wait 1.1");
        Assert.Equal(1450f, panel.localPosition.x, 1);
    }

    [Fact]
    public void LevelArmsTheStoryAndUnknownLevelsStay()
    {
        Start("LevelSelection");
        // A missing level prints the load error, keeps the scene and still clicks.
        Run("level 9");
        Assert.Contains("Scene 'Level_9' couldn't be loaded", Printed);
        Assert.Equal("LevelSelection", SceneManager.GetActiveScene().name);
        Assert.Equal(1, Clicks);

        Run("level 1", "wait 0.1");
        Assert.Equal("Level_1", SceneManager.GetActiveScene().name);
        Assert.True(VisualNovelController.Instance.storyPanel.activeSelf);
        Assert.False(globalvar.story);
    }

    [Fact]
    public void CursorFollowsTheMouseAcrossScenesAndASecondGlobalvarGoes()
    {
        Start("MainMenu");
        Run("wait 1.5", "start");
        // An offset of (108, −54) pixels from (960, 540) gives world (1, −0.5), so 108 pixels make
        // one unit.
        Input.mousePosition = new Vector3(960 + 108, 540 - 54, 0);
        Run("wait 0.1");
        Assert.Equal(new Vector3(1, -0.5f, 0), GameObject.Find("Cursor(Clone)").transform.position);

        globalvar first = globalvar.Instance;
        // Reloading the menu brings a second globalvar, which is removed so the first stays.
        SceneManager.LoadScene("MainMenu");
        Run("wait 0.1");
        Assert.Single(Object.FindObjectsOfType<globalvar>());
        Assert.Equal(first, globalvar.Instance);
    }
}
