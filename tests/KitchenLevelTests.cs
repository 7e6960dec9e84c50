/*
 * Tests the kitchen levels by playing actions files from the title and by setting GameControl and
 * level objects by hand. Load boots, asks ScreenManager for the level and runs six seconds so the
 * level has started. Find returns the first live object carrying a component. The tests check lane
 * counts frame by frame, read the results screen's time bonus by reflection, and hit or collide
 * with single objects to check that each is counted only once.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityStandIn;
using Xunit;

/// <summary>Levels 2, 3, 5 and 9: each played from the title through its actions file, then the rules
/// their waves, lanes, door Toms and results rest on.</summary>
public class KitchenLevelTests : GameTest
{
    /// <summary>Boots, loads the level from the menu and runs until it has started.</summary>
    void Load(int level)
    {
        BootToMenu();
        ScreenManager.control.toIndexLevel(level);
        Host.Run(6f);
    }

    /// <summary>
    /// First throws when no object has T; when several do, the order of Host.Objects decides which
    /// one is returned.
    /// </summary>
    static T Find<T>() => Host.Objects.Select(g => g.GetComponent<T>()).First(c => c != null);

    [Theory]
    [InlineData("level02.txt", 2, 20000, "Tom Triggered: DoorTom")]
    [InlineData("level03.txt", 3, 20000, "Tom Triggered: DoorTom3")]
    [InlineData("level05.txt", 5, 25000, "Tom Triggered: DoorTom")]
    [InlineData("level09.txt", 9, 20000, "Pot Hit")]
    [InlineData("level09-pot-escapes.txt", 9, 19000, null)]
    public void ALevelPlayedFromTheTitleEndsWithItsResultsRatedAndSaved(string file, int level, float score, string logged)
    {
        BootToMenu();
        Assert.Contains("ResultTitle: PERFECT!", Run(ActionsFile(file)));
        Assert.Equal(score, GameControl.control.playerScore);
        Assert.Equal(3, SaveFile.Load(false).SaveDataList[level].Rating);
        if (logged != null) Assert.Contains(logged, Host.Log);
        if (level == 5) Assert.Equal(GameControl.control.bgm[4], GameControl.control.bgmSource.clip);
    }

    [Fact]
    public void Level5SendsAWaveOnceEveryLaneIsFreeKeepsTwoALaneAndFreesALaneOncePerTarget()
    {
        Load(5);
        Run("state Intro IntroDone", "wait 2.6");
        Level05Control c = Level05Control.control;
        Find<PepperPup_Lvl5>().GetComponent<NavMeshAgent>().isStopped = true;   // it stands until its time runs out
        // Steps one frame at a time while the level runs, with a 200 s cap if it never ends. Every
        // lane must stay between 0 and maxPerLane, and in the frame remainingWaves drops all lanes
        // must be at 0, so a wave leaves only when every lane is free.
        for (int waves = c.remainingWaves; GameControl.control.gameStatus == 1 && Time.time < 200f; waves = c.remainingWaves)
        {
            Host.Step();
            Assert.All(c.navLanes, l => Assert.InRange(l.laneInUse, 0, c.maxPerLane));
            if (c.remainingWaves < waves) Assert.All(c.navLanes, l => Assert.Equal(0, l.laneInUse));
        }
        Assert.Equal(3, GameControl.control.gameStatus);
        Assert.Equal(0, c.activeTargets);
        Assert.Equal(0, c.totalTargetsRemaining);
    }

    [Fact]
    public void AnAngryPupInTheReservedLaneRecordsTheDirectionItRuns()
    {
        BootToMenu();
        string[] level = ActionsFile("level05.txt");
        // Plays level05.txt up to, but not including, the first line that hits PepperPup(1); if
        // there were none, FindIndex gives -1 and Take(-1) plays nothing.
        Run(level.Take(Array.FindIndex(level, l => l.StartsWith("hit PepperPup(1)"))).ToArray());
        Level05Control.control.reservedLanes[0].laneDirection = 1;   // left by an earlier pup that ran the other way
        Run("hit PepperPup(1)", "wait 0.1");
        PepperPup_Lvl5 pup = GameObject.Find("PepperPup(1)").GetComponent<PepperPup_Lvl5>();
        Assert.True(pup.inReservedLane);
        Assert.Equal(pup.targetDirection, Level05Control.control.reservedLanes[0].laneDirection);
    }

    [Theory]
    [InlineData(2, new[] { 27, 28, 47, 67, 68 }, new[] { 6000, 5850, 3000, 0, 0 })]
    [InlineData(9, new[] { 38, 39, 48, 68, 69 }, new[] { 6000, 5800, 4000, 0, 0 })]
    public void TheTimeBonusIsFullUpToParThenFallsEvenlyToNothingAtTheCutOff(int level, int[] seconds, int[] bonus)
    {
        Load(level);
        GameControl.control.gameStatus = 3;   // the clock stops, as when the level ends
        GameObject finish = CanvasDirectory.control.finishCanvas;
        // Single requires exactly one component whose type name starts with ScoreTotaling; its
        // public timeBonus field is read by reflection.
        Component results = finish.GetComponents<MonoBehaviour>().Single(m => m.GetType().Name.StartsWith("ScoreTotaling"));
        for (int i = 0; i < seconds.Length; i++)
        {
            GameControl.control.elapsedTime = seconds[i];
            // Each activation recomputes the bonus for the elapsed time just set, so the canvas is
            // switched off between cases.
            finish.SetActive(true);
            Assert.Equal(bonus[i], results.GetType().GetField("timeBonus").GetValue(results));
            finish.SetActive(false);
        }
    }

    [Theory]
    [InlineData(5)]
    [InlineData(9)]
    public void AKnockedOutPepperIsDrawnAndScoredAsAPepperAndTheTallyAddsNothing(int level)
    {
        Load(level);
        GameControl gc = GameControl.control;
        gc.gameStatus = 3;
        gc.elapsedTime = 100f;
        gc.playerHits = 2;                     // a Tom, and a pepper knocked out after the hit that angered it
        // Two hits but three hit types: the knocked-out pepper counts in both. The expected result
        // is the bare 3000, so neither the time bonus at 100 s nor the hit tally adds anything.
        gc.playerHitType = new[] { 1, 1, 1 };
        gc.playerScore = 3000;
        CanvasDirectory.control.switchToFinish();
        Host.Run(3f);
        Assert.Equal("3000", GameObject.Find("ResultScore").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal(3000, gc.playerScore);
    }

    [Fact]
    public void InAltModeTheSaladBowlBurstsAtItsFirstCollisionOnly()
    {
        Load(3);
        GameObject.Find("SaladBowl").GetComponent<SaladBowl_Explosion>().UseAltSettings = true;
        int hits = GameControl.control.playerHitType[1];
        // Two collisions with alt settings raise the hit count for the bowl by only one.
        Run("collide SaladBowl Level03Control", "collide SaladBowl Level03Control");
        Assert.Equal(hits + 1, GameControl.control.playerHitType[1]);
    }

    [Fact]
    public void ADoorTomRunsWhenSentAndAHitTakesItOutForGoodHoweverOftenItIsSent()
    {
        Load(3);
        MoveToAlt tom = GameObject.Find("DoorTom1").GetComponent<MoveToAlt>();
        Vector3 behindTheDoor = tom.transform.position;
        int available = GameControl.control.availableTargets;
        // Sending the Tom moves it off its spot behind the door within a second.
        tom.activateTrigger();
        Host.Run(1f);
        Assert.NotEqual(behindTheDoor, tom.transform.position);
        Run("hit DoorTom1");
        // Sending it again after the hit leaves its NavMeshAgent disabled. After 3.1 s, one target
        // is gone from availableTargets, and the hit is counted once for 1000 points.
        tom.activateTrigger();
        Assert.False(tom.GetComponent<NavMeshAgent>().enabled);
        Host.Run(3.1f);
        Assert.Equal(available - 1, GameControl.control.availableTargets);
        Assert.Equal(1000, GameControl.control.playerScore);
        Assert.Equal(1, GameControl.control.playerHits);
    }
}
