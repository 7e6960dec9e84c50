/*
 * Drives the menu's event button and its entry checks. checkEvents loads event data through
 * OnlineClass and shows the button after 1.2 s, either with offline data or when local time lies
 * within the first event's start and end. A press runs validateEventAccess, which applies the
 * cooldown and attempt limit, then either loads the event level or opens a message panel. From
 * that panel a rewarded video leads to panel set 3, and buttonpress2 enters without checks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System;
using System.Globalization;

public class LevelControlMenu : MonoBehaviour
{
    public static LevelControlMenu control; // static control reference

    public GameObject buttonEvent;

    public GameObject messageCanvas;
    public GameObject messageCanvasSet1;
    public GameObject messageCanvasSet2;
    public GameObject messageCanvasSet3;

    public TMP_Text textHighscore;
    public TMP_Text textRank;
    public TMP_Text textMessage;

    int eventIndex = 0;

    public bool eventOpen = true;

    void Start()
    {
        GameControl.control.eventFlag = false;
        buttonEvent.SetActive(false);
        StartCoroutine(checkEvents());
    }

    public void extCheckEvents()
    {
        StartCoroutine(checkEvents());
    }

    /// <summary>
    /// The offline branch reads EventSessionData[0] directly, so the highscore fetch must leave at
    /// least one entry.
    /// </summary>
    public IEnumerator checkEvents()
    {

        if (OnlineClass.control.useOfflineData)
        {
            yield return StartCoroutine(OnlineClass.control.WWWGetEventHighscores());

            eventIndex = GameControl.control.EventSessionData[0].eventLevel;
            StartCoroutine(activateEventButton());
        } else
        {
            yield return StartCoroutine(OnlineClass.control.WWWGetEventData());
            yield return StartCoroutine(OnlineClass.control.WWWGetEventHighscores());

            // Local time becomes a yyyyMMddHHmmss number so it can be compared with eventStart and
            // eventEnd as integers. The digits run from year down to second, so a later time is a
            // larger number. Both bounds are inclusive.
            long currentDateTime = long.Parse(System.DateTime.Now.ToString("yyyyMMddHHmmss"));
            Debug.Log(currentDateTime);
            if (GameControl.control.EventSessionData.Count > 0) {
                if (currentDateTime >= GameControl.control.EventSessionData[0].eventStart && currentDateTime <= GameControl.control.EventSessionData[0].eventEnd)
                {
                    eventIndex = GameControl.control.EventSessionData[0].eventLevel;
                    StartCoroutine(activateEventButton());
                } else
                {
                    buttonEvent.SetActive(false);
                }
            } else
            {
                buttonEvent.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Ignored while buttonLock is set. When access is refused, the lock is released so the message
    /// panel's video button can act.
    /// </summary>
    public void buttonpress()
    {
        if (!GameControl.control.buttonLock)
        {            
            eventIndex = GameControl.control.EventSessionData[0].eventLevel;
            Time.timeScale = 1.0f;
            GameControl.control.buttonLock = true;
            GameControl.control.buttonClick();

            eventOpen = validateEventAccess();
            if (eventOpen)
            {
                GameControl.control.eventIndex = eventIndex;
                GameControl.control.eventFlag = true;
                ScreenManager.control.toIndexLevel(eventIndex);
            } else
            {
                GameControl.control.buttonLock = false;
                messageCanvas.SetActive(true);
            }
        }
    }
    
    /// <summary>
    /// Like buttonpress but without validateEventAccess, so it always loads the event level when
    /// not locked.
    /// </summary>
    public void buttonpress2()
    {
        if (!GameControl.control.buttonLock)
        {
            eventIndex = GameControl.control.EventSessionData[0].eventLevel;
            Time.timeScale = 1.0f;
            GameControl.control.buttonLock = true;
            GameControl.control.buttonClick();
            GameControl.control.eventIndex = eventIndex;
            GameControl.control.eventFlag = true;

            ScreenManager.control.toIndexLevel(eventIndex);
        }
    }

    public void closeMessage()
    {
        GameControl.control.buttonClick();
        messageCanvas.SetActive(false);
    }

    /// <summary>
    /// Offline data skips all checks. Otherwise, once the cooldown since eventLastAttempt has
    /// passed, attempts reset to 0 and access is granted. While the cooldown runs, the remaining
    /// time is stored and written to textMessage.
    /// </summary>
    bool validateEventAccess()
    {
        textHighscore.text = GameControl.control.eventHighscore.ToString();
        textRank.text = OnlineClass.control.getTierRanking();

        if (OnlineClass.control.useOfflineData)
        {
            return true;
        }

        if (GameControl.control.eventLastAttempt > 0)
        {
            double tCurrentDateTime = double.Parse(System.DateTime.Now.ToString("yyyyMMddHHmmss"));

            DateTime tLastPlayed = DateTime.ParseExact(GameControl.control.eventLastAttempt.ToString(), "yyyyMMddHHmmss",CultureInfo.InvariantCulture);
            DateTime tCooldownDone = tLastPlayed.AddSeconds((double)GameControl.control.eventCooldownTime);

            double tCooldownDoneDateTime = double.Parse(tCooldownDone.ToString("yyyyMMddHHmmss"));

            if (tCurrentDateTime > tCooldownDoneDateTime)
            {
                Debug.Log(tCurrentDateTime + ">" + tCooldownDoneDateTime);
                GameControl.control.eventAttempts = 0;
            } else
            {
                TimeSpan tRemainingTime = tCooldownDone.Subtract(System.DateTime.Now);
                GameControl.control.eventCooldownRemaning = tRemainingTime;
                string tRemainingTimeMessage = string.Empty;
                // Hours are rounded up by adding 1, e.g. 2 h 10 min left shows 3 hours. Under an
                // hour, only the minutes part is shown, e.g. 45 min 30 s shows 45.
                if (tRemainingTime.Hours > 0)
                {
                    tRemainingTimeMessage = "You can try the Weekly Challenge again in " + (tRemainingTime.Hours+1) + " hours. ";
                } else
                {
                    tRemainingTimeMessage = "You can try the Weekly Challenge again in " + tRemainingTime.Minutes + " minutes. ";
                }
                textMessage.text = tRemainingTimeMessage;
            }
        }

        // The limit is checked first, so reaching eventMaxAttempts shows set 1. Between 1 and the
        // limit, set 2 is shown and the video hint is appended to the cooldown text.
        if (GameControl.control.eventAttempts >= GameControl.control.eventMaxAttempts)
        {
            messageCanvasSet1.SetActive(true);
            messageCanvasSet2.SetActive(false);
            return false;
        }
        
        if (GameControl.control.eventAttempts > 0)
        {
            messageCanvasSet1.SetActive(false);
            messageCanvasSet2.SetActive(true);
            textMessage.text += "You can also watch a video to play now. ";
            return false;
        }

        return true;
    }

    public IEnumerator activateEventButton()
    {
        yield return new WaitForSeconds(1.2f);
        buttonEvent.SetActive(true);
    }

    public void ShowRewardedVideo()
    {
        if (!GameControl.control.buttonLock) {
            GameControl.control.buttonLock = true;
            UnityAds.control.unityAdStatus = 0;
            UnityAds.control.ShowRewardedVideo();
            messageCanvasSet1.SetActive(false);
            messageCanvasSet2.SetActive(false);
            messageCanvasSet3.SetActive(false);
            StartCoroutine(checkUnityAdStatus());
        }
    }

    /// <summary>
    /// Releases the lock at once, then polls every 0.25 s. Any unityAdStatus of 1 or more, set
    /// elsewhere, leads to panel set 3.
    /// </summary>
    IEnumerator checkUnityAdStatus()
    {
        GameControl.control.buttonLock = false;
        while (UnityAds.control.unityAdStatus < 1)
        {
            yield return new WaitForSeconds(0.25f);
        }
        UnityAds.control.unityAdStatus = 0;
        textMessage.text = "Thanks! Press play below to start!";
        messageCanvasSet1.SetActive(false);
        messageCanvasSet2.SetActive(false);
        messageCanvasSet3.SetActive(true);
    }
    
}
