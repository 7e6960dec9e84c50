/*
 * Runs the tutorial from the level select. Hitting signs moves it from a one-sign step to a
 * three-sign step and on to a rated result. The screenshot taken from the paused result screen can
 * then be shared to Twitter. PlayTutorial ends just after the last step and is shared by both
 * cases.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using VoxelBusters.NativePlugins;
using Xunit;

public class TutorialTests : GameTest
{
    /// <summary>From the level select to the intro (entry 0 of the level list), on to the tutorial,
    /// and through its steps: one sign, then three.</summary>
    string PlayTutorial()
    {
        BootToMenu();
        Run("press Button_Play", "wait 5", "press LevelButton(Clone)@1", "wait 5");
        Assert.Contains("TutorialText: Hit the sign!", Run("press ButtonTutorial", "wait 7", "show"));
        // The first sign scores 1000 when it lands on SignBase1, which plays the sign_land clip;
        // the next step then waits for three actions.
        Assert.Contains("Score: 1000", Run("hit Sign", "enter SignBase1 Sign", "wait 2.1", "show"));
        Assert.Equal("sign_land", GameObject.Find("SignBase1").GetComponent<AudioSource>().lastOneShot.name);
        Assert.Equal(3, GameObject.Find("Tutorial").GetComponent<TutorialScript>().waitingForActionTotal);
        return Run("hit Sign@2", "hit Sign@3", "hit Sign@4", "wait 2.1", "show");
    }

    [Fact]
    public void TheSignsMoveTheStepsOnAndTheResultsRateFromTheStage()
    {
        Assert.Contains("TutorialText: Well done!", PlayTutorial());
        string shown = Run("wait 8", "show");
        Assert.Contains("ResultTitle: EXCELLENT!", shown);
        // After four signs the score stands at 4000, the result reads EXCELLENT and the next
        // record is unlocked.
        Assert.Contains("ResultScore: 4000", shown);
        Assert.True(SaveFile.Load(false).SaveDataList[1].Unlocked);
    }

    [Fact]
    public void TheScreenshotPausesAndShowsTheCaptureAndTweetsIt()
    {
        PlayTutorial();
        Run("wait 8", "press ButtonScreenshot", "wait 0.5");
        Assert.Equal((0f, false), (Time.timeScale, GameControl.control.bgmSource.isPlaying));
        Assert.Equal(GameControl.control.aclipScreenshot, GameControl.control.guiSource.lastOneShot);
        Assert.NotNull(GameObject.Find("PauseCanvas"));
        Assert.Equal(1280, GameObject.Find("Screenshot").GetComponent<RawImage>().texture.width);
        Assert.Contains("ShareMessage: Tweet: DONE", Run("press ButtonTweet", "show"));
        Assert.StartsWith("#", NPBinding.Twitter.sharedMessage);
        NPBinding.Sharing.twitterAvailable = false;
        // Twitter availability is shared static state, so the finally block restores it for later
        // tests.
        try { Assert.Contains("ShareMessage: Twitter is not available", Run("press ButtonTweet", "show")); }
        finally { NPBinding.Sharing.twitterAvailable = true; }
    }
}
