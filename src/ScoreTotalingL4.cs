/*
 * Drives the end-of-level tally for a level that can finish normally or as an event run, chosen by
 * Level04Control's eventFlag. A normal finish shows its canvas, rates the run, unlocks and saves
 * this level and the next, and reports the session online. It then steps through one score
 * increment per player hit with a running hit counter, followed by the bonus line and the count-up
 * to playerScore. An event finish only plays the start sound and swaps to the event canvas.
 * updateScoreTitle and starState also read eventFlag; when it is set, they use
 * EventSessionData[0]'s star thresholds and keep the rating in tempRating instead of session data.
 * A rewarded-video option hides the normal canvas and opens the power-up canvas once the ad status
 * value rises.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

#pragma warning disable 649

public class ScoreTotalingL4 : MonoBehaviour
{
    /// <summary>
    /// Shown for a normal finish; it is also hidden while a rewarded video plays.
    /// </summary>
    public GameObject normalFinishCanvas;
    public GameObject eventFinishCanvas;
    public GameObject powerupFinishCanvas;
    float displayedScore;
    float targetScore;
    /// <summary>
    /// Used as the delay in seconds before the first hit step.
    /// </summary>
    public float startScore = 1.5f;
    public float countSpeed = .1f;
    public float countStep = .001f;
    public float popSpeed = .1f;
    /// <summary>
    /// Button group shown when the rating is positive; buttonSet_Alt takes its place otherwise.
    /// </summary>
    public GameObject buttonSet_Normal;
    public GameObject buttonSet_Alt;
    public GameObject restartButton;
    public GameObject continueButton;
    /// <summary>
    /// Shows how many hits have been counted so far during the step-up.
    /// </summary>
    public Text HitText;
    public Text TitleText;
    public Text ScoreText;
    public Text BonusText;
    public Text TimeText;
    public bool stopCount;
    public AudioClip startSound;
    public AudioClip countSoundLoop;
    public AudioClip countSoundSingle;
    AudioSource countAS;

    public GameObject Hitboard;
    public GameObject Victorymark;
    float wHitboard;
    int totalTargetHit;
    int animStage;

    public GameObject[] StarEvent;
    int currentstarstate = 0;
    Animator anim;

    int SessionDataIndex;

    /// <summary>
    /// Rating for an event run, kept here instead of in session data.
    /// </summary>
    public int tempRating;
    public bool newHighscore;

    private void OnEnable()
    {
        Time.timeScale = 1f;
        GameControl.control.bgmSource.Stop();

        // Only a normal finish rates, saves and counts; the event branch below does none of this.
        if (!Level04Control.control.eventFlag)
        {
            normalFinishCanvas.SetActive(true);
            eventFinishCanvas.SetActive(false);

            int sceneSaveDataIndex = 0;

            string sceneName = ScreenManager.control.levelList[GameControl.control.currentLevel].levelSceneName;

            for (int i = 0; i < GameControl.control.CurrentSessionData.Count; i++)
            {
                if (GameControl.control.CurrentSessionData[i].levelSceneName == sceneName)
                {
                    SessionDataIndex = i;
                }
            }
            // The next level is unlocked on any normal finish, before the rating is known.
            GameControl.control.CurrentSessionData[SessionDataIndex + 1].Unlocked = true;

            countAS = GetComponent<AudioSource>();
            countAS.PlayOneShot(startSound);

            stopCount = false;
            anim = GetComponent<Animator>();

            // Rating must be set before the check and save below, which read it.
            updateScoreTitle();

            GameControl.control.CurrentSessionData[SessionDataIndex].levelFinishes++;
            GameControl.control.CurrentSessionData[SessionDataIndex].TotalTimePlayed += GameControl.control.elapsedTime;

            if (GameControl.control.CurrentSessionData[SessionDataIndex].Rating > 0)
                GameControl.control.CurrentSessionData[SessionDataIndex + 1].Unlocked = true;

            GameControl.control.updateSessionData(SessionDataIndex);

            // The merged list is written back with this level's entry and the next level's entry.
            SaveFile file = SaveFile.Load(false, false);

            // Existing saves get this and the next level overwritten in place (the next appended
            // where the save ends); an empty save gets both appended.
            if (file.SaveDataList.Count > 0)
            {
                sceneSaveDataIndex = file.getSceneIndex(sceneName);

                if (sceneSaveDataIndex >= 0)
                {
                    file.SaveDataList[sceneSaveDataIndex] = GameControl.control.CurrentSessionData[SessionDataIndex];
                    if (sceneSaveDataIndex + 1 < file.SaveDataList.Count) file.SaveDataList[sceneSaveDataIndex + 1] = GameControl.control.CurrentSessionData[SessionDataIndex + 1];
                    else file.SaveDataList.Add(GameControl.control.CurrentSessionData[SessionDataIndex + 1]);
                }
                else
                {
                    file.SaveDataList.Add(GameControl.control.CurrentSessionData[SessionDataIndex]);
                    file.SaveDataList.Add(GameControl.control.CurrentSessionData[SessionDataIndex + 1]);
                }
            }
            else
            {
                file.SaveDataList.Add(GameControl.control.CurrentSessionData[SessionDataIndex]);
                file.SaveDataList.Add(GameControl.control.CurrentSessionData[SessionDataIndex + 1]);
            }

            file.Save();

            // Reports the current level's session once the save has been written.
            OnlineClass.control.WWWSendSessionForm(GameControl.control.currentLevel);

            // Victory Mark
            wHitboard = Hitboard.GetComponent<RectTransform>().sizeDelta.x;
            totalTargetHit = GameControl.control.playerHits;
            // With no hits, the step-up is skipped and the bonus line follows after 0.3 s.
            if (totalTargetHit > 0)
            {
                // Starts the hit-by-hit count, waiting startScore seconds (1.5 by default) before
                // the first step.
                StartCoroutine(stepVictoryMark(0, startScore));
            }
            else
            {
                StartCoroutine("stepupcount_bonus", .3f);
            }
            
        }
        else
        {
            // Event finish: the sound plays and the event canvas replaces the normal one; nothing
            // is counted or saved here.
            countAS = GetComponent<AudioSource>();
            countAS.PlayOneShot(startSound);
            normalFinishCanvas.SetActive(false);
            eventFinishCanvas.SetActive(true);
        }
    }

    IEnumerator popVictoryMark(int i, float startDelay)
    {
        yield return new WaitForSeconds(startDelay);

        float xpos;
        if (totalTargetHit == 1)
        {
            xpos = 0;
        }
        else
        {
            xpos = (wHitboard / (totalTargetHit - 1)) * i - (wHitboard / 2);
        }

        GameObject targetobject = Instantiate(Victorymark, Vector3.zero, Quaternion.identity);

        targetobject.transform.SetParent(Hitboard.transform);
        targetobject.transform.localPosition = new Vector3(xpos, 0, 0);
        targetobject.transform.localScale = new Vector3(25, 25, 1);
        targetobject.transform.localRotation = Quaternion.identity;
        targetobject.GetComponent<SpriteRenderer>().sortingOrder = 51 + i;

        int amount = GameControl.control.increaseScore("tomato_normal");
        countup_single(amount);

        i++;
        if (i < totalTargetHit)
        {
            StartCoroutine(popVictoryMark(i, popSpeed));
        }
        else
        {
            StartCoroutine("stepupcount_bonus", .3f);
        }

    }

    /// <summary>
    /// Adds one normal hit's points per step and shows the running count; no mark objects are
    /// created. For example, 3 hits show 1, 2, 3, spaced popSpeed apart, and the bonus line follows
    /// 0.3 s after the last.
    /// </summary>
    IEnumerator stepVictoryMark(int i, float startDelay)
    {
        yield return new WaitForSeconds(startDelay);

        countAS.Stop();
        countAS.PlayOneShot(countSoundSingle);

        int amount = GameControl.control.increaseScore("tomato_normal", false);
        countup_single(amount);

        i++;

        // i is incremented first, so the counter starts at 1 and ends equal to totalTargetHit.
        HitText.text = i + string.Empty;

        if (i < totalTargetHit)
        {
            StartCoroutine(stepVictoryMark(i, popSpeed));
        }
        else
        {
            StartCoroutine("stepupcount_bonus", .3f);
        }

    }

    /// <summary>
    /// Runs every countSpeed seconds once totalscore starts it with InvokeRepeating.
    /// </summary>
    void countup()
    {
        if (!stopCount)
        {
            displayedScore += targetScore * countStep;
            // Rounding up keeps the display whole and moves it at least one point; an overshoot is
            // clamped to the target just below.
            displayedScore = Mathf.CeilToInt(displayedScore);

            if (displayedScore >= targetScore)
            {
                CancelInvoke("countup");
                displayedScore = targetScore;
                stopCount = true;

                countAS.Stop();
                countAS.PlayOneShot(countSoundSingle);

                TitleText.enabled = true;

                // The rating set in OnEnable picks between the two button sets, and continue
                // appears only for a positive rating.
                if (GameControl.control.CurrentSessionData[SessionDataIndex].Rating > 0)
                {
                    GameControl.control.CurrentSessionData[SessionDataIndex + 1].Unlocked = true;

                    buttonSet_Normal.SetActive(true);
                    buttonSet_Alt.SetActive(false);
                    continueButton.SetActive(true);
                    restartButton.SetActive(true);
                }
                else
                {
                    buttonSet_Normal.SetActive(false);
                    buttonSet_Alt.SetActive(true);
                    continueButton.SetActive(false);
                    restartButton.SetActive(true);
                }
            }
            starState();
            ScoreText.text = displayedScore.ToString();

        }
    }

    /// <summary>
    /// Adds one step's points at once, with a single tick, and checks whether a star tier was just
    /// passed.
    /// </summary>
    void countup_single(int amount)
    {
        displayedScore += amount;
        countAS.Stop();
        countAS.PlayOneShot(countSoundSingle);
        starState();
        ScoreText.text = displayedScore.ToString();

    }

    IEnumerator stepupcount_bonus(float delayStart)
    {
        if (delayStart > 0)
        {
            yield return new WaitForSeconds(delayStart);
        }

        countAS.Stop();
        countAS.PlayOneShot(countSoundSingle);

        // Whatever the final playerScore exceeds the per-hit points already counted by; for
        // example, 7000 - 2500 = 4500.
        float bonusscore = GameControl.control.playerScore - displayedScore;
        BonusText.text = bonusscore.ToString();

        Invoke("totalscore", .5f);
    }

    /// <summary>
    /// Reached by Invoke half a second after the bonus line; sets the final target and starts the
    /// looping count unless it has already finished.
    /// </summary>
    public void totalscore()
    {

        targetScore = GameControl.control.playerScore;
        if (!stopCount)
        {
            countAS.clip = countSoundLoop;
            countAS.Play();
            InvokeRepeating("countup", 0, countSpeed);
        }

        // Shows elapsed seconds as minutes:seconds, so 125.7 s shows as 02:05.
        TimeText.text = string.Format("{0:00}:{1:00}",
            Mathf.Floor(GameControl.control.elapsedTime / 60),
            Mathf.Floor(GameControl.control.elapsedTime % 60));
    }

    /// <summary>
    /// Picks the title from the highest threshold that the final playerScore meets. A normal run
    /// writes Rating and adds to the matching star counter in session data; an event run writes
    /// only tempRating.
    /// </summary>
    public void updateScoreTitle()
    {
        string textToDisplay;

        //Save Scores
        if (!Level04Control.control.eventFlag)
        {
            // Level thresholds are read for currentLevel, highest tier first. Rating is
            // overwritten on each finish, so a weaker run can lower it.
            if (GameControl.control.playerScore >= GameControl.control.levelScoreTierMax[GameControl.control.currentLevel, 2])
            {
                textToDisplay = "PERFECT!";
                GameControl.control.CurrentSessionData[SessionDataIndex].Rating = 3;
                GameControl.control.CurrentSessionData[SessionDataIndex].level3Star++;
            }
            else if (GameControl.control.playerScore >= GameControl.control.levelScoreTierMax[GameControl.control.currentLevel, 1])
            {
                textToDisplay = "EXCELLENT!";
                GameControl.control.CurrentSessionData[SessionDataIndex].Rating = 2;
                GameControl.control.CurrentSessionData[SessionDataIndex].level2Star++;
            }
            else if (GameControl.control.playerScore >= GameControl.control.levelScoreTierMax[GameControl.control.currentLevel, 0])
            {
                textToDisplay = "GOOD JOB!";
                GameControl.control.CurrentSessionData[SessionDataIndex].Rating = 1;
                GameControl.control.CurrentSessionData[SessionDataIndex].level1Star++;
            }
            else
            {
                textToDisplay = "Try Again!";
                GameControl.control.CurrentSessionData[SessionDataIndex].Rating = 0;
            }
        }
        else
        {
            // Event thresholds come from the first EventSessionData entry instead of the level
            // table.
            if (GameControl.control.playerScore >= GameControl.control.EventSessionData[0].star3)
            {
                textToDisplay = "PERFECT!";
                tempRating = 3;
            }
            else if (GameControl.control.playerScore >= GameControl.control.EventSessionData[0].star2)
            {
                textToDisplay = "EXCELLENT!";
                tempRating = 2;
            }
            else if (GameControl.control.playerScore >= GameControl.control.EventSessionData[0].star1)
            {
                textToDisplay = "GOOD JOB!";
                tempRating = 1;
            }
            else
            {
                textToDisplay = "Try Again!";
                tempRating = 0;
            }
        }

        TitleText.text = textToDisplay;
    }

    /// <summary>
    /// Each threshold check below overwrites stageToReach, so the highest tier met wins, provided
    /// the three thresholds rise in order.
    /// </summary>
    public void starState()
    {
        int stageToReach = 0;

        if (!Level04Control.control.eventFlag)
        {
            if (displayedScore >= GameControl.control.levelScoreTierMax[GameControl.control.currentLevel, 0])
            {
                stageToReach = 1;
            }

            if (displayedScore >= GameControl.control.levelScoreTierMax[GameControl.control.currentLevel, 1])
            {
                stageToReach = 2;
            }

            if (displayedScore >= GameControl.control.levelScoreTierMax[GameControl.control.currentLevel, 2])
            {
                stageToReach = 3;
            }
        }
        else
        {
            if (displayedScore >= GameControl.control.EventSessionData[0].star1)
            {
                stageToReach = 1;
            }

            if (displayedScore >= GameControl.control.EventSessionData[0].star2)
            {
                stageToReach = 2;
            }

            if (displayedScore >= GameControl.control.EventSessionData[0].star3)
            {
                stageToReach = 3;
            }
        }

        // Tiers only go up, so the animation and events fire once per tier as displayedScore
        // climbs.
        if (stageToReach > currentstarstate)
        {
            currentstarstate = stageToReach;
            Debug.Log("StarState: " + currentstarstate);
            anim.SetInteger("StarAnimationState", currentstarstate);

            // Only the tier reached fires its event; a jump from 0 to 3 activates only
            // StarEvent[2]. The array needs an entry for every tier that can be reached.
            if (StarEvent[stageToReach-1])
            {
                StarEvent[stageToReach - 1].SetActive(true);
            }
        }
    }

    public void ShowRewardedVideo()
    {
        // buttonLock stops a second press from starting another video while this one is being set
        // up.
        if (!GameControl.control.buttonLock)
        {
            GameControl.control.buttonLock = true;
            // The status is reset before the video starts, so the wait below only ends on a status
            // set after this call.
            UnityAds.control.unityAdStatus = 0;
            UnityAds.control.ShowRewardedVideo();
            normalFinishCanvas.SetActive(false);

            StartCoroutine(checkUnityAdStatus());
        }
    }

    /// <summary>
    /// Releases buttonLock at once, then polls every 0.25 s until unityAdStatus reaches 1 or more.
    /// It then resets the status and opens the power-up canvas; if the status never rises, it keeps
    /// waiting.
    /// </summary>
    IEnumerator checkUnityAdStatus()
    {
        GameControl.control.buttonLock = false;
        while (UnityAds.control.unityAdStatus < 1)
        {
            yield return new WaitForSeconds(.25f);
        }
        UnityAds.control.unityAdStatus = 0;

        powerupFinishCanvas.SetActive(true);
    }

}
