using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The saved record of one level. Entries are kept in the level list's order, one per level.
/// </summary>
[Serializable]
public class SaveData
{
    public int Level;
    public string levelSceneName;
    public bool Unlocked;

    public int Rating;
    public int record_Rating;

    public float KOScore;
    public float record_KOScore;
    public float ChaosScore;
    public float record_ChaosScore;

    public float Time;
    public float record_Time;

    public int Attacks00;
    public int record_Attacks00;
    public int Attacks01;
    public int record_Attacks01;
    public int Attacks02;
    public int record_Attacks02;

    public int HitsKO;
    public int record_HitsKO;
    public int HitsOther;
    public int record_HitsOther;

    public int levelAttempts;
    public int levelFinishes;
    public float TotalTimePlayed;

    public int level1Star;
    public int level2Star;
    public int level3Star;
}

/// <summary>
/// The player's save, an XML file in the data folder (Application.persistentDataPath).
/// </summary>
public class SaveFile
{
    public List<SaveData> SaveDataList = new List<SaveData>();

    public string PlayerName = string.Empty;

    public int eventLastId;
    public int eventAttempts;
    public long eventLastAttempt; // yyyyMMddHHmmss
    public int eventHighscore;

    public bool[] chefAprons = new bool[6]; // true = unlocked
    public int customChefApronLogo; // 0 = none, otherwise apron index + 1

    const string fileName = "SaveFile.xml";

    /// <summary>
    /// Never returns null. With no file (a new player) or with reset, a fresh save is made and
    /// written. fillLevels = true, passed by GameControl.Awake and Menu_CodeInput.resetSaveData once
    /// ScreenManager.Awake has read the level list, puts one entry per level in the level list's
    /// order, adding those missing.
    /// </summary>
    public static SaveFile Load(bool reset, bool fillLevels = false)
    {
        string path = XmlDataFile.path(fileName);
        SaveFile file;
        bool write = false;

        if (reset || !File.Exists(path))
        {
            Debug.Log("SaveFile: new save (reset " + reset + ")");
            file = new SaveFile();
            write = true;
        }
        else
        {
            file = XmlDataFile.read<SaveFile>(path);
            Debug.Log("SaveFile: loaded " + path);
        }

        if (fillLevels)
        {
            file.fillLevelList(ScreenManager.control.levelList);
            write = true;
        }

        if (write)
        {
            file.Save();
        }
        return file;
    }

    public void Save()
    {
        XmlDataFile.write(this, fileName);
    }

    /// <summary>
    /// The index of the first entry with this scene name, or -1 when there is none.
    /// </summary>
    public int getSceneIndex(string name)
    {
        for (int i = 0; i < SaveDataList.Count; i++)
        {
            if (SaveDataList[i].levelSceneName == name)
            {
                return i;
            }
        }
        return -1;
    }

    void fillLevelList(List<SceneData> levelList)
    {
        List<SaveData> ordered = new List<SaveData>();
        for (int i = 0; i < levelList.Count; i++)
        {
            int index = getSceneIndex(levelList[i].levelSceneName);
            SaveData data;
            if (index >= 0)
            {
                data = SaveDataList[index];
            }
            else
            {
                data = new SaveData();
                data.levelSceneName = levelList[i].levelSceneName;
            }
            data.Level = i;
            ordered.Add(data);
        }
        SaveDataList = ordered;
    }
}
