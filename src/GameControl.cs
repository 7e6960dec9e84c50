/*
 * Keeps one game-wide controller that lasts across scene loads and holds the current run's score,
 * timing and shot counts, the saved per-level and event records, and the music sources. On Awake
 * it copies the save file and the event file into memory and builds per-level score tables from
 * ScreenManager's level list, so ScreenManager must already be set up. During play, objects report
 * hits by string key through increaseScore. Update watches gameStatus to end the run, and
 * updateSessionData folds the finished run into the matching session record. Music is switched and
 * faded by coroutines that step bgmSource's volume or pitch a little each frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;
using MyValues;
using UnityEngine.UI;

public class GameControl : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to Awake; other scripts reach every field and method here through
    /// it.
    /// </summary>
    public static GameControl control;

    public string playerName;
    public string idDevice;

    public float startTime;
    public float elapsedTime;

    public bool buttonLock;

    public int playerShots;
    /// <summary>
    /// Counts per shot type for the current run; updateSessionData reads indices 0 to 2, so this
    /// needs at least three entries.
    /// </summary>
    public int[] playerShotType;

    public int playerHits;
    /// <summary>
    /// Counts per hit type; index 0 feeds HitsKO, index 1 feeds HitsOther, and index 2 is added
    /// only into record_HitsKO.
    /// </summary>
    public int[] playerHitType;

    public float playerScore;
    public float KOScore;
    public float chaosScore;

    public float currentScore;
    public int availableTargets;

    /// <summary>
    /// Run state read by Update: 1 or 2 can end the run, 3 and 4 freeze elapsedTime, and resetScore
    /// sets 0.
    /// </summary>
    public int gameStatus;

    public int[] levelMaxScore;
    /// <summary>
    /// One row per entry in ScreenManager's levelList, with that level's three score tier values in
    /// columns 0 to 2.
    /// </summary>
    public int[,] levelScoreTierMax;

    public bool customParameterFlag;
    public int customParameter; //For custom level use

    public bool eventFlag;

    public bool bgmChange;

    public int currentLevel = -1; //Menu Screen
    public string currentLevelName = string.Empty;
    public int eventIndex = -1;

    AudioSource[] aSource;
    public AudioSource bgmSource, guiSource, bgmIntroSource;
    public AudioClip[] bgm;
    public AudioClip[] bgmIntro;

    public int currentTrack = 0;
    public int targetTrack = 0;
    public float targetVolume;

    public bool introDone;

    public List<SaveData> CurrentSessionData;
    public List<EventData> EventSessionData;
    public int CurrentEventVersion;

    public int eventLastId;
    public long eventLastAttempt;
    public int eventAttempts;
    public int eventHighscore;
    public int eventRank;
    public TimeSpan eventCooldownRemaning;

    public bool[] chefAprons; //true = unlocked, false = locked; for apron use
    public int customChefApronLogo; //For Logo Apron

    //Old Scoring Systems

    public int tomato_normal = 1000;
    /// <summary>
    /// Point values that increaseScore looks up under a key equal to the field's own name.
    /// </summary>
    public int pepper_normal = 800;
    public int pepper_angry = 1200;
    public int tomato_hiding = 1500;
    public int basic_object = 200;
    public int basic_object2 = 100;
    public int pan_hanging = 200;
    public int plate_stack = 100;
    public int pot_normal = 400;
    public int cabinet_door = 1000;
    public int targetsign = 1000;
    public int target01 = 2000;
    public int target02 = 500;
    public int target03 = 1000;
    public int target04 = 1500;
    public int target05 = 5000;
    public int furniture_01 = 500;
    public int furniture_02 = 1000;
    public int bonus01 = 5000;

    public int CurrentSaveVersion = 1;

    public int eventCooldownTime = 28800; //8 hours

    public int eventMaxAttempts = 2; //2 Attempts max

    public List<int> eventHighscores = new List<int>();
    public int[] eventTiers = new int[9];

    public AudioClip aclipScreenshot;

    void Awake()
    {
        // The first instance survives scene loads and a later one is destroyed; Destroy only takes
        // effect after the current frame, so the loading below still runs on the duplicate.
        if (control == null)
        {
            DontDestroyOnLoad(gameObject);
            control = this;
        }
        else if (control != this)
        {
            Debug.Log("GameControl Duplicate");
            Destroy(gameObject);
        }

        SaveFile sessionData = SaveFile.Load(false, true);

        // Master volume is applied only when a value was stored before; otherwise the listener
        // keeps its current volume.
        if(PlayerPrefs.HasKey("volumeMaster")){
            AudioListener.volume = PlayerPrefs.GetFloat("volumeMaster");
        }

        // Session records are always replaced by the file's, whatever the list held before.
        CurrentSessionData.Clear();
        for(int i = 0; i < sessionData.SaveDataList.Count; i++)
        {
            CurrentSessionData.Add(sessionData.SaveDataList[i]);
        }

        eventLastId = sessionData.eventLastId;
        playerName = sessionData.PlayerName;
        eventAttempts = sessionData.eventAttempts;
        eventLastAttempt = sessionData.eventLastAttempt;
        eventHighscore = sessionData.eventHighscore;
        // Sized from the file, so the apron count follows whatever the save holds.
        chefAprons = new bool[sessionData.chefAprons.Length];
        for(int i = 0; i < sessionData.chefAprons.Length; i++)
        {
            chefAprons[i] = sessionData.chefAprons[i];
        }
        customChefApronLogo = sessionData.customChefApronLogo;

        // Needs ScreenManager.control set and its levelList filled, so ScreenManager's Awake must
        // run before this one or this line throws.
        levelMaxScore = new int[ScreenManager.control.levelList.Count];
        levelScoreTierMax = new int[ScreenManager.control.levelList.Count, 3];
        for (int i = 0; i < ScreenManager.control.levelList.Count; i++)
        {
            levelMaxScore[i] = ScreenManager.control.levelList[i].levelMaxScore;
            levelScoreTierMax[i, 0] = ScreenManager.control.levelList[i].scoreTier1;
            levelScoreTierMax[i, 1] = ScreenManager.control.levelList[i].scoreTier2;
            levelScoreTierMax[i, 2] = ScreenManager.control.levelList[i].scoreTier3;
        }

        EventFile eventSessionFile = EventFile.Load();

        EventSessionData.Clear();
        for (int i = 0; i < eventSessionFile.EventDataList.Count; i++)
        {
            EventSessionData.Add(eventSessionFile.EventDataList[i]);
        }

        // Needs at least three AudioSource components on this object, in the order music,
        // interface sounds, intro music.
        aSource = GetComponents<AudioSource>();
        bgmSource = aSource[0];
        guiSource = aSource[1];
        bgmIntroSource = aSource[2];

        idDevice = SystemInfo.deviceUniqueIdentifier;

    }

    void Update ()
    {
        // elapsedTime stays at its last value once the run is finishing or finished.
        if (gameStatus != 3 && gameStatus != 4)
        {
            elapsedTime = Time.time - startTime;
        }

        // Setting 3 at once stops this branch from firing again each frame while the one-second
        // Invoke is pending. Example: status 1 with availableTargets dropping to 0 ends the run,
        // and status 2 ends it whatever the target count.
        if((gameStatus == 1 && availableTargets < 1) || gameStatus == 2)
        {
            gameStatus = 3;
            Invoke("startFinish", 1.0f);
        }
    }

    void startFinish ()
    {
        // Sets 3 again after the delay; the scene must contain an object named CanvasDirectory, or
        // Find returns null and the next call throws.
        gameStatus = 3;
        GameObject.Find("CanvasDirectory").GetComponent<CanvasDirectory>().switchToFinish();
    }

    public void resetScore()
    {
        startTime = Time.time;
        elapsedTime = 0.0f;
        gameStatus = 0;
        playerShots = 0;
        playerHits = 0;
        currentScore = 0;
        playerScore = 0;
        KOScore = 0;
        chaosScore = 0;
        availableTargets = 0;
        MyLauncher.shotType = MyLauncher.shotSelect.shotNone;

        // The arrays keep their length and only their counts are zeroed, so they must already be
        // allocated.
        for(int i = 0; i < playerShotType.Length; i++)
        {
            playerShotType[i] = 0;
        }
        for (int i = 0; i < playerHitType.Length; i++)
        {
            playerHitType[i] = 0;
        }
    }

    public int increaseScoreBonus(int scoreInput)
    {
        // Bonus points count toward the total and the chaos score, but never toward the KO score.
        playerScore += scoreInput;
        ScoreTextUpdate.scoreboard.incrementCurrentScore();
        chaosScore += scoreInput;
        return scoreInput;
    }

    /// <summary>
    /// Returns the points for a known key. An unknown key returns 0 and adds nothing.
    /// </summary>
    public int increaseScore(string scoreInput, bool addscore = true)
    {
        // Keys are compared exactly and case-sensitively; the type chosen decides which sub-score
        // also receives the points below.
        int tempScoreIncrease = 0;
        int tempType = 0;
        // Cleared first, so an unknown key leaves currentScore at 0 and the total unchanged.
        currentScore = 0;

        if (scoreInput == "tomato_normal")
        {
            currentScore = tomato_normal; tempScoreIncrease = tomato_normal; tempType = 0;
        }
        else if (scoreInput == "pepper_normal")
        {
            currentScore = pepper_normal; tempScoreIncrease = pepper_normal; tempType = 0;
        }
        else if (scoreInput == "pepper_angry")
        {
            // Example: "pepper_angry" gives 1200 with type 0, so with addscore true both
            // playerScore and KOScore rise by 1200, and 1200 is returned.
            currentScore = pepper_angry; tempScoreIncrease = pepper_angry; tempType = 0;
        }
        else if (scoreInput == "plate_stack")
        {
            currentScore = plate_stack; tempScoreIncrease = plate_stack; tempType = 1;
        }
        else if (scoreInput == "pan_hanging")
        {
            currentScore = pan_hanging; tempScoreIncrease = pan_hanging; tempType = 1;
        }
        else if (scoreInput == "tomato_hiding")
        {
            currentScore = tomato_hiding; tempScoreIncrease = tomato_hiding; tempType = 1;
        }
        else if (scoreInput == "basic_object")
        {
            currentScore = basic_object; tempScoreIncrease = basic_object; tempType = 1;
        }
        else if (scoreInput == "basic_object2")
        {
            currentScore = basic_object2; tempScoreIncrease = basic_object2; tempType = 1;
        }
        else if (scoreInput == "pot_normal")
        {
            currentScore = pot_normal; tempScoreIncrease = pot_normal; tempType = 1;
        }
        else if (scoreInput == "cabinet_door")
        {
            currentScore = cabinet_door; tempScoreIncrease = cabinet_door; tempType = 1;
        }
        else if (scoreInput == "targetsign")
        {
            currentScore = targetsign; tempScoreIncrease = targetsign; tempType = 0;
        }
        else if (scoreInput == "target01")
        {
            currentScore = target01; tempScoreIncrease = target01; tempType = 1;
        }
        else if (scoreInput == "target02")
        {
            currentScore = target02; tempScoreIncrease = target02; tempType = 1;
        }
        else if (scoreInput == "target03")
        {
            currentScore = target03; tempScoreIncrease = target03; tempType = 1;
        }
        else if (scoreInput == "target04")
        {
            currentScore = target04; tempScoreIncrease = target04; tempType = 1;
        }
        else if (scoreInput == "target05")
        {
            currentScore = target05; tempScoreIncrease = target05; tempType = 1;
        }
        else if (scoreInput == "furniture_01")
        {
            currentScore = furniture_01; tempScoreIncrease = furniture_01; tempType = 1;
        }
        else if (scoreInput == "furniture_02")
        {
            currentScore = furniture_02; tempScoreIncrease = furniture_02; tempType = 1;
        }
        else if (scoreInput == "bonus01")
        {
            currentScore = bonus01; tempScoreIncrease = bonus01; tempType = 1;
        }

        // With addscore false the points are only reported, yet currentScore still holds them
        // afterwards.
        if (addscore) {

            playerScore += currentScore;
            // The scoreboard is told after the total changes, even when the key was unknown and 0
            // was added.
            ScoreTextUpdate.scoreboard.incrementCurrentScore();
            switch (tempType)
            {
                //KOscore
                case 0: KOScore += currentScore; break;
                //Bonus
                case 1: chaosScore += currentScore; break;
            }
        }

        return tempScoreIncrease;
    }

    public void buttonClick ()
    {
        guiSource.Play();
    }

    /// <summary>
    /// The new clip starts at once from near silence and fades up to targetVolume, so there is no
    /// true crossfade.
    /// </summary>
    public void audioTrackChange (int trackIndex, float targetVolume, float fadeSpeed)
    {
        bgmIntroSource.Stop();
        // Starts just above zero so that audioVolumeUp's loop runs; at fadeSpeed 4 the volume
        // climbs 0.4 per second, about 2.5 seconds to reach 1.0.
        bgmSource.volume = 0.01f;
        bgmSource.clip = bgm[trackIndex];
        bgmSource.Play();
        StartCoroutine(audioVolumeUp(targetVolume, fadeSpeed));
    }

    public IEnumerator playIntro (int introTrack)
    {
        bgmIntroSource.clip = control.bgmIntro[introTrack];
        bgmIntroSource.Play();
        while (!introDone)
        {
             // Waits one full clip length per check, so the intro stops at a clip boundary after
             // introDone turns true; if introDone is already true, the intro stops at once.
             yield return new WaitForSeconds(bgmIntroSource.clip.length);
        }
        bgmIntroSource.Stop();

        // Only Level02 and Level05 change the clip; any other level replays whatever bgmSource
        // held before.
        if (currentLevelName == "Level02")
        {
            bgmSource.clip = bgm[3];
        }
        else if (currentLevelName == "Level05")
        {
            bgmSource.clip = bgm[4];
        }
        // The music restarts at 0.66 and fades to 0.8 at speed 0.04, a rise of 0.004 per second,
        // so reaching 0.8 takes about 35 seconds.
        bgmSource.volume = 0.66f;
        bgmSource.pitch = 1f;
        bgmSource.Play();
        StartCoroutine(audioVolumeUp(0.8f, 0.04f));
        yield return true;
    }

    public IEnumerator audioVolumeDown (float targetVolume, float speed)
    {
        while(bgmSource.volume > targetVolume)
        {
            // Yields before each step, so the first change lands one frame later; each step is 0.1
            // times deltaTime times speed.
            yield return null;
            bgmSource.volume -= 0.1f * (Time.deltaTime * speed);
        }
        // Snaps to the target because the last step usually passes it.
        bgmSource.volume = targetVolume;
        yield return true;
    }

    public IEnumerator audioVolumeUp(float targetVolume, float speed)
    {
        while (bgmSource.volume < targetVolume)
        {
            yield return null;
            bgmSource.volume += 0.1f * (Time.deltaTime * speed);
        }
        // Snaps to the target for the same reason as in audioVolumeDown.
        bgmSource.volume = targetVolume;
        yield return true;
    }

    public IEnumerator audioPitchUp (float targetPitch, float speed)
    {
        while (bgmSource.pitch < targetPitch)
        {
            yield return null;
            // Unlike the volume fades, the pitch is not set to targetPitch after the loop, so it
            // ends at or slightly above it.
            bgmSource.pitch += 0.1f * (Time.deltaTime * speed);
        }
        yield return true;
    }

    public int getSceneIndex(string sceneName)
    {
        // Returns 0 when no record matches, and the last match when several share the name.
        // toLevelByName passes this index to toIndexLevel, which indexes levelList, so both lists
        // must hold the levels in the same order.
        int index = 0;
        for (int k = 0; k < CurrentSessionData.Count; k++)
        {
            if (CurrentSessionData[k].levelSceneName == sceneName)
            {
                index = k;
            }
        }
        return index;
    }

    public string getSceneName(int sceneIndex)
    {
        // Has no bounds check, so an index outside levelList throws ArgumentOutOfRangeException.
        return ScreenManager.control.levelList[sceneIndex].levelSceneName;
    }

    /// <summary>
    /// Per-run values are overwritten, and attack and hit counts and time add up across runs.
    /// record_Rating rises only when Rating was set before this call.
    /// </summary>
    public void updateSessionData (int SessionDataIndex)
    {
        // SessionDataIndex must be a valid index into CurrentSessionData.
        CurrentSessionData[SessionDataIndex].KOScore = KOScore;
        if (KOScore > CurrentSessionData[SessionDataIndex].record_KOScore)
        {
            CurrentSessionData[SessionDataIndex].record_KOScore = KOScore;
        }
        CurrentSessionData[SessionDataIndex].ChaosScore = chaosScore;

        if (chaosScore > CurrentSessionData[SessionDataIndex].record_ChaosScore)
        {
            CurrentSessionData[SessionDataIndex].record_ChaosScore = chaosScore;
        }
        CurrentSessionData[SessionDataIndex].KOScore = KOScore;
        if (CurrentSessionData [SessionDataIndex].Rating > CurrentSessionData [SessionDataIndex].record_Rating) 
        {
            CurrentSessionData[SessionDataIndex].record_Rating = CurrentSessionData [SessionDataIndex].Rating;
        }
        CurrentSessionData[SessionDataIndex].Time = elapsedTime;
        // Example: runs of 30 and then 45 seconds leave Time at 45, and record_Time ends 75 higher
        // than before them.
        CurrentSessionData[SessionDataIndex].record_Time += elapsedTime;
        CurrentSessionData[SessionDataIndex].Attacks00 = playerShotType[0];
        CurrentSessionData[SessionDataIndex].record_Attacks00 += playerShotType[0];
        CurrentSessionData[SessionDataIndex].Attacks01 = playerShotType[1];
        CurrentSessionData[SessionDataIndex].record_Attacks01 += playerShotType[1];
        CurrentSessionData[SessionDataIndex].Attacks02 = playerShotType[2];
        CurrentSessionData[SessionDataIndex].record_Attacks02 += playerShotType[2];
        CurrentSessionData[SessionDataIndex].HitsKO = playerHitType[0];
        // record_HitsKO adds hit types 0 and 2, while HitsKO stores type 0 alone.
        CurrentSessionData[SessionDataIndex].record_HitsKO += playerHitType[0] + playerHitType[2];
        CurrentSessionData[SessionDataIndex].HitsOther = playerHitType[1];
        CurrentSessionData[SessionDataIndex].record_HitsOther += playerHitType[1];
    }

    public void takeScreenshot (string filename = "SaladHuntScreenshot.png")
    {
        // Only plays aclipScreenshot on the interface source.
        guiSource.PlayOneShot(aclipScreenshot);
    }

    public void resetEventData()
    {
        eventAttempts = 0;
        eventHighscore = 0;
        eventLastAttempt = 0;
        eventRank = 0;

        // A fresh load keeps the file's other saved fields; eventRank is cleared in memory only
        // and is not written.
        SaveFile save = SaveFile.Load(false, false);

        save.eventAttempts = eventAttempts;
        save.eventHighscore = eventHighscore;
        save.eventLastAttempt = eventLastAttempt;

        save.Save();
    }

    public void runBGM (bool run = true)
    {
        if (run) 
        {
            bgmSource.UnPause();
        } else 
        {
            bgmSource.Pause();
        }
    }

}
