/*
 * Boots the game through the GameTest host and checks the title-to-menu handoff with its music, a
 * change of music track, and that a save written during one boot is read by the next. Time moves
 * only through Host.Run, in seconds, and state is read from the GameControl.control and
 * ScreenManager.control singletons.
 */
using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void TitleShowsThenFadesToTheMenuWithItsMusic()
    {
        Scenes.Boot();
        Host.Run(2.4f);
        Assert.Equal("TitleScreen", Host.ActiveSceneName);
        // At 2.4 seconds after boot the title still shows, and by 3.4 seconds the menu is active.
        Host.Run(1.0f);
        Assert.Equal("MenuScreen", Host.ActiveSceneName);
        Assert.Equal("bgm_menu", GameControl.control.bgmSource.clip.name);
        Assert.True(GameControl.control.bgmSource.isPlaying);
        // The managers survive the load; the title's own objects do not.
        Assert.NotNull(GameObject.Find("ScreenManager"));
        Assert.Null(GameObject.Find("TitleArt"));
        Assert.Equal(14, ScreenManager.control.levelList.Count);
        Assert.Equal(14, GameControl.control.CurrentSessionData.Count);
    }

    [Fact]
    public void ATrackChangeFadesTheNewTrackUpToItsVolume()
    {
        BootToMenu();
        Host.Run(3f);
        GameControl.control.audioTrackChange(2, 0.8f, 4f);
        Host.Run(3f);
        // Track index 2 is the level-select music, and its volume already reads 0.8 three seconds
        // after the call.
        Assert.Equal(("bgm_levelselect", 0.8f), (GameControl.control.bgmSource.clip.name, GameControl.control.bgmSource.volume));
    }

    [Fact]
    public void ASecondStartReadsTheSaveTheFirstWrote()
    {
        BootToMenu();
        GameControl.control.CurrentSessionData[3].Rating = 2;
        SaveFile save = SaveFile.Load(false);
        save.SaveDataList[3].Rating = 2;
        save.eventHighscore = 1234;
        save.Save();

        BootToMenu();
        Assert.Equal(2, GameControl.control.CurrentSessionData[3].Rating);
        Assert.Equal(1234, GameControl.control.eventHighscore);
    }
}
