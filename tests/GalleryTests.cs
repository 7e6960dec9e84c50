using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

/// <summary>Levels 7 and 12, the sign galleries with swing targets and Pomohs.</summary>
public class GalleryTests : GameTest
{
    /// <summary>Loads the level as a level button does and runs `seconds` of it (the intro ends at about 7 s).</summary>
    void Enter(int level, float seconds)
    {
        BootToMenu();
        ScreenManager.control.toIndexLevel(level);
        Host.Run(seconds);
    }

    static SaveData Saved(int level) => SaveFile.Load(false).SaveDataList[level];

    /// <summary>Plays the actions file from the menu to the results: every hit counted, the swing
    /// targets scoring 1000 each as chaos, a perfect title and rating, and no error.</summary>
    string PlayedWell(string file, int level, int hits, int swingTargets)
    {
        BootToMenu();
        string shown = Run(ActionsFile(file));
        Assert.Equal(hits, GameControl.control.playerHitType[0]);
        Assert.Equal(1000 * swingTargets, GameControl.control.chaosScore);
        Assert.Contains("ResultTitle: PERFECT!", shown);
        Assert.Equal(3, Saved(level).Rating);
        Assert.True(Saved(level + 1).Unlocked);
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("ERROR"));
        return shown;
    }

    [Fact]
    public void Level7PlayedWellFromTheLevelSelectEndsInPerfectResults()
    {
        // 8 + 5 signs, 6 Pomohs, 11 swing targets
        PlayedWell("level07.txt", 7, 30, 11);
    }

    [Fact]
    public void Level12PlayedWellEndsWhenItsLastPomohIsHitBeforeItsTime()
    {
        // 6 signs, 19 swing and sliding targets, the 5 jumping Pomohs
        string[] shows = PlayedWell("level12.txt", 12, 30, 19).Split("== Level12");
        Assert.Equal(0, Level12Control.control.pomohTotal);
        Assert.Contains("status: 3", shows[shows.Length - 2]);    // shown right after the last hit
    }

    [Fact]
    public void Level7sLastWaveRaisesNoMoreSignsThanRemainThenStage1Begins()
    {
        Enter(7, 6f);
        Level07Control c = Level07Control.control;
        c.totalTargetsRemaining = 1;    // fewer than a wave's minimum of 2
        Host.Run(3f);
        Assert.Single(c.activeTargetList);
        Assert.Equal(0, c.totalTargetsRemaining);
        Assert.Equal(1, c.currentStage);
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("ERROR"));
    }

    [Fact]
    public void ASignHitAgainScoresAndCountsOnce()
    {
        Enter(7, 6f);
        Level07Control c = Level07Control.control;
        c.tParameter[0].minSimultaneousTargets = c.tParameter[0].maxSimultaneousTargets = 1;    // waves of one sign
        Host.Run(3f);
        GameObject sign = Host.Objects.Single(g => g.CompareTag("ActiveTarget"));
        Run("hit " + sign.name, "hit " + sign.name, "wait 0.6", "hit " + sign.name);
        Assert.Equal(1, GameControl.control.playerHitType[0]);
        Assert.Equal(GameControl.control.increaseScore("targetsign", false), GameControl.control.playerScore);
        Host.Run(3f);
        Assert.Equal(c.tParameter[0].totalTargets - 1 + "", c.targetCounter_TMP.text);
        Assert.Equal("InactiveTarget", sign.tag);
    }

    [Fact]
    public void ASwingTargetShowsItsTypeMovesByItsMoveTypeScoresOnceAndGoesBackWhenItsTimeIsUp()
    {
        Enter(7, 6f);
        Transform[] swing = new Transform[5];
        for (int move = 0; move < 5; move++)
        {
            // as Level07Control.createSwingTarget does
            swing[move] = UnityEngine.Object.Instantiate(Level07Control.control.swingTargetPrefab, Vector3.zero, Quaternion.identity).transform.GetChild(0);
            swing[move].SendMessage("updateType", move % 2);
            swing[move].SendMessage("updateMove", move);
            swing[move].SendMessage("setTime", 2f);
        }
        Host.Run(1f);
        Assert.Equal(new[] { "Lower45", "Lower40", "Lower45", "Lower40", "Lower45" }, swing.Select(s => s.GetComponent<Animator>().state));
        Host.Run(0.5f);
        Assert.Equal(new[] { "Static", "Swing", "Spring", "SwingR", "SpringR" }, swing.Select(s => s.GetComponent<Animator>().state));
        // child 0 is the sign, child 1 the balloon
        Assert.True(swing[0].GetChild(0).gameObject.activeSelf && !swing[0].GetChild(1).gameObject.activeSelf);
        Assert.True(swing[1].GetChild(1).gameObject.activeSelf && !swing[1].GetChild(0).gameObject.activeSelf);

        GameObject balloon = swing[1].GetChild(1).gameObject;
        Run("hit Balloon", "hit Balloon");
        Assert.Equal(1000, GameControl.control.chaosScore);
        Assert.True(balloon.transform.GetChild(0).gameObject.activeSelf);   // burst into chunks

        swing[2].SendMessage("swingEvent");    // an animation event while it is live: it keeps springing
        Assert.Equal("Spring", swing[2].GetComponent<Animator>().state);
        Host.Run(1f);
        swing[2].SendMessage("swingEvent");
        swing[3].SendMessage("swingEvent");
        Assert.Equal("Raise45", swing[2].GetComponent<Animator>().state);
        Assert.Equal("Raise40", swing[3].GetComponent<Animator>().state);
    }

    [Fact]
    public void Level12sPomohsWaitOnTheirShelfJumpDownOnFinalStageAndTheLastHitEndsTheLevel()
    {
        Enter(12, 9f);
        GameObject jumping = Level12Control.control.jumpingPomohs;
        jumping.SetActive(true);    // as stage 2 shows them
        Host.Run(1f);
        Transform pomoh = jumping.transform.GetChild(4);
        Vector3 perch = pomoh.position;
        pomoh.SendMessage("finalStage");
        Host.Run(1f);
        Assert.True(pomoh.position.y < perch.y);
        Assert.Equal(6f, jumping.transform.GetChild(0).position.y);

        Run("hit JumpingPomoh0", "hit JumpingPomoh0", "hit JumpingPomoh1", "hit JumpingPomoh2", "hit JumpingPomoh3");
        Assert.Equal(1, Level12Control.control.pomohTotal);
        Assert.Equal(5, GameControl.control.gameStatus);
        Run("hit JumpingPomoh4", "wait 1.1");
        Assert.Equal(3, GameControl.control.gameStatus);
        Assert.NotNull(GameObject.Find("ResultTitle"));
    }
}
