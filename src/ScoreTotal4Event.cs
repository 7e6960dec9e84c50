/*
 * Runs the result screen for a finished event run. Enabling the object checks the run's score
 * against the stored event high score and rebuilds a five-line top-score list. A coroutine then
 * counts the score up, reveals hits, attacks, time, the online high score and a tier count, and
 * writes the high score to the save file. Game state is shared through the GameControl.control and
 * OnlineClass.control singletons, whose offline flag picks the visible finish set and whether a
 * local history entry is added. A retry button checks attempts and cooldown before reloading the
 * event level, and a rewarded-video path polls the ad status before restarting it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;

public class ScoreTotal4Event : MonoBehaviour
{
    public AudioSource aSource;
    public AudioClip aClipCountSingle;
    public AudioClip aClipCountLoop;

    public GameObject finishSet1;
    public GameObject finishSet2;

    public GameObject messageCanvas;
    public TMP_Text messageText;
    public GameObject messageSet1;
    public GameObject messageSet2;
    public GameObject messageSet3;

    public Text playerScore;

    public Text playerHighScore;
    public GameObject playerHighScoreLabel;
    public GameObject playerHighScoreText;

    public Text playerHits;
    public Text playerAttacks;
    public Text playerTime;
    public Text playerRank;

    public TMP_Text eventHighscores;
    public TMP_Text eventAvgscore;


    public float displayedScore;
    public float targetScore;
    private bool newHighscore = false;

    private int eventIndex = 0;


    public float countSpeed = 0.05F;

    /// <summary>
    /// Each tick adds target/countSteps, so about countSteps ticks run. A score of 250 with the
    /// default 100 adds 2.5 per tick and, at the default countSpeed of 0.05 s, takes roughly 5
    /// seconds.
    /// </summary>
    public float countSteps = 100f;

    public bool eventOpen = true;


    void Start()
    {
        // WaitForSeconds counts scaled time, so if the scene left timeScale at 0 the coroutine's
        // delays would never end.
        Time.timeScale = 1;

        aSource = GetComponent<AudioSource>();

        if (OnlineClass.control.useOfflineData)
        {
            playerHighScoreLabel.SetActive(false);
            playerHighScoreText.SetActive(false);
            finishSet1.SetActive(false);
            finishSet2.SetActive(true);
        }
        else
        {
            finishSet1.SetActive(true);
            finishSet2.SetActive(false);
        }
    }



    void OnEnable()   // oncecompleted event
    {
        targetScore = GameControl.control.playerScore;

        // Offline, the stored high score is raised to the rounded-up score first, and never
        // lowered. This means UpdateHighscore's "score > highscore" test cannot pass offline.
        if (OnlineClass.control.useOfflineData)
        {
            GameControl.control.eventHighscore = Mathf.Max(GameControl.control.eventHighscore, Mathf.CeilToInt(targetScore));
        }

        // The 1.5 s is only the pause before counting starts. UpdateHighscore inside the coroutine
        // runs at once, during this OnEnable call, because it comes before the first yield.
        StartCoroutine(StartScoreTotaling(1.5f));
    }

    IEnumerator StartScoreTotaling(float delayStart)
    {

        UpdateHighscore();

        yield return new WaitForSeconds(delayStart);



        float current = 0;
        float target = targetScore;
        Text textDisplay = playerScore;


        // With a score of 37 and 100 steps, current goes 0.37, 0.74, 1.11 and the display shows 1,
        // 1, 2. A score of 0 or less skips the loop entirely.
        while (current < target)
        {

            aSource.PlayOneShot(aClipCountLoop);

            current = current + target * (1f / countSteps);
            textDisplay.text = (Mathf.CeilToInt(current)).ToString();

            yield return new WaitForSeconds(countSpeed);
        }

        // Replaces the last rounded-up tick with the exact value, so a fractional score such as
        // 37.5 ends displayed as 37.5.
        textDisplay.text = target.ToString();

        yield return new WaitForSeconds(0.5f);
        ShowTargetKOs();


        yield return new WaitForSeconds(0.5f);
        ShowNumAttacks();

        yield return new WaitForSeconds(0.5f);
        ShowTime();

        if (!OnlineClass.control.useOfflineData)
        {
            yield return new WaitForSeconds(0.5f);
            ShowHighscore();
        }


        yield return new WaitForSeconds(0.5f);

        // One step per tier: with eventRank 3 the text goes Tier 1, Tier 2, Tier 3 and the pitch
        // rises 0.04 per step. A rank of 0 or less leaves playerRank untouched.
        for (int step = 1; step <= GameControl.control.eventRank ; step++)
        {

            aSource.pitch = aSource.pitch + 0.04f;
            aSource.PlayOneShot(aClipCountLoop);
            playerRank.text = "Tier " + step;

            yield return new WaitForSeconds(0.25f);
        }
        aSource.pitch = 1;

        // Reached only if the object stays active through the whole animation, since deactivating
        // its GameObject stops the coroutine and skips this save.
        SaveFile currentSaveData = SaveFile.Load(false, false);
        currentSaveData.eventHighscore = GameControl.control.eventHighscore;
        currentSaveData.Save();


        if (OnlineClass.control.useOfflineData)
        {
            // Offline, each finished run appends one history record. The score is rounded up as in
            // OnEnable, and the date packs local time into a 14-digit yyyyMMddHHmmss number so
            // later runs compare larger.
            HighscoreFile HSData = HighscoreFile.Load();
            HighscoreData currentHS = new HighscoreData();
            currentHS.score = Mathf.CeilToInt(GameControl.control.playerScore);
            currentHS.time = GameControl.control.elapsedTime;
            currentHS.ko = GameControl.control.playerHits;
            currentHS.attack = GameControl.control.playerShots;
            currentHS.date = long.Parse(System.DateTime.Now.ToString("yyyyMMddHHmmss"));
            HSData.HighscoreDataList.Add(currentHS);
            HSData.Save();
        }

    }


    /// <summary>
    /// Sets newHighscore when the score beats the stored value and stores the score rounded down:
    /// stored 100 and score 120.6 give 120.
    /// </summary>
    void UpdateHighscore()
    {
        newHighscore = false;
        if (GameControl.control.playerScore > GameControl.control.eventHighscore)
        {
            newHighscore = true;
            GameControl.control.eventHighscore = Mathf.FloorToInt(GameControl.control.playerScore);
        }

        if (newHighscore)
        {
            OnlineClass.control.WWWSendEventForm();
            GameControl.control.eventHighscores.Add(GameControl.control.eventHighscore);
            GameControl.control.eventHighscores.Sort();
            GameControl.control.eventHighscores.Reverse();
        }

        if (OnlineClass.control.useOfflineData)
        {
            OnlineClass.control.CalculateTiers();
        }

        // Builds exactly five lines: the first min(count, 5) list entries, then zeros. A list of
        // 90, 70, 50 gives 90, 70, 50, 0, 0; with five or more entries no zeros are added.
        string hString = string.Empty;
        int maxH = 5;
        int hsRange = maxH;

        if (GameControl.control.eventHighscores.Count < maxH)
        {
            hsRange = GameControl.control.eventHighscores.Count;
        }
        for (int i = 0; i < hsRange; i++)
        {
            hString = hString + GameControl.control.eventHighscores[i] + "\n";
        }

        for (int i = maxH; i > GameControl.control.eventHighscores.Count; i--)
        {
            hString = hString + 0 + "\n";
        }

        eventHighscores.text = hString;
        eventAvgscore.text = GameControl.control.eventTiers[4].ToString();

        OnlineClass.control.getTierRanking();


    }

    void ShowHighscore()
    {
        aSource.PlayOneShot(aClipCountSingle);
        playerHighScore.text = GameControl.control.eventHighscore.ToString();
    }

    void ShowTargetKOs()
    {
        aSource.PlayOneShot(aClipCountSingle);
        playerHits.text = GameControl.control.playerHits.ToString();
    }

    void ShowNumAttacks()
    {
        aSource.PlayOneShot(aClipCountSingle);
        playerAttacks.text = GameControl.control.playerShots.ToString();
    }

    void ShowTime()
    {
        aSource.PlayOneShot(aClipCountSingle);
        playerTime.text = string.Format("{0:00}:{1:00}", Mathf.Floor(GameControl.control.elapsedTime / 60), Mathf.Floor(GameControl.control.elapsedTime % 60F));

    }

    /// <summary>
    /// Returns true only when the attempt count is at most 0 and below eventMaxAttempts. An elapsed
    /// cooldown first resets the count to 0, and an active cooldown writes the remaining wait into
    /// messageText.
    /// </summary>
    bool validateEventAccess()
    {
        if (GameControl.control.eventLastAttempt > 0)
        {

            double dateNow = long.Parse(System.DateTime.Now.ToString("yyyyMMddHHmmss"));

            DateTime lastAttempt = DateTime.ParseExact(GameControl.control.eventLastAttempt.ToString(), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
            DateTime coolDownDate = lastAttempt.AddSeconds(GameControl.control.eventCooldownTime);

            double coolDownValue = long.Parse(coolDownDate.ToString("yyyyMMddHHmmss"));

            if (dateNow > coolDownValue)
            {
                Debug.Log(dateNow + ">" + coolDownValue);
                GameControl.control.eventAttempts = 0;
            }
            else
            {
                TimeSpan coolDonwRemainingAttempts = coolDownDate.Subtract(System.DateTime.Now);
                GameControl.control.eventCooldownRemaning = coolDonwRemainingAttempts;
                string myMessageText = string.Empty;
                // Uses the Hours component and adds one, so 2 h 10 min shows 3 hours. Below one
                // hour only the Minutes component shows, so 45 min 30 s shows 45 minutes.
                if (coolDonwRemainingAttempts.Hours > 0)
                {
                    myMessageText = "You can try the Daily Challenge again in " + (coolDonwRemainingAttempts.Hours + 1) + " hours. ";
                }
                else
                {
                    myMessageText = "You can try the Daily Challenge again in " + coolDonwRemainingAttempts.Minutes + " minutes. ";
                }

                messageText.text = myMessageText;

            }

        }


        if (GameControl.control.eventAttempts >= GameControl.control.eventMaxAttempts)
        {
            messageSet1.SetActive(true);
            messageSet2.SetActive(false);
            messageSet3.SetActive(false);
            return false;
        }
        else if (GameControl.control.eventAttempts > 0)
        {

            messageSet1.SetActive(false);
            messageSet2.SetActive(true);
            messageSet3.SetActive(false);

            messageText.text += "You can also watch a video to play now. ";
            return false;

        }
        return true;
    }

    public void buttonCloseMessage()     //close result Window
    {
        GameControl.control.buttonClick();
        messageCanvas.SetActive(false);
    }

    /// <summary>
    /// Shows the message canvas before validating so whichever message set validateEventAccess
    /// activates is visible. The level index comes from the first EventSessionData entry, which
    /// must exist.
    /// </summary>
    public void buttonRetry()
    {
        GameControl.control.buttonClick();
        messageCanvas.SetActive(true);
        eventIndex = GameControl.control.EventSessionData[0].eventLevel;

        eventOpen = validateEventAccess();
        if (eventOpen)
        {
            GameControl.control.eventIndex = eventIndex;
            GameControl.control.eventFlag = true;
            ScreenManager.control.toIndexLevel(eventIndex, true);
        }
        else
        {
            messageCanvas.SetActive(true);
        }

    }

    public void buttonScreenshot()
    {
        GameControl.control.takeScreenshot("SaladHuntScreenshot.png");
    }


    void CheckAndInsertNewHighScore()
    {
        GameControl.control.eventHighscores.Add(GameControl.control.eventHighscore);
        GameControl.control.eventHighscores.Sort();
        GameControl.control.eventHighscores.Reverse();
    }



    //uAD

    public void ShowRewardedVideo()
    {
        if (!GameControl.control.buttonLock)
        {
            GameControl.control.buttonLock = true;
            UnityAds.control.unityAdStatus = 0;

            UnityAds.control.ShowRewardedVideo();
            messageSet1.SetActive(false);
            messageSet2.SetActive(false);
            messageSet3.SetActive(false);

            StartCoroutine(checkUnityAdStatus());
        }
    }


    IEnumerator checkUnityAdStatus()
    {
        GameControl.control.buttonLock = false;
        // Polls every 0.25 s, and any status of 1 or more ends the wait. While the status stays
        // below 1 the coroutine keeps waiting for as long as the object is active.
        while (UnityAds.control.unityAdStatus < 1)
        {
            yield return new WaitForSeconds(0.25f);
        }

        UnityAds.control.unityAdStatus = 0;

        messageText.text = "Thanks! Press play below to start!";

        messageSet1.SetActive(false);
        messageSet2.SetActive(false);
        messageSet3.SetActive(true);

        SceneManagerButton.control.toRestartLevelEvent();

    }





}
