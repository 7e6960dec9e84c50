/*
 * Plays table-flip levels 6 and 11 from the level select. The intro hands over to touch control,
 * and an upward flick flips the table into slow motion and knocks characters over. The cake and
 * the goals then add score, and the results screen rates and saves the round and offers restart,
 * menu or continue. Until steps the host frame by frame toward a condition, and Live finds a
 * loaded instance of a component type. FlipAndFinish chains the flick and the wait for results,
 * for the restart and rating-prompt case.
 */
using System;
using UnityEngine;
using UnityStandIn;
using Xunit;

/// <summary>Levels 6 and 11: the table flip.</summary>
public class TableFlipTests : GameTest
{
    const string FlickUp = "swipe 640 200 660 600";

    /// <summary>
    /// Returns null when no such object is loaded, which is why the results wait uses ?. before the
    /// results scene exists.
    /// </summary>
    static T Live<T>() where T : UnityEngine.Object => (T)UnityEngine.Object.FindObjectOfType(typeof(T));

    void Until(Func<bool> done)
    {
        // Caps the wait at 3000 frames and then asserts, so a condition that never comes true
        // fails instead of hanging.
        for (int i = 0; i < 3000 && !done(); i++) Host.Step();
        Assert.True(done());
    }

    /// <summary>From the menu, through the level select.</summary>
    TouchTrack Enter(int level)
    {
        BootToMenu();
        GameControl.control.CurrentSessionData[level].Unlocked = true;
        Run("press Button_Play", "wait 5", "press LevelButton(Clone)@" + (level + 1));
        // The new scene counts as reached when the host's active scene matches the list entry's
        // scene name; the TouchTrack is looked up only after that.
        Until(() => Host.ActiveSceneName == ScreenManager.control.levelList[level].levelSceneName);
        return Live<TouchTrack>();
    }

    void FlipAndFinish(TouchTrack track)
    {
        Until(() => track.touchActive);
        Run(FlickUp);
        Until(() => Live<ScoreTotalingL6>()?.stopCount == true);
    }

    static string Title => GameObject.Find("TitleText").GetComponent<UnityEngine.UI.Text>().text;

    [Fact]
    public void Level06IntroFlickFlipResultsAndMenu()
    {
        TouchTrack track = Enter(6);
        Animator intro = track.introCanvasAnimator;
        Host.Run(2f);
        Assert.Equal(1, intro.GetInteger("stage"));
        Assert.True(track.Pomoh.activeSelf && track.PepperPup.activeSelf);
        Until(() => track.touchActive);
        Assert.Equal(2, intro.GetInteger("stage"));
        Assert.Equal("Show", track.mainCanvas.GetComponent<Animator>().state);

        Run(FlickUp);
        Assert.Equal(0.3f, Time.timeScale);
        Assert.False(track.tableCloth.activeSelf);
        // A straight flick of 80 px a frame: no sideways push, the lift of the touch range.
        Vector3 force = track.flipObject.GetComponent<Rigidbody>().force;
        Assert.Equal(0f, force.x);
        Assert.Equal(831.6f, force.y, 1);
        Assert.False(track.PepperPup.GetComponent<Rigidbody>().isKinematic);
        Assert.True(Level06Control.control.tablesFlipped);
        Assert.Equal(1000, GameControl.control.playerScore);   // the Pomoh, knocked over
        Run("hit Cake", "enter Goal Tom", "enter Goal Cauli", "wait 1.5");
        // The cake and both goals add 11000 on top of the 1000 already scored for the flip.
        Assert.Equal(12000, GameControl.control.playerScore);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(50f, Camera.main.fieldOfView);

        // endGameTime (5 s of game time, 0.45 of them in slow motion) after the flip the level ends;
        // the results come a second later. 0.51 s of game time has passed.
        Host.Run(4.3f);
        Assert.Equal(0, GameControl.control.gameStatus);
        Host.Run(0.3f);
        Assert.Equal(3, GameControl.control.gameStatus);
        Assert.NotNull(GameObject.Find("LevelCanvas"));
        Host.Run(1f);
        Assert.Null(GameObject.Find("LevelCanvas"));
        // A rating of 3 for PERFECT also unlocks the next record, entry 7.
        Until(() => Live<ScoreTotalingL6>().stopCount);
        Assert.Equal("PERFECT!", Title);
        SaveFile save = SaveFile.Load(false);
        Assert.Equal(3, save.SaveDataList[6].Rating);
        Assert.True(save.SaveDataList[7].Unlocked);

        Run("press ButtonMenu", "wait 6");
        Assert.Equal(("MenuScreen", "bgm_menu"), (Host.ActiveSceneName, GameControl.control.bgmSource.clip.name));
    }

    [Fact]
    public void Level11CauliflowerComesOnIsKnockedBouncesAndRollsOffAndRestartBringsLevel11Back()
    {
        TouchTrack track = Enter(11);
        GameObject rolli = track.RolliCauli;
        // The cauliflower stays inactive until touch control begins; after that it moves on every
        // frame.
        Assert.False(rolli.activeSelf);
        Until(() => track.touchActive);
        Vector3 walking = rolli.transform.position;
        Host.Step();
        Assert.NotEqual(walking, rolli.transform.position);

        Run(FlickUp);
        Assert.Equal(2000, GameControl.control.playerScore);   // the cauliflower and the Pomoh
        Assert.False(track.Pomoh.GetComponent<Rigidbody>().isKinematic);
        Rigidbody body = rolli.GetComponent<Rigidbody>();
        float knocked = body.force.y;
        Run("collide RolliCauli Floor");
        // Landing on the floor adds exactly 400 upward to the force it already had from the knock.
        Assert.Equal(400f, body.force.y - knocked);
        Until(() => rolli.GetComponent<RolliCauli_Bonus>().rolliState == 1);
        // Comparison with null holds once Unity has destroyed the object, so this waits for the
        // cauliflower to roll off and be removed.
        Until(() => rolli == null);

        Until(() => Live<ScoreTotalingL6>()?.stopCount == true);
        Assert.Equal("GOOD JOB!", Title);
        Assert.Equal(1, SaveFile.Load(false).SaveDataList[11].Rating);
        Run("press ButtonRestart", "wait 6");
        // Restart reloads Level11 and counts a second attempt in its record.
        Assert.Equal(("Level11", 2), (Host.ActiveSceneName, SaveFile.Load(false).SaveDataList[11].levelAttempts));
    }

    [Fact]
    public void OnlyAnUpwardFlickNearTheMiddleOnceSwipingIsOnFlipsTheTable()
    {
        TouchTrack track = Enter(6);
        Host.Run(3f);
        Run(FlickUp);                                   // the intro still runs
        Until(() => track.touchActive);
        Run("swipe 640 600 640 200", "swipe 200 400 1000 400");   // down, sideways
        GameObject finger = track.controlObject, edge = GameObject.Find("TableEdge");
        // A contact point at x = 1 counts as the table's end, so the flick after it is ignored; at
        // x = 0.5 the same flick flips the table.
        Host.Collide(edge, finger, new Vector3(1f, 0f, 5f));
        Run(FlickUp);                                   // last touched the table's end
        Assert.True(track.tableCloth.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        Host.Collide(edge, finger, new Vector3(0.5f, 0f, 5f));
        Run(FlickUp);
        Assert.False(track.tableCloth.activeSelf);
    }

    [Fact]
    public void TheGoalsAndTheCakeScoreOnceEach()
    {
        Enter(6);
        Run("hit Cake", "hit Cake", "enter Goal Tom", "enter Goal Tom", "enter Goal Cauli", "enter Goal Cauli");
        // Each of the three sources scores only once, so the repeated hits still total 11000.
        Assert.Equal(11000, GameControl.control.playerScore);
    }

    [Fact]
    public void RestartBeginsAFreshRoundAndContinueAsksForARatingOnlyTheFirstTime()
    {
        var rate = NPBinding.Utility.RateMyApp;
        int asked = rate.timesAsked;
        FlipAndFinish(Enter(6));
        Run("press ButtonRestart", "wait 6");
        // Restart zeroes the score, and the second round's flip again gives 1000 and a GOOD JOB
        // title.
        Assert.Equal(0, GameControl.control.playerScore);
        FlipAndFinish(Live<TouchTrack>());
        Assert.Equal(1000, GameControl.control.playerScore);
        Assert.Equal("GOOD JOB!", Title);

        // A second tap while the prompt is up goes on at once; the prompt's own move is then locked out.
        Run("press ButtonContinue", "press ButtonContinue");
        // Both taps together raise the prompt count by one only.
        Assert.Equal(asked + 1, rate.timesAsked);
        Assert.Equal(1, PlayerPrefs.GetInt("rateMyApp"));
        Assert.Equal(7, GameControl.control.currentLevel);
        Run("wait 0.6");
        Assert.Equal(7, GameControl.control.currentLevel);
    }
}
