/*
 * Checks the save file against the level list. A fresh load gives one locked record per level and
 * clears the aprons. A load with the fill flag keeps existing records and inserts missing levels
 * at their list positions. A load with the reset flag overwrites the stored save, and scene lookup
 * returns a record index or -1. Each case boots to the menu first so that the level list and the
 * save exist.
 */
using UnityStandIn;
using Xunit;

public class SaveFileTests : GameTest
{
    [Fact]
    public void ANewPlayerGetsOneLockedRecordPerLevelAndSixLockedAprons()
    {
        BootToMenu();
        SaveFile save = SaveFile.Load(false);
        Assert.Equal(ScreenManager.control.levelList.Count, save.SaveDataList.Count);
        for (int i = 0; i < save.SaveDataList.Count; i++)
        {
            Assert.Equal(ScreenManager.control.levelList[i].levelSceneName, save.SaveDataList[i].levelSceneName);
            Assert.False(save.SaveDataList[i].Unlocked);
        }
        Assert.Equal(new bool[6], save.chefAprons);
        Assert.Equal(0, save.customChefApronLogo);
    }

    [Fact]
    public void TheStartUpFillKeepsRecordsAndAddsMissingLevelsInListOrder()
    {
        BootToMenu();
        SaveFile save = SaveFile.Load(false);
        SaveData level5 = save.SaveDataList[5];
        level5.Rating = 3;
        // Keeping only the Level05 record, with rating 3, lets the filled load show two things:
        // the record is kept, and the entries before index 5 are recreated ahead of it.
        save.SaveDataList.Clear();
        save.SaveDataList.Add(level5);
        save.Save();

        SaveFile filled = SaveFile.Load(false, true);
        Assert.Equal(14, filled.SaveDataList.Count);
        Assert.Equal("Level05", filled.SaveDataList[5].levelSceneName);
        Assert.Equal(3, filled.SaveDataList[5].Rating);
        Assert.Equal("Level04", filled.SaveDataList[4].levelSceneName);
        // A plain load keeps what the file holds.
        Assert.Equal(14, SaveFile.Load(false).SaveDataList.Count);
    }

    [Fact]
    public void ResetWritesAFreshSave()
    {
        BootToMenu();
        SaveFile save = SaveFile.Load(false);
        save.eventAttempts = 2;
        save.chefAprons[0] = true;
        save.Save();

        SaveFile fresh = SaveFile.Load(true);
        Assert.Equal(0, fresh.eventAttempts);
        Assert.False(fresh.chefAprons[0]);
        // A later plain load also reads zero, so the reset is written to storage and not only
        // returned.
        Assert.Equal(0, SaveFile.Load(false).eventAttempts);
    }

    [Fact]
    public void GetSceneIndexFindsANameOrGivesMinusOne()
    {
        BootToMenu();
        SaveFile save = SaveFile.Load(false);
        Assert.Equal(1, save.getSceneIndex("Level01"));
        Assert.Equal(-1, save.getSceneIndex("NoSuchLevel"));
    }
}
