using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;
using UnityEngine.SceneManagement;

public class Level08Control : MonoBehaviour
{
    public static Level08Control control;
    public bool pauseSpawn;
    public float startTime;
    public float elapsedTime;
    public GameObject mainCanvas;
    public Canvas introCanvas;

    public GameObject[] spawnPoints;
    private spawnPoint[] spawnInterface;

    private IEnumerator spawnRoutine;

    public int targetReachedUntilOver = 5;
    public TMP_Text textTargetMissed_TMP;
    public float timeStage = 30.0f;
    public float stageLevelMultiplier = .1f;
    public float stageLevelMultiplierMusic = .02f;

    public int freqMulti = 8;

    public float pomohSpeedOffset;
    public float pupSpeedOffset;

    public int levelGamestate;

    [Header("Dynamic math")]
    
    public int targetReachedTheGoal;
    public int currentStageLevel;
    public int newStageLevel;
    public int totalTargetsRemaining;
    public int orderIndex;
    public int currentTargetsRemaining;
    public int targetHit;

    public int totalTargets = 1;
    public int minActiveTargets = 2; // minimum amount of pomohs active at the same time.
    public int maxActiveTargets = 5; // maximum amount of pomohs active at the same time.
    public int totalTargetsCounter = 1; // The value to count to.
    private int spawnRangeMin;
    private int spawnRangeMax;

    // ARRAY
    public Image[] healthPomoh;

    // Load Out
    public int loadOut;
    private int powerUpSelected = -1;

    // scripted events
    [System.Serializable]
    public class scriptedEvents
    {
        public int startStage;
        public GameObject boomObj;
        public GameObject tomObj;
                
    }

    public scriptedEvents[] myEvents;
    public bool eventFlag;

    public Text introText;

    public AudioClip endPowerUpFX;
    public GameObject pauseRestartButton;
    public GameObject pauseRestartButtonEvent;
    public GameObject pauseHomeButton;
    public GameObject pauseNextButton;
    public GameObject pausePrevioustButton;
    public TMP_Text pauseDisplay;

    // Start is called before the first frame update
    void Start()
    {
        control = this;

        // Let's load the name from the Scene, array index based on the active Scene

        string levelName;

        // A negative currentLevel means the scene was opened without a level index, so the index
        // is recovered by matching the active scene name against levelList. If no name matches,
        // currentLevel stays negative.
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
            // With a known index, the scene name comes from levelList rather than the active
            // scene, so both must agree for the save lookups below.
            levelName = ScreenManager.control.levelList[GameControl.control.currentLevel].levelSceneName;
            GameControl.control.currentLevelName = levelName;
        }
      

        // Let's see if we are playing the level for the first time and if so to save it as unlocked
        int currentSceneIndex = GameControl.control.currentLevel;
        int savedSceneIndex = 0;

        // Event mode is entered once per request: eventIndex is cleared to -1 here, and eventFlag
        // carries the mode through the rest of Start.
        if (GameControl.control.eventIndex == currentSceneIndex || eventFlag)
        {
            // Because eventIndex is now -1, the save block guarded by eventIndex !=
            // currentSceneIndex below still runs in event mode.
            GameControl.control.eventIndex = -1;
            eventFlag = true;
        }

        bool exists = false;
        for (int i = 0; i < GameControl.control.CurrentSessionData.Count; ++i)
        {
            if (GameControl.control.CurrentSessionData[i].levelSceneName == levelName)
            {
                // Event play never unlocks a level; it only marks it as already played.
                if (!eventFlag)
                {
                    GameControl.control.CurrentSessionData[i].Unlocked = true;
                }

                exists = true;
            }
        }

        // First visit this session: add a record so the save below has an entry to copy.
        if (!exists)
        {
            SaveData tempSaveData = new SaveData();
            tempSaveData.Level = GameControl.control.currentLevel;
            tempSaveData.levelSceneName = levelName;

            if (!eventFlag)
            {
                tempSaveData.Unlocked = true;
            }

            GameControl.control.CurrentSessionData.Add(tempSaveData);
        }
        currentSceneIndex = GameControl.control.getSceneIndex(levelName);

        // Let's save the Saved data after checking if the scene was new, but first let's compare old saved data to the new one

        SaveFile fileTemp = SaveFile.Load(false, false);
        
        // Copies the session record into the file, replacing the entry with the same scene name or
        // appending one if none exists.
        if(GameControl.control.eventIndex != currentSceneIndex)
        {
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

            // Attempts are counted only for normal play; event attempts go to eventAttempts
            // instead.
            if (!eventFlag)
            {
                ++GameControl.control.CurrentSessionData[currentSceneIndex].levelAttempts;
            }



            fileTemp.Save();


        }



        // reset the start time
        startTime = Time.time;

        // Play BGM
        GameControl.control.currentTrack = 4;
        GameControl.control.bgmSource.clip = GameControl.control.bgm[GameControl.control.currentTrack];
        GameControl.control.bgmSource.Play();
        StartCoroutine(GameControl.control.audioVolumeUp(.75f, 4));
        GameControl.control.bgmSource.pitch = 1.0f;

        // Event mode overrides the inspector difficulty values with those from the first event
        // record, so any edits to those fields in the scene have no effect here.
        if (GameControl.control.eventIndex == currentSceneIndex || eventFlag)
        {
            Debug.Log("ENTERING SPECIAL EVENT MODE");

            introText.text = GameControl.control.EventSessionData[0].message;

            stageLevelMultiplier = GameControl.control.EventSessionData[0].stageLevelMultiplier;
            stageLevelMultiplierMusic = GameControl.control.EventSessionData[0].stageLevelMultiplierMusic;
            timeStage = GameControl.control.EventSessionData[0].timeStage;
            loadOut = GameControl.control.EventSessionData[0].loadOut;

            // Event lives replace the miss limit that ends the run in Update.
            targetReachedUntilOver = GameControl.control.EventSessionData[0].life;

            pomohSpeedOffset = GameControl.control.EventSessionData[0].agentSpeedOffset1;
            pupSpeedOffset = GameControl.control.EventSessionData[0].agentSpeedOffset2;

                // Set exit related options

            pauseRestartButton.SetActive(false);
            pauseRestartButtonEvent.SetActive(false);
            pauseHomeButton.SetActive(true);

            pauseNextButton.SetActive(false);
            pausePrevioustButton.SetActive(false);

            pauseDisplay.text = GameControl.control.EventSessionData[0].eventName;

            // Star levels hard coded
            GameControl.control.EventSessionData[0].star1 = GameControl.control.eventTiers[5];
            GameControl.control.EventSessionData[0].star2 = GameControl.control.eventTiers[3];
            GameControl.control.EventSessionData[0].star3 = GameControl.control.eventTiers[1];
                // record quick stats save

            GameControl.control.eventLastAttempt = long.Parse(System.DateTime.Now.ToString("yyyyMMddHHmmss"));
            ++GameControl.control.eventAttempts;

            fileTemp.eventLastAttempt = GameControl.control.eventLastAttempt;
            fileTemp.eventAttempts = GameControl.control.eventAttempts;
            fileTemp.eventLastId = GameControl.control.eventLastId;

            fileTemp.Save();
        }
        else
        {
            // customParameterFlag is consumed once, so the custom loadout applies to this load
            // only.
            if (GameControl.control.customParameterFlag)
            {
                GameControl.control.customParameterFlag = false;

                loadOut = GameControl.control.customParameter;

                // The power-up timer is started here, but it waits in endPowerUp until the
                // scoreboard has animated.
                StartCoroutine(endPowerUp());
            }
                

        }

        // Reset Goal Object
        targetReachedTheGoal = 0;

        // Set text at beginning
        textTargetMissed_TMP.text = targetReachedUntilOver + "";

        // Set spawn range
        spawnRangeMin = 0;
        // Random.Range with ints excludes its maximum, so Length - 1 keeps the last spawn point
        // out of random spawns until stage 5 widens the range.
        spawnRangeMax = spawnPoints.Length - 1;
        // The spawn routine is created inside introSequence, so Update must not stop it before
        // gameStatus becomes 5.
        StartCoroutine(introSequence(1.6f));
    }

    // Update is called once per frame
    void Update()
    {
        // Requiring gameStatus 5 keeps this from calling StopCoroutine before the intro has
        // assigned spawnRoutine.
        if(targetReachedTheGoal >= targetReachedUntilOver && GameControl.control.gameStatus == 5) // 5 means game has begun, otherwise, let the intro sequence end first
        {
            // Stop spawning
            StopCoroutine(spawnRoutine);
            // no need to use GameControl.control.timeSet() because the game is completed view will also show
            GameControl.control.gameStatus = 2; // set gameStatus to Game Over state forcefully when set amount of missed pomohs are reached, set it to game over
            
        }
        else if(GameControl.control.gameStatus == 2 || GameControl.control.gameStatus == 3)
        {
            // Do nothing, since the GameOver Panel is visible or the game's paused
        }
        else
        {
            // Update the elapsed time since the Scene began to run
            elapsedTime = Time.time - startTime;
            // Continually update the multiplier of the average stage times so as speed and spawn rates may be modified
            newStageLevel = (Mathf.FloorToInt(elapsedTime / timeStage));

            // Every time the stageLevel changes restart the spawn routine with an updated stageLevel value
            if (newStageLevel != currentStageLevel && !pauseSpawn)
            {
                currentStageLevel = newStageLevel;

                // Raise the music pitch with the stage level, capped at 1.5
                float musicPitch = 1.0f + (1.0f * (currentStageLevel) * (stageLevelMultiplierMusic));

                if(musicPitch > 1.5) {
                    musicPitch = 1.5f;
                }
                GameControl.control.bgmSource.pitch = musicPitch;

                startNewWave(currentStageLevel);
            }
        }
    }

    /// <summary>
    /// Builds the weapon list for a loadout. Values 0 and 1 in the weapon array are the two base
    /// weapons. Unknown loadouts fall back to the base pair.
    /// </summary>
    private void wSwitch(int loadOut)
    {
        switch (loadOut)
        {
            case 0:
                // 2-base
                WeaponSwitch.Instance.weapon = new int[2];
                WeaponSwitch.Instance.weapon[0] = 1;
                WeaponSwitch.Instance.weapon[1] = 2;

                WeaponSwitch.Instance.weaponIndex = 0;
                break;

            case 1:
                // 3 = 2-base plus corona
                WeaponSwitch.Instance.weapon = new int[3];
                WeaponSwitch.Instance.weapon[0] = 1;
                WeaponSwitch.Instance.weapon[1] = 2;
                WeaponSwitch.Instance.weapon[2] = 6; // 6 is corona

                // The extra weapon sits in slot 2, so it is selected at start and powerUpSelected
                // points at it for endPowerUp.
                WeaponSwitch.Instance.weaponIndex = 2;
                powerUpSelected = 2;
                break;

            case 2:
                // 3 = 2-base plus auger
                WeaponSwitch.Instance.weapon = new int[3];
                WeaponSwitch.Instance.weapon[0] = 1;
                WeaponSwitch.Instance.weapon[1] = 2;
                WeaponSwitch.Instance.weapon[2] = 5;

                WeaponSwitch.Instance.weaponIndex = 2;
                powerUpSelected = 2;
                break;

            default:
                // 2-base
                WeaponSwitch.Instance.weapon = new int[2];
                WeaponSwitch.Instance.weapon[0] = 1;
                WeaponSwitch.Instance.weapon[1] = 2;

                WeaponSwitch.Instance.weaponIndex = 0;
                break;
        }
        // reinitialize weapon based on the above loadout selection
        WeaponSwitch.Instance.reinitializeWeaponLoadout();

        WeaponSwitch.Instance.Animate();


    }

    /// <summary>
    /// Gives the loadout's extra weapon a 6 second timer, then restores the base loadout. It
    /// retries every half second until the scoreboard has animated and a power-up slot is selected.
    /// </summary>
    private IEnumerator endPowerUp()
    {
        float countdown = 6.0f;

        yield return new WaitForSeconds(.5f); // wait for animation to the ScoreBoard to be set AFTER it loads in, otherwise the powerup will stop BEFORE the scoreboard animates!

        if (ScoreTextUpdate.scoreboard.animStage > 0 && powerUpSelected > 0)
        {
            // Update Projectile
            WeaponSwitch.Instance.weaponLoadout[powerUpSelected].weaponTime = countdown;
            WeaponSwitch.Instance.checkStatus(powerUpSelected);

            // The wait matches the weapon timer, so the base loadout returns when the power-up
            // runs out.
            yield return new WaitForSeconds(countdown);
            SoundControl.control.playSoundFX(endPowerUpFX, 1);
            wSwitch(0);
        }
        else
        {
            StartCoroutine(endPowerUp());
        }
        
    }

    private IEnumerator introSequence(float startDelay)
    {
        yield return new WaitForSeconds(startDelay);

        // Delay The ChefPortrait
        StartCoroutine(delayAhh(4f));

        // Start scorecard and load hud at the beginning
        StartCoroutine(loadHUD(0));

        introCanvas.enabled = false;
        // availableTargets is set before gameStatus 5 so the level is not judged empty and ended
        // before the first targets spawn.
        GameControl.control.availableTargets = 1; // To prevent premature transitioning
        GameControl.control.gameStatus = 5; // 5 means game has begun, otherwise, let the intro sequence end first


        // Set the powerups according to User

            // initialize it once at the beginning
        
        wSwitch(loadOut);

        // Set the spawn points
        spawnInterface = new spawnPoint[spawnPoints.Length];
        for (int i = 0; i < spawnPoints.Length; ++i)
        {
            spawnInterface[i] = spawnPoints[i].GetComponent(typeof(spawnPoint)) as spawnPoint;
        }

        // Spawn algorithm
        startNewWave(0);
    }

    IEnumerator delayAhh(float startDelay)
    {
        yield return new WaitForSeconds(startDelay);

        ChefPortrait.Instance.Ahh();
        ChefPortrait2.Instance.Ahh();
    }

    void randomLaunch()
    {
        // Determine where to spawn
        int randSpawnPoints = UnityEngine.Random.Range(spawnRangeMin, spawnRangeMax);

        // singular spawn point, not a list

        spawnInterface[randSpawnPoints].spawnTarget();
        
    }

    /// <summary>
    /// Starts the fixed burst of targets for a stage, then replaces the repeating random spawner.
    /// Stages above 5 are generated from the stage number.
    /// </summary>
    void startNewWave(int stageLevel)
    {
        // Each Level/Assignment is more difficult, and is handled different
        float startTime;

        switch (stageLevel)
        {
            // seed points in this style
            // 5 targets are about the max at a time.  gameplay is more fun at 3, but 5 can be used for slightly more
            // For every extra pomoh, adjust delay times to distribute timing evenly, don't run out of space
            case 0:
                startTime = 0;

                StartCoroutine(spawnTarget(0, startTime + 2));
                StartCoroutine(spawnTarget(1, startTime));
                StartCoroutine(spawnTarget(2, startTime + 2));

                spawnRoutine = spawn(startTime+10, 2, 1, 1);
                StartCoroutine(spawnRoutine);
                break;

            case 1:
                startTime = 3;
                // The previous wave's repeating spawner is stopped before a new one is stored in
                // spawnRoutine. Otherwise two spawners would run together.
                StopCoroutine(spawnRoutine);
                StartCoroutine(spawnTarget(0, startTime));
                StartCoroutine(spawnTarget(2, startTime));

                StartCoroutine(spawnTarget(0, startTime+2));
                StartCoroutine(spawnTarget(2, startTime+2));

                spawnRoutine = spawn(startTime + 9, 1.5f, 1, 1);
                StartCoroutine(spawnRoutine);
                break;

            case 2:
                startTime = 3;
                StopCoroutine(spawnRoutine);
                StartCoroutine(spawnTarget(1, startTime));

                StartCoroutine(spawnTarget(0, startTime + 1));
                StartCoroutine(spawnTarget(2, startTime + 1));

                StartCoroutine(spawnTarget(0, startTime + 2));
                StartCoroutine(spawnTarget(2, startTime + 2));

                spawnRoutine = spawn(startTime + 8, 1.5f, 1, 2);
                StartCoroutine(spawnRoutine);
                break;

            case 3:
                startTime = 3;
                StopCoroutine(spawnRoutine);
                StartCoroutine(spawnTarget(0, startTime));
                StartCoroutine(spawnTarget(1, startTime));
                StartCoroutine(spawnTarget(2, startTime));

                StartCoroutine(spawnTarget(0, startTime + 2));
                StartCoroutine(spawnTarget(1, startTime + 2));
                StartCoroutine(spawnTarget(2, startTime + 2));
                StartCoroutine(spawnTarget(3, startTime + 1));

                spawnRoutine = spawn(startTime + 7, 1.5f, 1, 2);
                StartCoroutine(spawnRoutine);
                break;

            case 4:
                startTime = 3;
                StopCoroutine(spawnRoutine);
                StartCoroutine(spawnTarget(0, startTime));
                StartCoroutine(spawnTarget(1, startTime));
                StartCoroutine(spawnTarget(2, startTime));

                StartCoroutine(spawnTarget(0, startTime + 2));
                StartCoroutine(spawnTarget(1, startTime + 2));
                StartCoroutine(spawnTarget(2, startTime + 2));

                StartCoroutine(spawnTarget(5, startTime));
                StartCoroutine(spawnTarget(3, startTime + 1));
                StartCoroutine(spawnTarget(6, startTime + 1.5f));

                spawnRoutine = spawn(startTime + 6, 1.5f, 1, 3);
                StartCoroutine(spawnRoutine);
                break;

            case 5:
                startTime = 3;
                StopCoroutine(spawnRoutine);
                StartCoroutine(spawnTarget(0, startTime));
                StartCoroutine(spawnTarget(1, startTime));
                StartCoroutine(spawnTarget(2, startTime));

                StartCoroutine(spawnTarget(0, startTime + 2));
                StartCoroutine(spawnTarget(0, startTime + 2.25f));
                StartCoroutine(spawnTarget(1, startTime + 2));
                StartCoroutine(spawnTarget(2, startTime + 2));
                StartCoroutine(spawnTarget(2, startTime + 2.25f));

                StartCoroutine(spawnTarget(5, startTime));
                StartCoroutine(spawnTarget(5, startTime + .25f));

                StartCoroutine(spawnTarget(3, startTime + 1));
                StartCoroutine(spawnTarget(6, startTime + 1));

                // Setting Length makes the exclusive upper bound include the last spawn point.
                spawnRangeMax = spawnPoints.Length; // now do random spawns anywhere

                spawnRoutine = spawn(startTime + 5, 1, 1, 3);
                StartCoroutine(spawnRoutine);
                break;

            default:
                startTime = 3;

                StopCoroutine(spawnRoutine);

                // on the 0'th spawn, spawn target immediately, or as close to
                int waveSize = UnityEngine.Random.Range(5, 9 + (Mathf.RoundToInt(1 + (stageLevel) / freqMulti)));
                for (int i = 0; i < waveSize; ++i)
                {
                      // (i+1)/4 is integer division, so targets 0 to 2 spawn with no extra delay
                      // and targets 3 to 6 spawn 1 second later.
                      StartCoroutine(spawnTarget(UnityEngine.Random.Range(0, spawnPoints.Length), startTime + ((i+1)/4)));
                }

                // Integer division lowers the interval in whole steps: stage 8 gives 1, stage 16
                // gives 0 and stage 24 gives -1, both of which spawn raises to .25. Counts rise by
                // one every freqMulti stages.
                spawnRoutine = spawn(startTime + 5, 2 - (stageLevel / freqMulti), Mathf.RoundToInt(1 + (stageLevel) / freqMulti), Mathf.RoundToInt(4 + (stageLevel) / freqMulti));
                StartCoroutine(spawnRoutine);

                break;
        }

        // Check for Scripts Events
        for (int i = 0; i < myEvents.Length; ++i)
        {
            // Every event whose startStage matches fires, so several events may share a stage.
            if(stageLevel == myEvents[i].startStage)
            {
                StartCoroutine(setEvent(i));
            }
        }

    }

    /// <summary>
    /// Shows the event object first, then triggers the explosion half a second later so it can
    /// reset.
    /// </summary>
    private IEnumerator setEvent(int i)
    {
        myEvents[i].tomObj.SetActive(true);

        // wait for the timebomb to reset
        yield return new WaitForSeconds(.5f);

        // blow it up
        myEvents[i].boomObj.GetComponent<ExplosiveScript>().myExplosion();

    }

    private IEnumerator spawnTarget(int targetSpawnPoint, float delayTime)
    {
        yield return new WaitForSeconds(delayTime); // Starts off at 5 seconds, but on later waves , will be less if the waveStage is higher
        spawnInterface[targetSpawnPoint].spawnTarget();
    }

    /// <summary>
    /// Repeating random spawner. Each pass restarts itself with the interval as its delay and
    /// stores the new routine in spawnRoutine, so StopCoroutine always reaches the latest pass.
    /// Game over, pause or pauseSpawn ends the chain.
    /// </summary>
    private IEnumerator spawn(float delayTime, float frequency, int minRange, int maxRange)
    {
        if (GameControl.control.gameStatus == 2 || GameControl.control.gameStatus == 3 || pauseSpawn)
        {
            // Stop spawning
            StopCoroutine(spawnRoutine);
        }
        else
        {
            // Negative delays and intervals are raised to .25, and so is a zero interval.
            if (delayTime < 0)
            {
                delayTime = .25f;
            }
            if (frequency <= 0)
            { 
                frequency = .25f;
            }

            yield return new WaitForSeconds(delayTime); // Starts off at 5 seconds, but on later waves , will be less if the waveStage is higher

            // sets parameters of the Randomized spawn, like at what location and how many targets appear
            int maxRun;

            // The int maximum is exclusive, so maxRange + 1 lets the count reach maxRange; e.g. 1
            // and 3 give 1 to 3 targets.
            maxRun = UnityEngine.Random.Range(minRange, maxRange + 1);

            for(int i = 0; i < maxRun; ++i)
            {
                // (i+1)/3 is integer division, so the first two launches happen at once and the
                // next three one second later.
                Invoke("randomLaunch", (i + 1) / 3);
            }
            
            spawnRoutine = spawn(frequency, frequency, minRange, maxRange);
            StartCoroutine(spawnRoutine);
        }
    }

    // Loads the timer and the scoreboard
    IEnumerator loadHUD(float time)
    {
        yield return new WaitForSeconds(time);
        // Play is called twice in a row on the same Animator.
        mainCanvas.GetComponent<Animator>().Play("Show");
        mainCanvas.GetComponent<Animator>().Play("HealthShow");
    }
}
