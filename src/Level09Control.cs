/*
 * Registers this component as the shared Level09Control, works out which levelList entry the
 * loaded scene is, marks it unlocked in session data and writes that record into the save file. It
 * then starts the level's music and a polling loop. Every half second the loop opens each
 * configured cabinet through Level09Cabinet once its time and remaining-target thresholds are met
 * during play.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Level09Control : MonoBehaviour
{
    public static Level09Control control;
    // Start is called before the first frame update
    void Start()
    {
        // Allow 1 Target to be in Gameplay
        GameControl.control.availableTargets = 1;

        control = this;

        // Let's load the name from the Scene, mind array index based on the active Scene

        string levelName;
        // A negative currentLevel means no level was chosen beforehand, so the index is found by
        // matching the active scene's name against levelList; if nothing matches, currentLevel
        // stays negative.
        if (GameControl.control.currentLevel < 0)
        {
            levelName = SceneManager.GetActiveScene().name;
            for (int i = 0; i < ScreenManager.control.levelList.Count; ++i)
            {
                if (ScreenManager.control.levelList[i].levelSceneName == levelName)
                {
                    GameControl.control.currentLevel = i;
                    GameControl.control.currentLevelName = levelName;
                    break;
                }
            }
        }
        else
        {
            levelName = ScreenManager.control.levelList[GameControl.control.currentLevel].levelSceneName;
        }
        Debug.Log("SceneLoaded: " + levelName);
        // Let's see if we are playing the level for the first time and if so to save it as unlocked
        int savedSceneIndex = 0;

        bool exists = false;
        // Every session entry with this scene name is marked unlocked, because the loop does not
        // stop at the first match.
        for (int i = 0; i < GameControl.control.CurrentSessionData.Count; ++i)
        {
            if (GameControl.control.CurrentSessionData[i].levelSceneName == levelName)
            {
                GameControl.control.CurrentSessionData[i].Unlocked = true;
                exists = true;
            }
        }

        // On the first visit in this session a new record is created, already unlocked, so that
        // getSceneIndex below can find it by name.
        if (!exists)
        {
            SaveData tempSaveData = new SaveData();
            tempSaveData.Level = GameControl.control.currentLevel;
            tempSaveData.levelSceneName = levelName;
            tempSaveData.Unlocked = true;

            GameControl.control.CurrentSessionData.Add(tempSaveData);
        }
        int currentSceneIndex = GameControl.control.getSceneIndex(levelName);

        // Let's save the Saved data after checking if the scene was new, but first let's compare old saved data to the new one

        SaveFile fileTemp = SaveFile.Load(false, false);

        // The stored record for this scene is replaced by the session record, or appended when the
        // file has no entry with this name; an empty list always appends.
        if (fileTemp.SaveDataList.Count > 0)
        {
            savedSceneIndex = fileTemp.getSceneIndex(levelName);
            if (savedSceneIndex >= 0)
            {
                fileTemp.SaveDataList[savedSceneIndex] = GameControl.control.CurrentSessionData[currentSceneIndex];
            }
            else
            {
                fileTemp.SaveDataList.Add(GameControl.control.CurrentSessionData[currentSceneIndex]);
            }
        }
        else
        {
            fileTemp.SaveDataList.Add(GameControl.control.CurrentSessionData[currentSceneIndex]);
        }

        ++GameControl.control.CurrentSessionData[currentSceneIndex].levelAttempts;

        fileTemp.Save();

        // Play BGM
        GameControl.control.currentTrack = 1;
        GameControl.control.bgmSource.clip = GameControl.control.bgm[GameControl.control.currentTrack];
        GameControl.control.bgmSource.Play();
        StartCoroutine(GameControl.control.audioVolumeUp(.75f, 4));
        GameControl.control.bgmSource.pitch = .9f;

        // boom event start
        StartCoroutine(checkDoors());
    }

    /// <summary>
    /// One cabinet opening: boomObj must carry a Level09Cabinet, and the event fires once elapsed
    /// time reaches gtTimeElapsed and availableTargets has fallen to ltTargetRemaining or below.
    /// </summary>
    [System.Serializable]
    public class scriptedBoomEvents
    {
        public bool boomTrue;
        public GameObject boomObj;
        public float gtTimeElapsed;
        public int ltTargetRemaining;
    }

    public scriptedBoomEvents[] boomEvents;
    public int doorsBlown;

    private IEnumerator checkDoors()
    {
        while(doorsBlown < boomEvents.Length)
        {
            // Nothing is checked until GameControl records a start time, and each opening also
            // needs gameStatus 1. With gtTimeElapsed 20 and ltTargetRemaining 2, three targets
            // left at 25 s means waiting; the first check after one more target goes opens the
            // cabinet.
            if (GameControl.control.startTime > 0)
            {
                for (int i = 0; i < boomEvents.Length; ++i)
                {
                    if (!boomEvents[i].boomTrue && GameControl.control.elapsedTime >= boomEvents[i].gtTimeElapsed && GameControl.control.availableTargets <= boomEvents[i].ltTargetRemaining && GameControl.control.gameStatus == 1)
                    {
                        // Set before the cabinet call so this event cannot fire again, while
                        // doorsBlown moves the loop toward its end.
                        boomEvents[i].boomTrue = true;
                        boomEvents[i].boomObj.GetComponent<Level09Cabinet>().StartCabinetSpawn();
                        ++doorsBlown;
                    }
                }

            }

            yield return new WaitForSeconds(.5f);
        }
    }

}
