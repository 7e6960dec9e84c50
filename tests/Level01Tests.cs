/*
 * Tests level 1 from the menu. LoadLevel01 unlocks session slot 1 and picks a level button,
 * checking that Level01 loaded. HitSigns hits every raised sign each frame until enough are down.
 * The tests cover the full path to the results and the save, the ad power-up, HUD stages,
 * breakables, a failed result with restart, and how score keys and session records add up.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class Level01Tests : GameTest
{
    /// <summary>Boots and chooses Level 1 in the level select, as a player who has done the
    /// tutorial does.</summary>
    void LoadLevel01()
    {
        BootToMenu();
        // The flag is set only in the session data, not in the save file.
        GameControl.control.CurrentSessionData[1].Unlocked = true;
        Run("press Button_Play", "wait 5", "press LevelButton(Clone)@2", "wait 5");
        Assert.Equal("Level01", Host.ActiveSceneName);
    }

    /// <summary>Hits every sign as soon as it is raised until that many have been hit.</summary>
    void HitSigns(int signs)
    {
        // The 5000-frame cap ends the loop even if signs stop coming; ToList takes a snapshot,
        // because a hit retags a sign while the list is being walked.
        for (int i = 0; i < 5000 && Level01Control.control.targetHit < signs; i++)
        {
            foreach (GameObject sign in Host.Objects.Where(g => g.CompareTag("ActiveTarget")).ToList()) Run("hit " + sign.name);
            Host.Step();
        }
    }

    [Fact]
    public void TheMainPathPlaysLevel1ToItsResultsSavesUnlocksAndGoesOn()
    {
        BootToMenu();
        string shown = Run(ActionsFile("main.txt"));
        Assert.Contains("ResultTitle: PERFECT!", shown);
        Assert.Contains("ResultScore: " + GameControl.control.playerScore, shown);
        Assert.Contains("Basket3", shown);
        Assert.Equal(0, Level01Control.control.loadOut);
        // After the results, the scene's TomRun1 is left running.
        Assert.Equal("Run", GameObject.Find("TomRun1").GetComponentInChildren<Animator>().state);
        // Level 1 asks for the finish twice (its own end and GameControl's); the results count once.
        SaveFile save = SaveFile.Load(false);
        SaveData saved = save.SaveDataList[1];
        // Rating 3, a single finish despite the two finish requests, and 12 KO hits, with the KO
        // score carried into the record.
        Assert.Equal((3, 1, 12, GameControl.control.KOScore), (saved.Rating, saved.levelFinishes, saved.record_HitsKO, saved.record_KOScore));
        Assert.True(save.SaveDataList[2].Unlocked);
        Run("press ButtonContinue", "wait 6");
        Assert.Equal(2, GameControl.control.currentLevel);
    }

    [Fact]
    public void TheAdOpensThePowerUpWhichSelectsTheThirdWeapon()
    {
        LoadLevel01();
        Time.timeScale = 0f;   // the start window holds the game paused
        Assert.Contains("Thanks! Tap the icon", Run("press ButtonAd", "wait 0.6", "show"));
        Run("press ButtonPowerup", "wait 6.5");
        // The power-up sets loadOut to 1 and selects weapon index 2, the third, with its switch
        // animation.
        Assert.Equal(1, Level01Control.control.loadOut);
        Assert.Equal((2, "Switch2"), (WeaponSwitch.Instance.weaponIndex, WeaponSwitch.Instance.GetComponent<Animator>().state));
        Assert.NotNull(GameObject.Find("WeaponSlot2"));
    }

    [Fact]
    public void TheHudCountsTheScoreAndClimbsTheStagesAtTheTiers()
    {
        LoadLevel01();
        Run("press ButtonSkip", "wait 6.5");
        Assert.Equal("Ahh", ChefPortrait2.Instance.GetComponent<Animator>().state);
        HitSigns(6); // 6000 to 11000: past the first tier, short of the second
        Host.Run(3f);
        float score = GameControl.control.playerScore;
        Assert.Contains("ScoreText: Score: " + score, Run("show"));
        Assert.Equal(1, ScoreTextUpdate.scoreboard.animStage);
        Assert.Equal("Stage1", ChefPortrait.Instance.GetComponent<Animator>().state);
        // At stage 1 the border is a third full.
        Assert.Equal(0.333f, ScoreBorder.Instance.GetComponent<UnityEngine.UI.Image>().fillAmount);
    }

    [Fact]
    public void ThePlatesBreakAndScoreOnceAndTheSpectatorCheers()
    {
        LoadLevel01();
        Run("press ButtonSkip", "wait 6.5", "hit Plate1", "hit Plate2", "hit Spectator");
        // Both plates together add 100 chaos and one count in playerHitType[1]; Plate3, though not
        // hit, is no longer kinematic.
        Assert.Equal((100f, 1), (GameControl.control.chaosScore, GameControl.control.playerHitType[1]));
        Assert.False(GameObject.Find("Plate3").GetComponent<Rigidbody>().isKinematic);
        GameObject spectator = GameObject.Find("Spectator");
        Assert.Equal("Excited", spectator.GetComponent<Animator>().state);
        // The cheering spectator's collider becomes a trigger.
        Assert.True(spectator.GetComponent<BoxCollider>().isTrigger);
    }

    [Fact]
    public void BelowTheFirstTierItSaysTryAgainKeepsLevel2LockedAndRestarts()
    {
        LoadLevel01();
        Run("press ButtonSkip", "wait 6.5");
        // One point under level 1's first tier, with gameStatus 2, ends the level as failed.
        GameControl.control.playerScore = GameControl.control.levelScoreTierMax[1, 0] - 1;
        GameControl.control.gameStatus = 2;
        string shown = Run("wait 6", "show");
        Assert.Contains("ResultTitle: Try Again!", shown);
        Assert.DoesNotContain("ButtonContinue", shown);
        Assert.False(SaveFile.Load(false).SaveDataList[2].Unlocked);
        Run("press ButtonRestart", "wait 6");
        // The restart reloads level 1 and counts a second attempt in the save.
        Assert.Equal((1, 2), (GameControl.control.currentLevel, SaveFile.Load(false).SaveDataList[1].levelAttempts));
    }

    [Fact]
    public void ScoreKeysScoreTheirOwnFieldAndTheRecordsAddUp()
    {
        BootToMenu();
        GameControl gc = GameControl.control;
        // Known keys return their points and an unknown one returns 0; with false, playerScore is
        // left at 0.
        Assert.Equal((1000, 2000, 0), (gc.increaseScore("targetsign", false), gc.increaseScore("target01", false), gc.increaseScore("no_such_key", false)));
        Assert.Equal(0f, gc.playerScore);
        for (int run = 1; run <= 2; run++)
        {
            gc.playerHitType = new[] { 3, 2, 1 };
            gc.KOScore = 1000 * run;
            gc.updateSessionData(1);
        }
        SaveData d = gc.CurrentSessionData[1];
        // Each run adds hit types 0 and 2 (4) to record_HitsKO and type 1 (2) to record_HitsOther,
        // giving 8 and 4 over two runs. record_KOScore is 2000, the second run's score rather than
        // the sum, and HitsKO holds 3.
        Assert.Equal((8, 4, 2000f, 3), (d.record_HitsKO, d.record_HitsOther, d.record_KOScore, d.HitsKO));
    }
}
