/*
 * Drives survival levels 4 and 8 through menu entry and event entry. Hits and misses update the
 * score and miss count, and a level ends into results and a saved record. Event runs take their
 * lives, stage timing and stars from the event data. Beyond that, the stage-16 spawner keeps a
 * bounded rate, a custom power-up runs on a six-second timer, and a sky drop stays put until it
 * touches the floor. Play and PlayEvent leave the host just past the level's start, and each case
 * then advances time with Host.Run or scripted Run steps.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using static Scenes;

public class SurvivalTests : GameTest
{
    /// <summary>
    /// Reads a label from a legacy Text component, falling back to a TextMeshPro text when the
    /// object has none.
    /// </summary>
    static string Shown(string name) => GameObject.Find(name).GetComponent<Text>()?.text ?? GameObject.Find(name).GetComponent<TMPro.TMP_Text>().text;

    /// <summary>From the level select to the level's start (Start has run, the intro not yet).</summary>
    void Play(int level)
    {
        BootToMenu();
        // The level button only responds for unlocked records, so the session record is unlocked
        // first; the button's @ index is one past the level index.
        GameControl.control.CurrentSessionData[level].Unlocked = true;
        Run("press Button_Play", "wait 5", "press LevelButton(Clone)@" + (level + 1), "wait 4.5");
    }

    /// <summary>The event run of a level, entered as the menu's event button does.</summary>
    void PlayEvent(int level, int life, float timeStage)
    {
        BootToMenu();
        EventData ev = GameControl.control.EventSessionData[0];
        ev.eventLevel = level;
        ev.life = life;
        ev.timeStage = timeStage;
        // eventIndex and eventFlag mark the next level load as an event run; the level is expected
        // to set eventIndex back to -1 once it starts.
        GameControl.control.eventTiers = new[] { 9000, 8000, 7000, 6000, 5000, 4000, 3000, 2000, 1000 };
        GameControl.control.eventIndex = level;
        GameControl.control.eventFlag = true;
        ScreenManager.control.toIndexLevel(level);
        Host.Run(4.5f);
    }

    [Fact]
    public void Level4PomohsWalkToTheGoalUntilFiveMissesEndItWithTheResults()
    {
        Play(4);
        Assert.Equal("Level04", Host.ActiveSceneName);
        Assert.Equal("Level04", GameControl.control.currentLevelName);
        Run("wait 2.2", "hit Pomoh(Clone)", "wait 2");
        Assert.Equal(1000, GameControl.control.playerScore);
        Assert.Equal("5", Shown("MissText"));
        // Two misses in these three seconds take the count from 5 to 3, while Health1 stays
        // enabled.
        Run("wait 3");
        Assert.Equal("3", Shown("MissText"));
        Assert.True(GameObject.Find("Health1").GetComponent<Image>().enabled);
        string results = Run("wait 18", "show");
        Assert.Contains("ResultsHitText: 1\n", results);
        Assert.Contains("ResultsScoreText: 1000\n", results);
        Assert.Contains("ResultsTitleText: Try Again!", results);
        Assert.Contains("score: 1000 ", results);
        Assert.Contains("saved Level04: rating 0, unlocked True, attempts 1, finishes 1, best KO 1000", results);
    }

    [Theory]
    [InlineData(4)]
    [InlineData(8)]
    public void EventModeTakesTheEventsLivesStagesAndStarsSavesTheAttemptAndEndsOnTheEventResults(int index)
    {
        PlayEvent(index, 2, 3f);
        dynamic level = index == 4 ? Level04Control.control : Level08Control.control;
        Assert.True((bool)level.eventFlag);
        Assert.Equal(-1, GameControl.control.eventIndex);
        Assert.Equal("2", Shown("MissText"));
        Assert.Equal(new[] { 4000, 6000, 8000 }, new[] { GameControl.control.EventSessionData[0].star1, GameControl.control.EventSessionData[0].star2, GameControl.control.EventSessionData[0].star3 });
        SaveFile save = SaveFile.Load(false);
        Assert.Equal(1, save.eventAttempts);
        // The event attempt is counted in eventAttempts only; the level's own record keeps zero
        // attempts and stays locked.
        Assert.Equal(0, save.SaveDataList[index].levelAttempts);
        Assert.False(save.SaveDataList[index].Unlocked);
        Assert.Equal("Weekly Challenge: Pomoh Rush", Find("PauseDisplay").GetComponent<TMPro.TMP_Text>().text);

        Host.Run(3.1f);
        Assert.Equal(1, (int)level.currentStageLevel);
        Assert.Equal(1.02f, GameControl.control.bgmSource.pitch, 3);
        Host.Run(6f);
        // With life set to 2, the second target reaching the goal ends the run, so gameStatus is 3
        // and the event finish panel follows.
        Assert.Equal(2, (int)level.targetReachedTheGoal);
        Assert.Equal(3, GameControl.control.gameStatus);
        Host.Run(1.5f);
        Assert.True(Find("EventFinish").activeInHierarchy);
        Assert.False(Find("NormalFinish").activeInHierarchy);
    }

    [Theory]
    [InlineData(4)]
    [InlineData(8)]
    public void FromStage16TheSpawnerLaunchesEveryQuarterSecondNotEveryFrame(int index)
    {
        // A huge life count keeps the run from ending before stage 16; the upper bound of 60 new
        // objects in one second is what separates timed launches from launching on every frame.
        PlayEvent(index, 100000, 10f);
        Host.Run(169f);   // stage 16 began at 160 s; its spawner repeats from 168 s
        int before = Host.Objects.Count();
        Host.Run(1f);
        Assert.InRange(Host.Objects.Count() - before, 1, 60);
    }

    [Fact]
    public void TheCustomPowerUpIsTheWeaponForSixSecondsOnceTheScoreboardHasAStarThenTheDefault()
    {
        BootToMenu();
        GameControl.control.customParameterFlag = true;
        GameControl.control.customParameter = 1;
        ScreenManager.control.toIndexLevel(4);
        Host.Run(6.5f);
        // The custom flag is consumed on entry, and the custom weapon 6 is appended and selected
        // as index 2.
        Assert.False(GameControl.control.customParameterFlag);
        Assert.Equal(new[] { 1, 2, 6 }, WeaponSwitch.Instance.weapon);
        Assert.Equal(2, WeaponSwitch.Instance.weaponIndex);
        for (int i = 0; i < 3; i++) GameControl.control.increaseScore("bonus01");
        Host.Run(5f);
        Assert.True(ScoreTextUpdate.scoreboard.animStage > 0);
        WeaponSwitch.LoadoutEntry power = WeaponSwitch.Instance.weaponLoadout[2];
        // The power-up timer has started counting down from 6 s, and its fill image shows the
        // remaining fraction, weaponTime / 6.
        Assert.InRange(power.weaponTime, 0.1f, 5.9f);
        Assert.Equal(power.weaponTime / 6f, power.timer.fillAmount, 1);
        Host.Run(6f);
        Assert.Equal(new[] { 1, 2 }, WeaponSwitch.Instance.weapon);
        Assert.False(WeaponSwitch.Instance.weaponLoadout[2].slot.activeSelf);
    }

    [Fact]
    public void ASkyDropWaitsInTheAirUntilItLandsThenWalksItsRoute()
    {
        Play(4);
        Host.Run(2f);
        Find("SkyLauncher3").GetComponent<Sky_Launcher>().spawnTarget();
        Host.Run(1.5f);
        GameObject drop = GameObject.Find("SkyPomoh(Clone)");
        Vector3 dropped = drop.transform.position;
        Host.Run(1f);
        // An unchanged position a second later shows the drop is held in the air until it collides
        // with the floor.
        Assert.Equal(dropped, drop.transform.position);
        Run("collide SkyPomoh(Clone) Floor", "wait 1");
        Assert.NotEqual(dropped, drop.transform.position);
    }

    [Fact]
    public void Level8PupsAndPomohsRunUntilFiveMissesAndTheResultsAddTheBonus()
    {
        Play(8);
        Assert.Equal("Level08", GameControl.control.currentLevelName);
        Run("wait 2.3", "hit PepperPup(Clone)");
        PepperPup_Lvl8 pup = GameObject.Find("PepperPup(Clone)").GetComponent<PepperPup_Lvl8>();
        Assert.Equal(Time.time + 10f, pup.lifeTimerSet, 1);
        Assert.Equal(800, GameControl.control.playerScore);
        Run("wait 3.5", "hit PepperPup(Clone)", "hit Pomoh(Clone)");
        Assert.Equal(3000, GameControl.control.playerScore);
        string results = Run("wait 30", "show");
        // The results score is the KO score plus the chaos bonus: 3000 + 15000 = 18000.
        Assert.Contains("ResultsHitText: 1\n  ResultsHitText2: 1\n  ResultsTitleText: Try Again!\n  ResultsScoreText: 18000", results);
        Assert.Contains("ResultsBonus2Text: 15000", results);
        Assert.Contains("saved Level08: rating 0, unlocked True, attempts 1, finishes 1, best KO 3000, best chaos 15000", results);
    }
}
