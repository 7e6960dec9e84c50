/*
 * Sets up a level scene and then times a set of scripted door explosions. Start stores this
 * instance as the shared control and finds the level index from the scene name when the global
 * index is unset. It then marks the level unlocked in the session data, adding an entry if none
 * exists, writes that entry into the loaded save file and saves it. Next it starts the music and
 * the door poller. checkDoors polls twice a second and, once the global startTime is positive,
 * fires each untriggered event whose thresholds are met and whose door is still Closed.
 * explodingDoors plays the blast and, 0.6 seconds later, triggers the linked character.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Level03Control : MonoBehaviour
{
    #region special_doors

    /// <summary>
    /// One scripted door blast. It fires once the global elapsed time reaches gtTimeElapsed and the
    /// global available-target count is at or below ltTargetRemaining. For example, values 20 and 3
    /// fire at the first poll after 20 seconds with at most three targets left.
    /// </summary>
    [System.Serializable]
    public class scriptedBoomEvents
    {
        /// <summary>
        /// checkDoors sets this when the event fires, so the event is not fired twice. It stays set
        /// even if explodingDoors then skips the blast.
        /// </summary>
        public bool boomTrue = false;
        public GameObject boomObj;
        public GameObject tomObj;
        public float gtTimeElapsed = 0;
        public int ltTargetRemaining;

        /// <summary>
        /// Layer 0 of this animator must be in a state named Closed for the event to fire.
        /// Otherwise the event is checked again on the next poll.
        /// </summary>
        public Animator objAnimator;
    }

    #endregion
    /// <summary>
    /// Shared handle to this instance, assigned in Start.
    /// </summary>
    public static Level03Control control;

    public scriptedBoomEvents[] boomEvents;
    /// <summary>
    /// Counts fired events. checkDoors stops polling once this equals boomEvents.Length.
    /// </summary>
    public int doorsBlown;

    #region Start, Checkers and functions
    void Start()
    {

        control = this;

        // GETTING LEVEL INDEX IN THE FIRST LEVEL
        string currentSceneName;
        // A negative currentLevel means no level index was set before loading. The index is then
        // found by matching the active scene name against the screen manager's level list. If no
        // name matches, currentLevel stays negative.
        if (GameControl.control.currentLevel < 0)
        {
            currentSceneName = SceneManager.GetActiveScene().name;
            for (int i = 0; i < ScreenManager.control.levelList.Count; i++)
            {
                if (ScreenManager.control.levelList[i].levelSceneName == currentSceneName)
                {
                    GameControl.control.currentLevel = i;
                    GameControl.control.currentLevelName = currentSceneName;
                    break;
                }
            }



        }
        else
        {
            currentSceneName = ScreenManager.control.levelList[GameControl.control.currentLevel].levelSceneName;
        }

        Debug.Log("SceneLoaded: " + currentSceneName);

        bool exists = false;
        // Every session entry with this scene name is unlocked. A new unlocked entry is added only
        // when none matches.
        for (int i = 0; i < GameControl.control.CurrentSessionData.Count; i++)
        {
            if (GameControl.control.CurrentSessionData[i].levelSceneName == currentSceneName)
            {
                GameControl.control.CurrentSessionData[i].Unlocked = true;
                exists = true;
            }
        }

        if (exists == false)
        {
            SaveData data = new SaveData();
            data.Level = GameControl.control.currentLevel;
            data.levelSceneName = currentSceneName;
            data.Unlocked = true;

            GameControl.control.CurrentSessionData.Add(data);
        }

        // getSceneIndex gives the position in the session list, which can differ from
        // currentLevel. The copies below therefore use this position rather than the level index.
        int currentSceneIndex = GameControl.control.getSceneIndex(currentSceneName);
        int savedSceneIndex = 0;
        SaveFile save = SaveFile.Load(false, false);

        // The session entry replaces the save file's entry for the same scene, or is appended when
        // the file has no such entry.
        if (save.SaveDataList.Count > 0)
        {
            savedSceneIndex = save.getSceneIndex(currentSceneName);

            if (savedSceneIndex >= 0)
                save.SaveDataList[savedSceneIndex] = GameControl.control.CurrentSessionData[currentSceneIndex];
            else
                save.SaveDataList.Add(GameControl.control.CurrentSessionData[currentSceneIndex]);
        }
        else
        {
            save.SaveDataList.Add(GameControl.control.CurrentSessionData[currentSceneIndex]);
        }

        // loading attempts
        GameControl.control.CurrentSessionData[currentSceneIndex].levelAttempts += 1; 

        // Attempts are incremented after the entry is placed in the save list and before the file
        // is saved.
        save.Save();

        // Track 1 plays at a lowered pitch while the volume ramp runs as a coroutine.
        GameControl.control.currentTrack = 1;
        GameControl.control.bgmSource.clip = GameControl.control.bgm[GameControl.control.currentTrack];
        GameControl.control.bgmSource.Play();
        StartCoroutine(GameControl.control.audioVolumeUp(0.75f, 4f));
        GameControl.control.bgmSource.pitch = 0.9f;

        StartCoroutine(checkDoors());

    }//()

    /// <summary>
    /// Acts only when the event has a character object whose CharacterController is disabled. The
    /// zero wait moves the blast to a later frame, and the 0.6 second wait separates the blast from
    /// the character's trigger.
    /// </summary>
    IEnumerator explodingDoors(int targetIndex)
    {
        if (boomEvents[targetIndex].tomObj && !boomEvents[targetIndex].tomObj.GetComponent<CharacterController>().enabled )
        {
            yield return new WaitForSeconds(0);

            boomEvents[targetIndex].boomObj.GetComponent<ExplosiveScript>().myExplosion();
            yield return new WaitForSeconds(0.6f);

            boomEvents[targetIndex].tomObj.GetComponent<MoveToAlt>().activateTrigger();
        }
    }//()

    IEnumerator checkDoors()
    {

        while (doorsBlown < boomEvents.Length)
        {
            if (GameControl.control.startTime > 0)
            {

                for (int i = 0; i < boomEvents.Length; i++)
                {
                    if (!boomEvents[i].boomTrue)
                    {
                        // Both thresholds must hold on the same poll. A door that is not Closed is
                        // not counted in doorsBlown, so polling continues while such an event is
                        // pending.
                        if (GameControl.control.elapsedTime >= boomEvents[i].gtTimeElapsed && GameControl.control.availableTargets <= boomEvents[i].ltTargetRemaining)
                        {
                            // ONLY IF THE DOOR IS STILL CLOSED
                            if (boomEvents[i].objAnimator.GetCurrentAnimatorStateInfo(0).IsName("Closed"))
                            {
                                boomEvents[i].boomTrue = true;
                                StartCoroutine(explodingDoors(i));
                                doorsBlown += 1;
                            }
                        }

                    }
                }

            }//if

            yield return new WaitForSeconds(0.5f);

        }//while

    }
#endregion

}//class
