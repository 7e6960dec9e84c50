/*
 * Animates the post-run summary for an event and records its results. OnEnable starts a coroutine
 * that first updates the high score, the top-five list and the tier ranking through
 * UpdateHighscore, then ticks the score display upward and reveals each stat in turn before
 * saving. GameControl.control supplies the run figures and stored event data, while
 * OnlineClass.control supplies the offline flag, the event form upload and tier calculations. The
 * public handlers back the retry, close, screenshot and rewarded-video actions. Retry loads the
 * event level only when validateEventAccess returns true; otherwise the message canvas stays open.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Same event result screen as ScoreTotal4Event.
/// </summary>
public class ScoreTotal8Event : MonoBehaviour
{
    /// <summary>
    /// Start overwrites this with the AudioSource on the same GameObject. The coroutine's first
    /// sound plays only after its opening delay, by which time Start has run.
    /// </summary>
    public AudioSource aSource;
    public AudioClip aClipCountSingle;
    public AudioClip aClipCountLoop;

    /// <summary>
    /// Start activates finishSet1 when online and finishSet2 when offline, deactivating the other.
    /// </summary>
    public GameObject finishSet1;
    public GameObject finishSet2;

    public GameObject messageCanvas;
    public TMP_Text messageText;
    /// <summary>
    /// Shown alone when the attempt limit is reached. messageSet2 is shown when some attempts are
    /// already used, and messageSet3 once a rewarded video completes.
    /// </summary>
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

    public float countSteps = 100f;

    public bool eventOpen = true;


    void Start()
    {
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



    /// <summary>
    /// Runs on every enable, and offline it raises the high score to the rounded-up score before
    /// comparing.
    /// </summary>
    void OnEnable()   // oncecompleted event
    {
        targetScore = GameControl.control.playerScore;

        if (OnlineClass.control.useOfflineData)
        {
            GameControl.control.eventHighscore = Mathf.Max(GameControl.control.eventHighscore, Mathf.CeilToInt(targetScore));
        }

        // The coroutine's UpdateHighscore call runs immediately inside OnEnable; only the counting
        // waits 1.5 s. Every re-enable starts another run of the whole sequence.
        StartCoroutine(StartScoreTotaling(1.5f));
    }

    IEnumerator StartScoreTotaling(float delayStart)
    {

        UpdateHighscore();

        yield return new WaitForSeconds(delayStart);

        float current = 0;
        float target = targetScore;
        Text textDisplay = playerScore;


        // A score of 500 with countSteps 100 adds 5 per tick, showing 5, 10, 15 and so on for
        // about 100 ticks before the exact value replaces the last tick.
        while (current < target)
        {

            aSource.PlayOneShot(aClipCountLoop);

            current = current + target * (1f / countSteps);
            textDisplay.text = (Mathf.CeilToInt(current)).ToString();

            yield return new WaitForSeconds(countSpeed);
        }

        textDisplay.text = target.ToString();

        yield return new WaitForSeconds(0.5f);
        // Stats appear one at a time, 0.5 s apart, each with a single click.
        ShowTargetKOs();


        yield return new WaitForSeconds(0.5f);
        ShowNumAttacks();

        yield return new WaitForSeconds(0.5f);
        ShowTime();

        // Online only, matching Start, which hides the high-score widgets offline.
        if (!OnlineClass.control.useOfflineData)
        {
            yield return new WaitForSeconds(0.5f);
            ShowHighscore();
        }


        yield return new WaitForSeconds(0.5f);

        // Rank 2 shows Tier 1 then Tier 2 at pitches 0.04 and 0.08 above the starting value.
        for (int step = 1; step <= GameControl.control.eventRank ; step++)
        {

            aSource.pitch = aSource.pitch + 0.04f;
            aSource.PlayOneShot(aClipCountLoop);
            playerRank.text = "Tier " + step;

            yield return new WaitForSeconds(0.25f);
        }

        // Restores normal pitch so later clips from this source are not left raised.
        aSource.pitch = 1;

        SaveFile currentSaveData = SaveFile.Load(false, false);
        currentSaveData.eventHighscore = GameControl.control.eventHighscore;
        currentSaveData.Save();


        if (OnlineClass.control.useOfflineData)
        {
            // Only offline runs add to the local history file. Each record holds the rounded-up
            // score, elapsed time, hits, shots and a yyyyMMddHHmmss timestamp.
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


    void UpdateHighscore()
    {
        newHighscore = false;
        // A score of 87.9 against a stored 80 counts as new and stores 87. A score of 75.2 against
        // 80 leaves newHighscore false and the list unchanged.
        if (GameControl.control.playerScore > GameControl.control.eventHighscore)
        {
            newHighscore = true;
            GameControl.control.eventHighscore = Mathf.FloorToInt(GameControl.control.playerScore);
        }

        // The list only gains an entry on a new high score. Sort then Reverse gives descending order.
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

        // Pads with zeros up to five lines, so a single entry of 40 shows 40 followed by four
        // zeros.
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
        // Requires eventTiers to hold at least five entries.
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
        // Minutes and seconds, each floored and zero-padded to two digits: 125.7 s gives 02:05.
        playerTime.text = string.Format("{0:00}:{1:00}", Mathf.Floor(GameControl.control.elapsedTime / 60), Mathf.Floor(GameControl.control.elapsedTime % 60F));

    }

    bool validateEventAccess()
    {
        if (GameControl.control.eventLastAttempt > 0)
        {

            // Every field is fixed-width, so comparing two such 14-digit numbers orders them the
            // same way as the times they encode.
            double dateNow = long.Parse(System.DateTime.Now.ToString("yyyyMMddHHmmss"));

            // eventLastAttempt must print as a valid yyyyMMddHHmmss value, or ParseExact throws a
            // FormatException.
            DateTime lastAttempt = DateTime.ParseExact(GameControl.control.eventLastAttempt.ToString(), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
            DateTime coolDownDate = lastAttempt.AddSeconds(GameControl.control.eventCooldownTime);

            double coolDownValue = long.Parse(coolDownDate.ToString("yyyyMMddHHmmss"));

            // Must be strictly later than the cooldown end; within the same second the cooldown
            // still applies.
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

            // Appended, so it follows any cooldown sentence written above.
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


    /// <summary>
    /// Inserts the stored high score into the list and keeps it descending. These are the same
    /// steps UpdateHighscore takes on a new high score, but without sending the event form.
    /// </summary>
    void CheckAndInsertNewHighScore()
    {
        GameControl.control.eventHighscores.Add(GameControl.control.eventHighscore);
        GameControl.control.eventHighscores.Sort();
        GameControl.control.eventHighscores.Reverse();
    }



    //uAD

    public void ShowRewardedVideo()
    {
        // buttonLock stops a second press from starting another ad. The status is zeroed so the
        // wait loop cannot react to an earlier completion.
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
        // The lock is released as soon as the coroutine starts, not when the ad finishes.
        GameControl.control.buttonLock = false;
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
