/*
 * Runs the end-of-level score tally. On enable it works out a time bonus, rates the run, records
 * and saves session data for this level and the next, and reports the session online. A chain of
 * coroutines then adds one mark per player hit to the displayed score. It then shows the bonus and
 * time-bonus lines and hands off to a repeating countup that climbs to the final playerScore.
 * starState is called on every change to the displayed score and raises the star animation as
 * tiers are passed. When the count ends, the continue button appears only for a positive rating.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

#pragma warning disable 649

public class ScoreTotalingL2 : MonoBehaviour
{
    float finalScore;
    /// <summary>
    /// Used only as the delay in seconds before the first mark appears.
    /// </summary>
    public float startScore;
    /// <summary>
    /// Score shown on screen; it grows by each mark's amount, then by countup ticks until it equals
    /// targetScore.
    /// </summary>
    float displayedScore;
    /// <summary>
    /// Set from playerScore in totalscore; countup stops once displayedScore reaches it.
    /// </summary>
    float targetScore;
    public float countSpeed = .1f;
    /// <summary>
    /// Fraction of targetScore added per tick; with the default .001 and a target of 8000, each
    /// tick adds 8.
    /// </summary>
    public float countStep = .001f;
    public float popSpeed = .1f;
    public GameObject restartButton;
    public GameObject continueButton;
    public Text TitleText;
    public Text ScoreText;
    public Text BonusText;
    public Text TimeText;
    public Text TimeBonusText;
    public int timeBonus;
    /// <summary>
    /// Becomes true when the count ends; while it is true, totalscore does not start countup again.
    /// </summary>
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
    /// <summary>
    /// Highest star tier shown so far; starState only ever raises it.
    /// </summary>
    int currentstarstate = 0;
    Animator anim;

    int SessionDataIndex;

    private void OnEnable()
    {
        // Restores normal time, because WaitForSeconds and Invoke below run on scaled time and
        // would stall at a scale of 0.
        Time.timeScale = 1f;
        int sceneSaveDataIndex = 0;

        string sceneName = ScreenManager.control.levelList[GameControl.control.currentLevel].levelSceneName;

        // Finds this level's entry by scene name. The last match wins, and with no match the index
        // keeps its earlier value (0 on the first enable).
        for (int i = 0; i < GameControl.control.CurrentSessionData.Count; i++)
        {
            if (GameControl.control.CurrentSessionData[i].levelSceneName == sceneName)
            {
                SessionDataIndex = i;
            }
        }

        GameControl.control.bgmSource.Stop();

        countAS = GetComponent<AudioSource>();
        countAS.PlayOneShot(startSound);

        stopCount = false;
        anim = GetComponent<Animator>();

        // The time bonus is only computed when a TimeBonusText is assigned; otherwise timeBonus
        // keeps its inspector value.
        if (TimeBonusText)
        {
            int seconds = Mathf.RoundToInt(GameControl.control.elapsedTime);
            int time_points = 6000;
            int perfect_time = 27;
            int time_deduct = 15 * 10;

            // At 27 s or less the full 6000 is granted. Past 67 s the bonus is 0 and is not passed
            // to increaseScoreBonus.
            if (seconds <= perfect_time)
            {
                timeBonus = time_points;
                GameControl.control.increaseScoreBonus(timeBonus);
            }
            else if (seconds > 40 +perfect_time)
                timeBonus = 0;
            else
            {
                // Linear falloff of 150 points per second past 27 s, e.g. 40 s gives 6000 - 13 *
                // 150 = 4050; at 67 s it reaches 0, where the cutoff above takes over.
                timeBonus = time_points - ((seconds - perfect_time) * time_deduct);
                GameControl.control.increaseScoreBonus(timeBonus);
            }
        }

        // Rating must be set before the unlock check and the save below, which both read it.
        updateScoreTitle();

        GameControl.control.CurrentSessionData[SessionDataIndex].levelFinishes++;
        GameControl.control.CurrentSessionData[SessionDataIndex].TotalTimePlayed += GameControl.control.elapsedTime;

        // SessionDataIndex + 1 is the next level's entry; this and the save below expect it to
        // exist.
        if (GameControl.control.CurrentSessionData[SessionDataIndex].Rating > 0)
            GameControl.control.CurrentSessionData[SessionDataIndex + 1].Unlocked = true;

        GameControl.control.updateSessionData(SessionDataIndex);

        SaveFile file = SaveFile.Load(false, false);

        // If the scene is already saved, its slot is overwritten and the next level goes in the
        // following slot, or is appended when the scene is last. If the scene is not saved, both
        // entries are appended.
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
            // An empty save file receives the current level and the next one.
            file.SaveDataList.Add(GameControl.control.CurrentSessionData[SessionDataIndex]);
            file.SaveDataList.Add(GameControl.control.CurrentSessionData[SessionDataIndex + 1]);
        }

        file.Save();

        OnlineClass.control.WWWSendSessionForm(GameControl.control.currentLevel);

        // Victory Mark
        wHitboard = Hitboard.GetComponent<RectTransform>().sizeDelta.x;
        // The hit count decides how many marks are spread across the board width read above.
        totalTargetHit = GameControl.control.playerHits;

        if (totalTargetHit > 0)
        {
            // startScore is passed as the delay before the first mark.
            StartCoroutine(popVictoryMark(0, startScore));
        }
        else
        {
            StartCoroutine("stepupcount_bonus", .3f);
        }
    }

    /// <summary>
    /// Places mark i, adds its points to the display, then restarts itself for i + 1 after
    /// popSpeed, so marks appear one at a time. After the last mark, the bonus step starts 0.3 s
    /// later.
    /// </summary>
    IEnumerator popVictoryMark(int i, float startDelay)
    {
        yield return new WaitForSeconds(startDelay);

        float xpos;
        // A single mark sits in the centre, which also avoids dividing by zero below.
        if (totalTargetHit == 1)
        {
            xpos = 0;
        }
        else
        {
            // Spreads marks evenly from -w/2 to +w/2. For example, a width of 400 with 5 hits
            // gives a spacing of 100 and positions -200, -100, 0, 100, 200.
            xpos = (wHitboard / (totalTargetHit - 1)) * i - (wHitboard / 2);
        }

        GameObject targetobject = Instantiate(Victorymark, Vector3.zero, Quaternion.identity);

        targetobject.transform.SetParent(Hitboard.transform);
        targetobject.transform.localPosition = new Vector3(xpos, 0, 0);
        targetobject.transform.localScale = new Vector3(.8f, .8f, 1);
        targetobject.transform.localRotation = Quaternion.identity;

        // Each mark adds one normal hit's points to the displayed score; the real score has them.
        int amount = GameControl.control.increaseScore("tomato_normal", false);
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
    /// Runs every countSpeed seconds once totalscore starts it with InvokeRepeating.
    /// </summary>
    void countup()
    {
        if (!stopCount)
        {
            displayedScore += targetScore * countStep;
            // Rounding up keeps the display whole and always moves it at least one point. It can
            // overshoot the target, which the clamp below corrects.
            displayedScore = Mathf.CeilToInt(displayedScore);

            // On reaching the target, the repeat is cancelled and the loop sound gives way to a
            // single tick. The rating set in OnEnable then decides whether continue is offered.
            if (displayedScore >= targetScore)
            {
                CancelInvoke("countup");
                displayedScore = targetScore;
                stopCount = true;

                countAS.Stop();
                countAS.PlayOneShot(countSoundSingle);

                TitleText.enabled = true;

                if (GameControl.control.CurrentSessionData[SessionDataIndex].Rating > 0)
                {
                    GameControl.control.CurrentSessionData[SessionDataIndex + 1].Unlocked = true;
                    continueButton.SetActive(true);
                    restartButton.SetActive(true);
                }
                else
                {
                    restartButton.SetActive(true);
                    continueButton.SetActive(false);
                }
            }
            starState();
            ScoreText.text = displayedScore.ToString();

        }
    }

    /// <summary>
    /// Adds one mark's points at once, with a single tick, and checks whether a star tier was just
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

        // Whatever playerScore exceeds the counted marks by, minus the time bonus that has its own
        // line. For example, 9000 - 3000 - 4050 = 1950.
        float bonusscore = (GameControl.control.playerScore - displayedScore)-timeBonus;
        BonusText.text = bonusscore.ToString();

        if (TimeBonusText)
        {
            StartCoroutine("stepupcount_timebonus", .3f);
        }
        else
        {
            Invoke("totalscore", .5f);
        }

    }

    IEnumerator stepupcount_timebonus(float delayStart)
    {
        if (delayStart > 0)
        {
            yield return new WaitForSeconds(delayStart);
        }

        countAS.Stop();
        countAS.PlayOneShot(countSoundSingle);

        TimeBonusText.text = timeBonus.ToString();

        Invoke("totalscore", .5f);
    }

    /// <summary>
    /// Reached by Invoke after the bonus lines; sets the final target and starts the looping count
    /// unless it has already finished.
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

        // Formats elapsed seconds as minutes:seconds, so 125.7 s shows as 02:05.
        TimeText.text = string.Format("{0:00}:{1:00}",
            Mathf.Floor(GameControl.control.elapsedTime / 60),
            Mathf.Floor(GameControl.control.elapsedTime % 60));

    }

    /// <summary>
    /// Checks the final playerScore against this level's three thresholds, highest first. It sets
    /// Rating, which can fall after a weaker run, and adds one to the matching star counter on each
    /// finish. "Try Again" sets Rating to 0 and adds to no counter.
    /// </summary>
    public void updateScoreTitle()
    {
        string textToDisplay;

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

        TitleText.text = textToDisplay;
    }

    /// <summary>
    /// Works out the tier from displayedScore rather than playerScore, so stars follow the
    /// on-screen count.
    /// </summary>
    public void starState()
    {
        int stageToReach = 0;

        if (displayedScore >= GameControl.control.levelScoreTierMax[GameControl.control.currentLevel, 2])
        {
            stageToReach = 3;
        }
        else if (displayedScore >= GameControl.control.levelScoreTierMax[GameControl.control.currentLevel, 1])
        {
            stageToReach = 2;
        }
        else if (displayedScore >= GameControl.control.levelScoreTierMax[GameControl.control.currentLevel, 0])
        {
            stageToReach = 1;
        }
        else
        {
            stageToReach = 0;
        }

        // Tiers only go up; a lower value leaves the animation alone.
        if (stageToReach > currentstarstate)
        {
            currentstarstate = stageToReach;
            anim.SetInteger("StarAnimationState", currentstarstate);

            // Only the tier reached fires its event, so a jump from 0 straight to 3 activates only
            // StarEvent[2]. The array needs an entry for every tier that can be reached.
            if (StarEvent[stageToReach-1])
            {
                StarEvent[stageToReach - 1].SetActive(true);
            }
        }
    }
}
