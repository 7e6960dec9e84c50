/*
 * Tests the menu and level select through the booted game. Shown reads a TextMeshPro label,
 * LevelButton takes the i-th level button clone in Host.Objects order, and Part walks a button's
 * children by index to reach a component. The tests cover the loading screen's timing, level
 * button art and locks, ScreenManager's level stepping, the volume setting surviving a relaunch,
 * the code box, the showcase and the build label.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

public class MenuTests : GameTest
{
    static string Shown(string name) => GameObject.Find(name).GetComponent<TMPro.TMP_Text>().text;

    static GameObject LevelButton(int i) => Host.Objects.Where(g => g.name == "LevelButton(Clone)").ElementAt(i);

    /// <summary>
    /// Each index picks a child of the previous transform, so Part(g, 1, 0) is child 1's child 0.
    /// </summary>
    static T Part<T>(GameObject g, params int[] path) =>
        path.Aggregate(g.transform, (t, i) => t.GetChild(i)).GetComponent<T>();

    void Submit(string code)
    {
        GameObject.Find("CodeInput").GetComponent<TMPro.TMP_InputField>().text = code;
        Run("press Button_SubmitCode");
    }

    [Fact]
    public void AScreenChangeShowsAQuoteForAtLeastTwoAndAHalfSecondsThenTheTargetWithItsMusic()
    {
        BootToMenu();
        // The lock set here must be released once the target screen is up.
        GameControl.control.buttonLock = true;
        Run("press Button_Play", "wait 1");
        Assert.Equal("LoadingScreen", Host.ActiveSceneName);
        Assert.StartsWith("<i>", Shown("Quote"));
        // 3.4 s after the press the loading screen is still up; by 4.9 s the level select shows
        // with its own music.
        Host.Run(2.4f);
        Assert.Equal("LoadingScreen", Host.ActiveSceneName);
        string shown = Run("wait 1.5", "show");
        Assert.StartsWith("== LevelSelect", shown);
        Assert.Contains("music: bgm_levelselect ", shown);
        Assert.False(GameControl.control.buttonLock);
    }

    [Fact]
    public void ATapOnAnUnlockedLevelLoadsItWithTheLevel2HintWhileUnrated()
    {
        BootToMenu();
        GameControl.control.CurrentSessionData[2].Unlocked = true;
        Run("press Button_Play", "wait 5");
        // Fourteen buttons; button 13 in list order is labelled "13", so list index and label
        // match.
        Assert.Equal(14, Host.Objects.Count(g => g.name == "LevelButton(Clone)"));
        Assert.Equal("13", Part<TMPro.TMP_Text>(LevelButton(13), 0, 0, 0).text);
        Run("press LevelButton(Clone)@3", "wait 1");
        Assert.Equal("LoadingScreen", Host.ActiveSceneName);
        Assert.Equal(2, GameControl.control.currentLevel);
        Assert.Equal("Breaking things in the kitchen is both possible and rewarded!", Shown("Quote"));
    }

    [Fact]
    public void LevelButtonsShowBasketsLocksAndTintsAndALockedOneDoesNothing()
    {
        BootToMenu();
        var data = GameControl.control.CurrentSessionData;
        data[1].Unlocked = data[2].Unlocked = data[6].Unlocked = true;
        data[1].Rating = 2;
        Run("press Button_Play", "wait 5");
        GameObject rated = LevelButton(1), last = LevelButton(2), locked = LevelButton(3);
        // Rating 2 of 3 fills the baskets to two thirds and hides the lock.
        Assert.Equal(2 / 3f, Part<Image>(rated, 1, 0).fillAmount, 3);
        Assert.False(Part<Image>(rated, 0, 1).enabled);
        Assert.True(rated.transform.GetChild(1).GetChild(1).gameObject.activeSelf);
        Assert.Equal(0f, Part<Image>(rated, 1).color.a);
        Assert.Equal(new Color(0.78f, 1f, 1f, 0.78f), Part<Image>(rated, 0).color);
        // The last unlocked before a locked one is tinted; unrated, it keeps its baskets' background,
        // which a bonus level clears.
        Assert.Equal(new Color(0.78f, 1f, 0.78f, 0.78f), Part<Image>(last, 0).color);
        Assert.Equal(1f, Part<Image>(last, 1).color.a);
        Assert.Equal(0f, Part<Image>(LevelButton(6), 1).color.a);
        // The first is playable though never unlocked; a locked one keeps its lock and does nothing.
        Assert.True(LevelButton(0).GetComponent<Button>().enabled);
        Assert.True(Part<Image>(locked, 0, 1).enabled);
        Assert.False(locked.GetComponent<Button>().enabled);
        // onClick.Invoke calls whatever listeners the button has even though it is disabled, so
        // the scene staying LevelSelect shows that a locked level loads nothing.
        locked.GetComponent<Button>().onClick.Invoke();
        Host.Run(1f);
        Assert.Equal("LevelSelect", Host.ActiveSceneName);
    }

    [Fact]
    public void TargetLevelSkipsABonusLevelBackwardAndAnswersOutOfRange()
    {
        BootToMenu();
        ScreenManager.control.toLevelByName("Level03");
        Host.Run(1f);
        Assert.Equal("LoadingScreen", Host.ActiveSceneName);
        Assert.Equal(3, GameControl.control.currentLevel);

        // Stepping back from 7 skips 6 and lands on 5, while stepping forward from 5 lands on 6.
        // From 13, a step forward returns false and changes nothing; from 0, a step back is
        // accepted and gives -1.
        GameControl.control.currentLevel = 7;
        Assert.True(ScreenManager.control.toTargetLevel(-1));
        Assert.Equal(5, GameControl.control.currentLevel);
        Assert.True(ScreenManager.control.toTargetLevel(1));
        Assert.Equal(6, GameControl.control.currentLevel);
        GameControl.control.currentLevel = 13;
        Assert.False(ScreenManager.control.toTargetLevel(1));
        Assert.Equal(13, GameControl.control.currentLevel);
        GameControl.control.currentLevel = 0;
        Assert.True(ScreenManager.control.toTargetLevel(-1));
        Assert.Equal(-1, GameControl.control.currentLevel);
    }

    [Fact]
    public void SettingsOpenAndCloseAndVolumeSevenComesBackOnTheNextLaunch()
    {
        BootToMenu();
        Animator menu = GameObject.Find("SettingsMenu").GetComponent<Animator>();
        // At 3.6 the volume is 0.36 but the label reads 40; at 7 both agree as 0.7 and 70.
        Run("press Button_Settings", "press Button_Volume", "slide VolumeSlider 3.6");
        Assert.True(menu.GetCurrentAnimatorStateInfo(0).IsName("OpenMenu"));
        Assert.Equal("40", Shown("VolumeValue"));
        Assert.Equal(0.36f, AudioListener.volume, 3);
        Run("slide VolumeSlider 7");
        Assert.Equal(0.7f, AudioListener.volume, 3);
        Assert.Equal("70", Shown("VolumeValue"));
        Run("press Button_CloseVolume", "press Button_Settings");
        Assert.True(menu.GetCurrentAnimatorStateInfo(0).IsName("CloseMenu"));
        Assert.Null(GameObject.Find("VolumeWindow"));
        Assert.Null(GameObject.Find("SettingsButtonContainer"));

        // The second boot reads the saved volume back into AudioListener, the slider and its
        // label.
        BootToMenu();
        Assert.Equal(0.7f, AudioListener.volume, 3);
        Run("press Button_Settings", "press Button_Volume");
        Assert.Equal(7f, GameObject.Find("VolumeSlider").GetComponent<Slider>().value);
        Assert.Equal("70", Shown("VolumeValue"));
    }

    [Fact]
    public void EachApronCodeUnlocksItsApronSavesItsLogoAndShowsItOnTheMenuChef()
    {
        BootToMenu();
        Run("press Button_Settings", "press Button_Codes", "wait 0.1");
        // Spaces and case are ignored. The i-th code sets chefAprons[i], saves logo i + 1 and
        // shows material apron_logo(i + 1) on the menu chef.
        string[] codes = { " LoveSalad ", "PAXTEX", "taiwanone", "minefaire", "saladxsw", "paxbos" };
        for (int i = 0; i < codes.Length; i++)
        {
            Submit(codes[i]);
            Assert.NotEqual("NOPE", Shown("CodeMessage"));
            SaveFile save = SaveFile.Load(false);
            Assert.True(save.chefAprons[i]);
            Assert.Equal(i + 1, save.customChefApronLogo);
            Assert.Equal("apron_logo" + (i + 1), GameObject.Find("Apron").GetComponent<Renderer>().material.name);
        }
        Assert.All(GameControl.control.chefAprons, Assert.True);
    }

    [Fact]
    public void OtherCodesResetOrUnlockAndAnythingElseIsNope()
    {
        BootToMenu();
        PlayerPrefs.SetFloat("volumeMaster", 0.5f);
        Run("press Button_Settings", "press Button_Codes", "wait 0.1");
        Submit("lettuce");
        Assert.Equal("NOPE", Shown("CodeMessage"));
        // Blank input, like the "Enter Code" placeholder, clears the message instead of answering
        // NOPE.
        Submit("  ");
        Assert.Equal("", Shown("CodeMessage"));
        Submit("lettuce");
        Submit("Enter Code");
        Assert.Equal("", Shown("CodeMessage"));

        Submit("_unlockall");
        Assert.All(SaveFile.Load(false).SaveDataList, d => Assert.True(d.Unlocked));
        Submit("lovesalad");
        // _savereset clears the apron and its logo as well as every unlock.
        Submit("_savereset");
        Assert.False(GameControl.control.chefAprons[0]);
        Assert.Equal(0, SaveFile.Load(false).customChefApronLogo);
        Assert.All(SaveFile.Load(false).SaveDataList, d => Assert.False(d.Unlocked));
        // The session records are filled again from the fresh save, so unlocking works at once.
        Assert.Equal(14, GameControl.control.CurrentSessionData.Count);
        Submit("_unlockall");
        Assert.All(SaveFile.Load(false).SaveDataList, d => Assert.True(d.Unlocked));

        Submit("_playerreset");
        // _playerreset deletes the volume preference set at the start.
        Assert.False(PlayerPrefs.HasKey("volumeMaster"));
    }

    [Fact]
    public void ShowcaseShowsTheChosenCharacter()
    {
        BootToMenu();
        Run("press Button_Showcase", "wait 5", "press Button_Character2");
        Assert.Equal("QQ Kitty", GameObject.Find("CharacterName").GetComponent<Text>().text);
        Assert.Equal("Sadness", Shown("CharacterEmotion"));
        Assert.StartsWith("Helpless kitty", Shown("CharacterDescription"));
        Assert.Equal(new Color(1f, 1f, 0.8f, 0.95f), GameObject.Find("Background").GetComponent<SpriteRenderer>().color);
        // Only the chosen character's object is left active under Characters.
        Assert.Equal(new[] { "QQKitty" }, GameObject.Find("Characters").transform.Cast<Transform>()
            .Where(t => t.gameObject.activeSelf).Select(t => t.name));
    }

    [Fact]
    public void TheMenuDrawsTheBuildLabel25PixelsAboveTheBottom()
    {
        BootToMenu();
        // The test's name puts the label 25 px above the bottom, so 695 is measured from the top
        // of a screen 720 px high.
        Assert.Contains("Build: 1.0 @(5,695)", Host.Labels);
    }
}
