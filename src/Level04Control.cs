/*
 * Runs a wave-based target level. Start records the level in the session and save data, applies
 * either a special-event setup or a one-shot custom loadout, and then starts the intro.
 * introSequence shows the HUD, sets the weapon loadout, caches the spawnPoint components and
 * launches wave 0. Update turns elapsed time into a stage number and, on each stage change, raises
 * the music pitch and calls startNewWave. startNewWave schedules fixed spawnTarget coroutines and
 * replaces the self-rescheduling spawn chain held in spawnRoutine. Spawning ends when the goal
 * count reaches the life limit, or when the global game status becomes 2 or 3.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Level04Control : MonoBehaviour
{
    /// <summary>
    /// Shared handle to this instance, assigned in Start.
    /// </summary>
    public static Level04Control control;
    /// <summary>
    /// Weapon slot of the timed power-up. wSwitch sets it to 2 for loadouts 1 and 2, and endPowerUp
    /// keeps waiting until it is positive.
    /// </summary>
    int powerUpSelected = -1;

    /// <summary>
    /// Number of targets allowed to reach the goal. Update ends spawning once targetReachedTheGoal
    /// reaches it, and Start shows it in textTargetMissed_TMP.
    /// </summary>
    public int targetReachedUntilOver = 5;
    /// <summary>
    /// While this is set, stage changes are held back and the spawn chain stops at its next link.
    /// </summary>
    public bool pauseSpawn = false;

    #region time_based_settings
    public float startTime=0; // start time is reset when leaving the second lvl to the highest point of the range
    public float elapsedTime=0;
    /// <summary>
    /// Seconds per stage. Update computes the stage as elapsed time divided by this, rounded down.
    /// </summary>
    public float timeStage = 30;

    public float stageLevelMultiplier = 0.22f;
    /// <summary>
    /// Pitch added to the music per stage, on top of a base pitch of 1.
    /// </summary>
    public float stageLevelMultiplierMusic = 0.02f;

    #endregion

    public GameObject mainCanvas;
    public Canvas introCanvas;
    public GameObject[] spawnPoints;
    /// <summary>
    /// Holds the components of spawnPoints in the same order, so a spawn index refers to the same
    /// point in both arrays. introSequence fills it.
    /// </summary>
    spawnPoint[] spawnInterface;
    
    public TMP_Text textTargetMissed_TMP;
    /// <summary>
    /// Latest link of the repeating spawn chain. Each link replaces it, so stopping it stops the
    /// chain.
    /// </summary>
    IEnumerator spawnRoutine;

    #region main_Stats
    public int levelGamestate=0; // pre_level=0, init=1, game_playing=2, game_end=3; go_introState = 5;
    public int targetReachedTheGoal=0;

    public int currentStageLevel=0;
    public int newStageLevel=0;    
    public int totalTargets=1;
    public int totalTargetsRemaining=0;
    public int minActiveTargets=2;
    public int maxActiveTargets=5;

    public int totalTargetsCounter=1;
    public int orderIndex=0;
    public int currentTargetsRemaining=0;
    public int targetHit=0;

    /// <summary>
    /// Bounds for randomLaunch, where the upper bound is exclusive. With spawnRangeMax at Length -
    /// 1, the last spawn point is left out until stage 5 raises it to Length.
    /// </summary>
    int spawnRangeMin=0, spawnRangeMax=0;

    public UnityEngine.UI.Image [] healthPomoh;
    #endregion

    #region loudOut_settings
    // 0:normal, 1:fireBall 2:smokeBomb
    public int loadOut;

    #endregion

    #region eventFlag_settings

    public float pomohSpeedOffset;

    /// <summary>
    /// Set either in the inspector or in Start when the global eventIndex matches this level.
    /// Either way, the level then runs in special-event mode.
    /// </summary>
    public bool eventFlag;
    public UnityEngine.UI.Text introText;

    #endregion // eventFlag

    #region end_boosters_fx
    public AudioClip endPowerUpFX;
#endregion

    #region special_event_pause_menu

    public GameObject pauseRestartButton;
    public GameObject pauseRestartButtonEvent;
    public GameObject pauseHomeButton;
    public GameObject pauseNextButton;
    public GameObject pausePrevioustButton;
    public TMP_Text pauseDisplay;
    #endregion

    #region Init, Checkers and functions
    void Start()
    {
        control = this;

        string currentSceneName;
        // Same lookup from scene name as when no index is set. When the index is already set, the
        // level name is refreshed from the level list instead.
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
        else {
             currentSceneName = ScreenManager.control.levelList[GameControl.control.currentLevel].levelSceneName;
            GameControl.control.currentLevelName = currentSceneName;

        }
        
        
        int currentSceneIndex = GameControl.control.currentLevel;
        int savedSceneIndex = 0;

        // Entering event mode consumes the global eventIndex by setting it to -1.
        if (GameControl.control.eventIndex == currentSceneIndex || eventFlag)
        {
            GameControl.control.eventIndex = -1;
            eventFlag = true;
        }


        bool exists = false;
        for (int i = 0; i < GameControl.control.CurrentSessionData.Count; i++)
        {
            if (GameControl.control.CurrentSessionData[i].levelSceneName == currentSceneName)
            {
                // Event runs do not unlock the level, whether the entry already exists or is newly
                // added.
                if (!eventFlag)
                    GameControl.control.CurrentSessionData[i].Unlocked = true;

                exists = true;


            }
        }

        if (exists == false)
        {
            SaveData data = new SaveData();
            data.Level = GameControl.control.currentLevel;
            data.levelSceneName = currentSceneName;

            if (!eventFlag)
                data.Unlocked = true;

            GameControl.control.CurrentSessionData.Add(data);
        }
        // currentSceneIndex switches from the level index to the session list position, which the
        // copies below need.
        currentSceneIndex = GameControl.control.getSceneIndex(currentSceneName);

        SaveFile save = SaveFile.Load(false,false);
        // eventIndex was reset to -1 above, so this save runs; currentSceneIndex is now this level's session entry.
        if (GameControl.control.eventIndex!=currentSceneIndex ) { 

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

            // Attempts count only for normal runs.
            if (!eventFlag)
                GameControl.control.CurrentSessionData[currentSceneIndex].levelAttempts += 1; // loading attempts

            save.Save();

        }



        // Update measures stage timing from this point.
        startTime = Time.time;

        // Track 3 starts at normal pitch, and Update raises the pitch as stages advance.
        GameControl.control.currentTrack = 3;
        GameControl.control.bgmSource.clip = GameControl.control.bgm[GameControl.control.currentTrack];
        GameControl.control.bgmSource.Play();
        StartCoroutine(GameControl.control.audioVolumeUp(0.75f, 4f));
        GameControl.control.bgmSource.pitch = 1f;

        if (eventFlag)
        {
            Debug.Log("ENTERING SPECIAL EVENT MODE");
            // Event mode takes the message, difficulty values, loadout, life count and speed
            // offset from the first event entry. It also leaves only the home button in the pause
            // menu.
            introText.text = GameControl.control.EventSessionData[0].message;

            stageLevelMultiplier = GameControl.control.EventSessionData[0].stageLevelMultiplier;
            stageLevelMultiplierMusic = GameControl.control.EventSessionData[0].stageLevelMultiplierMusic;
            timeStage = GameControl.control.EventSessionData[0].timeStage;
            loadOut = GameControl.control.EventSessionData[0].loadOut;
            targetReachedUntilOver = GameControl.control.EventSessionData[0].life;
            pomohSpeedOffset = GameControl.control.EventSessionData[0].agentSpeedOffset1;

            pauseRestartButton.SetActive(false);
            pauseRestartButtonEvent.SetActive(false);
            pauseHomeButton.SetActive(true);
            pauseNextButton.SetActive(false);
            pausePrevioustButton.SetActive(false);
            pauseDisplay.text = GameControl.control.EventSessionData[0].eventName;

            // Star thresholds for stars 1, 2 and 3 come from eventTiers slots 5, 3 and 1.
            GameControl.control.EventSessionData[0].star1 = GameControl.control.eventTiers[5];
            GameControl.control.EventSessionData[0].star2 = GameControl.control.eventTiers[3];
            GameControl.control.EventSessionData[0].star3 = GameControl.control.eventTiers[1];

            // SAVE   
            // LOAD DATA THEN SAVE THE ATTEMPTS
            GameControl.control.eventLastAttempt = long.Parse(System.DateTime.Now.ToString("yyyyMMddHHmmss"));
            // The attempt time, stored as a 14-digit number formed from the local time, and the
            // attempt count are copied into the save file, which is saved a second time.
            GameControl.control.eventAttempts += 1;

            save.eventLastAttempt = GameControl.control.eventLastAttempt;
            save.eventAttempts = GameControl.control.eventAttempts;
            save.eventLastId = GameControl.control.eventLastId;
            
            save.Save();

        }                //eventFlag
        else if (GameControl.control.customParameterFlag) {
            // The custom loadout applies once. The flag is cleared so the next load uses the
            // default, and endPowerUp later reverts to loadout 0.
            GameControl.control.customParameterFlag = false;

            // RESTORE DEFAULT 
            loadOut = GameControl.control.customParameter;

            StartCoroutine(endPowerUp());
        } //customParameterFlag

        targetReachedTheGoal = 0;
        textTargetMissed_TMP.text = targetReachedUntilOver + "";

        spawnRangeMin = 0;
        // Random launches start on every spawn point except the last.
        spawnRangeMax = spawnPoints.Length -1  ;

        // The intro runs after 1.6 seconds, and it applies wave 0 and the loadout.
        StartCoroutine(introSequence(1.6f));
       
        
    }//()

    void Update()
    {
        // Status 5 is set in introSequence. Once the goal count reaches the limit in that status,
        // the spawn chain is stopped and status becomes 2, which also halts stage tracking below.
        if (targetReachedTheGoal >= targetReachedUntilOver && GameControl.control.gameStatus == 5)
        {
            StopCoroutine(spawnRoutine);
            GameControl.control.gameStatus = 2;
        }
        else 
        {
            // Pressed start at the beginning
            if (GameControl.control.gameStatus != 2 && GameControl.control.gameStatus != 3)
            {
                elapsedTime = Time.time - startTime;

                // Example: a timeStage of 30 with 75 seconds elapsed gives stage 2.
                newStageLevel = Mathf.FloorToInt(elapsedTime / timeStage);

                if (newStageLevel != currentStageLevel)
                {
                    // When paused, currentStageLevel is not updated, so the stage change is
                    // retried every frame until pauseSpawn clears.
                    if (!pauseSpawn)
                    {
                        currentStageLevel = newStageLevel;

                        #region adjustMusic
                        // pitch increases until 1.5
                        float bgmSpeed = 1 + (1 * currentStageLevel * stageLevelMultiplierMusic);
                        // With a multiplier of 0.02, stage 3 gives a pitch of 1.06, and the 1.5
                        // cap is reached at stage 25.
                        if (bgmSpeed > 1.5) 
                            bgmSpeed = 1.5f;

                        GameControl.control.bgmSource.pitch = bgmSpeed;
                        #endregion

                        startNewWave(currentStageLevel);
                    }
                }
            }//if--
        }
    }//()


    /// <summary>
    /// Builds the weapon id list for a loadout. Loadout 0 and unknown values give ids 1 and 2 with
    /// the first selected. Loadouts 1 and 2 add a third id (6 or 5), select it and mark slot 2 as
    /// the timed power-up. WeaponSwitch is then rebuilt and animated.
    /// </summary>
    void wSwitch(int loadOut) {

        switch (loadOut)
        {
            case 0:  // DEFAULT
                WeaponSwitch.Instance.weapon = new int[2];
                WeaponSwitch.Instance.weapon[0] = 1;
                WeaponSwitch.Instance.weapon[1] = 2;
                WeaponSwitch.Instance.weaponIndex = 0;
                break;
            case 1: // FIREBALL
                WeaponSwitch.Instance.weapon = new int[3];
                WeaponSwitch.Instance.weapon[0] = 1;
                WeaponSwitch.Instance.weapon[1] = 2;
                WeaponSwitch.Instance.weapon[2] = 6;

                WeaponSwitch.Instance.weaponIndex = 2;
                // MAX IS 6
                powerUpSelected = 2;
                break;
            case 2: // SMOKE SCREEN
                WeaponSwitch.Instance.weapon = new int[3];
                WeaponSwitch.Instance.weapon[0] = 1;
                WeaponSwitch.Instance.weapon[1] = 2;
                WeaponSwitch.Instance.weapon[2] = 5;

                WeaponSwitch.Instance.weaponIndex = 2;
                // MAX IS 6
                powerUpSelected = 2;
                break;
            default:// DEFAULT
                WeaponSwitch.Instance.weapon = new int[2];
                WeaponSwitch.Instance.weapon[0] = 1;
                WeaponSwitch.Instance.weapon[1] = 2;
                WeaponSwitch.Instance.weaponIndex = 0;
                break;
        }

        WeaponSwitch.Instance.reinitializeWeaponLoadout();
        WeaponSwitch.Instance.Animate();
    }

    /// <summary>
    /// Polls every 0.5 seconds by starting a fresh copy of itself, until the scoreboard's animStage
    /// is positive and a power-up slot is set. It then gives that slot a 6 second weaponTime, waits
    /// those 6 seconds, plays endPowerUpFX and reverts to loadout 0.
    /// </summary>
    IEnumerator endPowerUp() {
        float countDown=6;
        yield return new WaitForSeconds(0.5f);
        int animStage = ScoreTextUpdate.scoreboard.animStage;
        if (animStage > 0 && powerUpSelected>0 ) {
            
                WeaponSwitch.Instance.weaponLoadout[powerUpSelected].weaponTime = countDown;
                
                WeaponSwitch.Instance.checkStatus(powerUpSelected);

                yield return new WaitForSeconds(countDown);

            SoundControl.control.playSoundFX(endPowerUpFX, 1);
            wSwitch(0); // FORCE DEFAULT
        }
        else StartCoroutine(endPowerUp());
    }

    IEnumerator introSequence(float startDelay) {

        #region display_what_weapon
        yield return new WaitForSeconds(startDelay);

        // The portrait reaction comes 4 seconds later, and the HUD appears at once.
        StartCoroutine(delayAhh(4));
        StartCoroutine(loadHUD(0f));

        introCanvas.enabled = false;
        GameControl.control.availableTargets = 1;
        // Status 5 is the state that Update checks to end the level.
        GameControl.control.gameStatus = 5; // 5 for showCaseLoadOut
        wSwitch(loadOut);
        #endregion

        // spawnInterface must be filled before startNewWave, because its spawnTarget coroutines
        // index this array.
        spawnInterface = new spawnPoint[spawnPoints.Length];

        for (int i = 0; i < spawnPoints.Length; i++) {
            spawnInterface[i] = spawnPoints[i].GetComponent(typeof(spawnPoint)) as spawnPoint;
        }//

        startNewWave(0);
    }

    IEnumerator delayAhh(float startDelay) {

        yield return new WaitForSeconds(startDelay);

        ChefPortrait.Instance.Ahh();
        ChefPortrait2.Instance.Ahh();

        


    }

    #region waveSystems

    /// <summary>
    /// spawn calls this by name through Invoke. The integer Random.Range excludes spawnRangeMax.
    /// </summary>
    void randomLaunch() {
        int pos;
        pos = Random.Range(spawnRangeMin, spawnRangeMax);
        spawnInterface[pos].spawnTarget();
        
    }

    /// <summary>
    /// Each stage schedules spawnTarget coroutines on fixed spawn point indexes after set delays,
    /// then starts a new spawn chain whose first burst comes after a longer delay. Stages 1 and up
    /// stop the previous chain first. From stage 4 the fixed indexes reach 6, so spawnPoints needs
    /// at least seven entries.
    /// </summary>
    void startNewWave(int stageLevel) {

        float frequency;
        switch (stageLevel) {
            case 0:
                frequency = 0;
                // Stage 0 spawns point 1 at once and points 0 and 2 after 2 seconds. The chain
                // starts after 10 seconds, with one launch every 2 seconds.
                StartCoroutine(spawnTarget(0, frequency + 2.0f));
                StartCoroutine(spawnTarget(1, frequency));
                StartCoroutine(spawnTarget(2, frequency + 2));
                // setup OR/SIMULTANEOS SPAWN
                spawnRoutine = spawn(frequency + 10, 2f, 1, 1);
                StartCoroutine(spawnRoutine);
                break;
            case 1:
                frequency = 3;
                // spawn OR [%,*], [$,#], [*%]
                StopCoroutine(spawnRoutine);
                StartCoroutine(spawnTarget(0, frequency));
                StartCoroutine(spawnTarget(2, frequency));

                StartCoroutine(spawnTarget(0, frequency + 2));
                StartCoroutine(spawnTarget(2, frequency + 2));
                //setup AND SIMULTANEOS

                spawnRoutine = spawn(frequency + 9, 1f, 1, 1);
                StartCoroutine(spawnRoutine);
                break;
            case 2:
                frequency = 3;
                //spawn OR [%], [$], [* AND #], [*%]
                StopCoroutine(spawnRoutine);
                StartCoroutine(spawnTarget(1, frequency));


                StartCoroutine(spawnTarget(0, frequency + 1));
                StartCoroutine(spawnTarget(2, frequency + 1));

                StartCoroutine(spawnTarget(0, frequency + 2));
                StartCoroutine(spawnTarget(2, frequency + 2));

                // From stage 2 each burst launches 1 or 2 targets; from stage 3, 1 to 3.
                spawnRoutine = spawn(frequency + 8, 1f, 1, 2);
                StartCoroutine(spawnRoutine);
                break;
            case 3:
                frequency = 3;
                // spawn AND (+) [%],[$],[*%], [ *$% ] OR [$#]
                StopCoroutine(spawnRoutine);
                StartCoroutine(spawnTarget(0, frequency));
                StartCoroutine(spawnTarget(1, frequency));
                StartCoroutine(spawnTarget(2, frequency));

                StartCoroutine(spawnTarget(0, frequency + 2));
                StartCoroutine(spawnTarget(1, frequency + 2));
                StartCoroutine(spawnTarget(2, frequency + 2));


                StartCoroutine(spawnTarget(3, frequency + 1));

                spawnRoutine = spawn(frequency + 7, 1f, 1, 3);
                StartCoroutine(spawnRoutine);

                break;

            case 4:
                frequency = 3;
                // spawn AND (+) [%],[$],[*%], [ *$% ] OR [$%]
                StopCoroutine(spawnRoutine);
                StartCoroutine(spawnTarget(0, frequency));
                StartCoroutine(spawnTarget(1, frequency));
                StartCoroutine(spawnTarget(2, frequency));

                StartCoroutine(spawnTarget(0, frequency + 2));
                StartCoroutine(spawnTarget(1, frequency + 2));
                StartCoroutine(spawnTarget(2, frequency + 2));

                StartCoroutine(spawnTarget(5, frequency));

                StartCoroutine(spawnTarget(3, frequency + 1));
                StartCoroutine(spawnTarget(6, frequency + 1.5f));

                spawnRoutine = spawn(frequency + 6, 1f, 1, 3);
                StartCoroutine(spawnRoutine);
                break;

            case 5:
                frequency = 3;
                // spawn AND (+) [%],[$],[*%], [ *$% ] OR [$%]
                StopCoroutine(spawnRoutine);
                StartCoroutine(spawnTarget(0, frequency));
                StartCoroutine(spawnTarget(1, frequency));
                StartCoroutine(spawnTarget(2, frequency));

                StartCoroutine(spawnTarget(0, frequency + 2.0f));
                StartCoroutine(spawnTarget(0, frequency + 2.25f));

                StartCoroutine(spawnTarget(1, frequency + 2.0f));

                StartCoroutine(spawnTarget(2, frequency + 2));
                StartCoroutine(spawnTarget(2, frequency + 2.25f));

                StartCoroutine(spawnTarget(5, frequency));
                StartCoroutine(spawnTarget(5, frequency + 0.25f));

                StartCoroutine(spawnTarget(3, frequency + 1));
                StartCoroutine(spawnTarget(6, frequency + 1));

                // From stage 5, random launches may use every spawn point.
                spawnRangeMax = spawnPoints.Length;

                spawnRoutine = spawn(frequency + 5f, 1f, 1, 3);
                StartCoroutine(spawnRoutine);
                break;

            default:
                {
                    frequency = 3;

                    StopCoroutine(spawnRoutine);

                    // At stage 6 the wave size is 6 to 10, since the upper bound of 11 is
                    // exclusive.
                    int stageStep = 8;
                    // The wave size is drawn once. It uses integer division: stage 16 gives
                    // 16/8 = 2, raising the bound by 2.
                    int waveSize = Random.Range(6, 10 + Mathf.RoundToInt(1 + stageLevel / stageStep));
                    for (int i = 0; i < waveSize; i++)
                    {
                        // The delay uses integer division: the first three targets spawn after 3
                        // seconds, the next four after 4, and the next four after 5.
                        StartCoroutine(spawnTarget(Random.Range(0, spawnPoints.Length), frequency + (i + 1) / 4));
                    }


                    // Integer division steps these every 8 stages: stage 8 gives interval 1 and 2
                    // to 5 targets per burst, while stage 16 gives interval 0, which spawn raises
                    // to 0.25.
                    spawnRoutine = spawn(frequency + 5, 2 - (stageLevel / stageStep), Mathf.RoundToInt(1 + stageLevel / stageStep), Mathf.RoundToInt(4 + (stageLevel / stageStep)));
                    StartCoroutine(spawnRoutine);

                    break;
                }
                
        }// switch

    }

    /// <summary>
    /// Waits delayTime, then asks the cached spawnPoint at that index to spawn one target.
    /// </summary>
    IEnumerator spawnTarget(int targetSpawnPoint, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        spawnInterface[targetSpawnPoint].spawnTarget();
    }

    

    /// <summary>
    /// One link of the repeating spawn chain. It checks the stop conditions, waits delayTime,
    /// launches a random number of targets, and then starts the next link using the interval as its
    /// delay. The check runs before the wait, so a stop during the wait still lets one burst fire.
    /// </summary>
    IEnumerator spawn(float delayTime, float frequency, int minRange, int maxRange)
    {

        if (GameControl.control.gameStatus == 2 || GameControl.control.gameStatus == 3 || pauseSpawn)
        {
            StopCoroutine(spawnRoutine);
        }
        else
        {

            // Negative values are replaced with 0.25 seconds, and so is a zero interval.
            if (delayTime < 0)
                delayTime = 0.25f;
            if (frequency <= 0)
                frequency = 0.25f;

            yield return new WaitForSeconds(delayTime);

            // The integer overload excludes its upper bound, so adding 1 makes maxRange reachable:
            // 1 and 3 give 1 to 3 launches.
            int launchCount = Random.Range(minRange, maxRange + 1);


            for (int i = 0; i < launchCount; i++)
            {
                // Integer division gives delays of 0, 0, 1, 1 and 1 seconds for launches one to
                // five.
                Invoke("randomLaunch", (i + 1) / 3);
            }


            // Storing the new link in spawnRoutine lets Update and startNewWave stop the chain
            // through it.
            spawnRoutine = spawn(frequency, frequency, minRange, maxRange);
            StartCoroutine(spawnRoutine);

        }
    }
    #endregion

    /// <summary>
    /// After the given delay, plays the Show and HealthShow states on the main canvas animator.
    /// </summary>
    IEnumerator loadHUD(float time) {

        yield return new WaitForSeconds(time);
        
        mainCanvas.GetComponent<Animator>().Play("Show");
        mainCanvas.GetComponent<Animator>().Play("HealthShow");
    }
    #endregion
}//class
