/*
 * Runs the end-of-level results panel: when enabled it applies the time bonus, rates the run,
 * records and saves session data, and passes the level to OnlineClass.control.WWWSendSessionForm,
 * then animates the score in stages. Each hit is popped onto a board as a mark and its points are
 * added at once. The leftover bonus and the time bonus are shown next, and finally a repeating
 * invoke counts the displayed score up to the player's total. The stages chain through coroutines
 * and name-based Invoke calls, and every score change goes through starState so the star
 * animations follow the displayed number. SessionDataIndex, found first in OnEnable, must point at
 * this level and have an entry after it for the next level.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ScoreTotalingL9 : MonoBehaviour {
    /// <summary>
    /// Number currently shown; the popped marks raise it first, so countup resumes from wherever
    /// the marks left it.
    /// </summary>
    private float displayedScore;
    /// <summary>
    /// Final total that countup aims for, set from playerScore only in totalscore.
    /// </summary>
    private float targetScore;
    /// <summary>
    /// Seconds to wait before the first mark pops.
    /// </summary>
    public float startScore = 1.5f;
    /// <summary>
    /// Seconds between countup ticks.
    /// </summary>
    public float countSpeed = 0.1f;
    /// <summary>
    /// Fraction of targetScore added per tick; 0.001 takes about a thousand ticks from zero.
    /// </summary>
    public float countStep = 0.001f;
    /// <summary>
    /// Seconds between successive marks.
    /// </summary>
    public float popSpeed = 0.1f;
    public GameObject restartButton;
    public GameObject continueButton;
    public Text TitleText;
    public Text ScoreText;
    public Text BonusText;
    public Text TimeText;
    public Text TimeBonusText;
    /// <summary>
    /// Overwritten in OnEnable only when TimeBonusText is set; otherwise the Inspector value is
    /// still subtracted in stepupcount_bonus.
    /// </summary>
    public int timeBonus;

    /// <summary>
    /// Set once counting finishes; totalscore and countup then do nothing, so the count cannot
    /// restart within this enable.
    /// </summary>
    public bool stopCount;
    public AudioClip startSound;
    public AudioClip countSoundLoop;
    public AudioClip countSoundSingle;
    private AudioSource countAS;

    public GameObject Hitboard;
    public GameObject[] Victorymark;
    /// <summary>
    /// Width the marks are spread across.
    /// </summary>
    private float wHitboard;
    private int totalTargetHit;
    /// <summary>
    /// Working copy of the hit counts, which popVictoryMark uses up one hit at a time.
    /// </summary>
    private int[] typeCount; //[0] = normal, [1] = carrot, [2] = pepper

    private int animStage;

    public GameObject[] StarEvent;
    /// <summary>
    /// Starts at -1 so the first starState call always pushes a state to the animator, even 0
    /// stars.
    /// </summary>
    public int currentstarstate = -1;
    private Animator anim;
    private int SessionDataIndex;

    // Use this for initialization
    private void OnEnable() {
        // Restores normal time so the WaitForSeconds delays below run even if the game was paused.
        Time.timeScale = 1;
        int dataEntryIndex = 0;

        //Locate SessionData index of this scene
        string thisScene = ScreenManager.control.levelList[GameControl.control.currentLevel].levelSceneName;

        // There is no break: with duplicate scene names the last match wins, and with none the
        // index keeps its previous value.
        for (int i = 0; i < GameControl.control.CurrentSessionData.Count; i++) {
            if (GameControl.control.CurrentSessionData[i].levelSceneName == thisScene) {
                SessionDataIndex = i;
            }
        }

        GameControl.control.bgmSource.Stop();
        countAS = GetComponent<AudioSource>();
        countAS.PlayOneShot(startSound);
        stopCount = false;

        anim = GetComponent<Animator>();

        //Calculate time bonus
        if (TimeBonusText) {
            // Rounded to whole seconds before the tiers, so 38.4 s still earns the full 6000.
            int elapsedTime = Mathf.RoundToInt(GameControl.control.elapsedTime);
            int defaultTimeBonus = 6000;
            int intervalTime = 38;
            int intervalPenalty = 200;

            if (elapsedTime <= intervalTime) {
                timeBonus = defaultTimeBonus;
                GameControl.control.increaseScoreBonus(timeBonus);
            } else if (elapsedTime > 68) {
                timeBonus = 0;
            } else {
                // Drops 200 per second past 38 s, e.g. 48 s gives 6000 - 10 * 200 = 4000 and 68 s
                // gives 0. Past 68 s the bonus is 0 and nothing is added.
                timeBonus = defaultTimeBonus - (elapsedTime - intervalTime) * intervalPenalty;
                GameControl.control.increaseScoreBonus(timeBonus);
            }
            Debug.Log("Time Bonus: " + timeBonus);
        }

        //Count the type of vegetable hit
        typeCount = new int[GameControl.control.playerHitType.Length];
        // Index 1 is left at zero, so no mark of that type is ever popped.
        for (int n = 0; n < GameControl.control.playerHitType.Length; n++) {
            if (n != 1) {
                typeCount[n] = GameControl.control.playerHitType[n];
            }
        }
        // Runs after the time bonus step, so the rating is taken from playerScore after
        // increaseScoreBonus has been called.
        updateScoreTitle();

        //Record keeping
        GameControl.control.CurrentSessionData[SessionDataIndex].levelFinishes++;
        GameControl.control.CurrentSessionData[SessionDataIndex].TotalTimePlayed += GameControl.control.elapsedTime;
        // The next level is unlocked only for a rating of at least one; this needs an entry at
        // SessionDataIndex + 1.
        if (GameControl.control.CurrentSessionData[SessionDataIndex].Rating > 0) {
            GameControl.control.CurrentSessionData[SessionDataIndex + 1].Unlocked = true;
        }

        GameControl.control.updateSessionData(SessionDataIndex);

        // When the file already holds this scene, it and the slot after it are overwritten (the
        // next appended where the file ends), so the next level must be stored right after it. An
        // empty file gets both.
        SaveFile currentSavedSessionData = SaveFile.Load(false, false);
        if (currentSavedSessionData.SaveDataList.Count > 0) {
            dataEntryIndex = currentSavedSessionData.getSceneIndex(thisScene);

            if (dataEntryIndex >= 0) {
                currentSavedSessionData.SaveDataList[dataEntryIndex] = GameControl.control.CurrentSessionData[SessionDataIndex];
                if (dataEntryIndex + 1 < currentSavedSessionData.SaveDataList.Count) currentSavedSessionData.SaveDataList[dataEntryIndex + 1] = GameControl.control.CurrentSessionData[SessionDataIndex + 1];
                else currentSavedSessionData.SaveDataList.Add(GameControl.control.CurrentSessionData[SessionDataIndex + 1]);
            } else {
                currentSavedSessionData.SaveDataList.Add(GameControl.control.CurrentSessionData[SessionDataIndex]);
                currentSavedSessionData.SaveDataList.Add(GameControl.control.CurrentSessionData[SessionDataIndex + 1]);
            }
        } else {
            currentSavedSessionData.SaveDataList.Add(GameControl.control.CurrentSessionData[SessionDataIndex]);
            currentSavedSessionData.SaveDataList.Add(GameControl.control.CurrentSessionData[SessionDataIndex + 1]);
        }

        currentSavedSessionData.Save();

        //Send data to Server
        OnlineClass.control.WWWSendSessionForm(GameControl.control.currentLevel);

        // Board width and hit count must be set before the marks start, because popVictoryMark
        // reads both.
        wHitboard = Hitboard.GetComponent<RectTransform>().sizeDelta.x;
        totalTargetHit = GameControl.control.playerHits;

        //If more than one target is hit, pop the vegetable images on the panel
        if (totalTargetHit > 0) {
            // Any hit, even a single one, starts the mark sequence after startScore seconds; with
            // no hits it skips straight to the bonus.
            StartCoroutine(popVictoryMark(0, startScore));
        } else {
            StartCoroutine(stepupcount_bonus(0.3f));
        }
    }

    /// <summary>
    /// Pops mark i and adds its points, then schedules the next mark or, after the last one, the
    /// bonus stage; each call is its own coroutine.
    /// </summary>
    private IEnumerator popVictoryMark(int i, float startDelay) {
        yield return new WaitForSeconds(startDelay);
        float xpos;
        if (totalTargetHit == 1) {
            xpos = 0;
        } else {
            // Spreads the marks evenly from -w/2 to +w/2: with width 400 and 5 hits, i = 0, 2, 4
            // give -200, 0, 200. A single hit is centred, which avoids dividing by zero.
            xpos = wHitboard / (totalTargetHit - 1) * i - wHitboard / 2;
        }

        //Check the vegetable type
        int markType = 0;
        // Takes the first type that still has hits, so all type 0 marks pop before type 2; once
        // the counts run out, the mark falls back to type 0.
        for (int n = 0; n < typeCount.Length; n++) {
            if (n != 1 && typeCount[n] > 0) {
                typeCount[n]--;
                markType = n;
                break;
            }
        }

        // Victorymark needs an element at every type index that can be chosen.
        GameObject targetobject = Instantiate(Victorymark[markType], Vector3.zero, Quaternion.identity);
        targetobject.transform.SetParent(Hitboard.transform);
        targetobject.transform.localPosition = new Vector3(xpos, 0, 0);
        targetobject.transform.localScale = new Vector3(0.8f, 0.8f, 1);
        targetobject.transform.localRotation = Quaternion.identity;
        int amount = 0;
        // Points per mark come from increaseScore with false passed; a non-zero type adds two
        // calls together.
        if (markType == 0) {
            amount = GameControl.control.increaseScore("tomato_normal", false);
        } else {
            amount = GameControl.control.increaseScore("pepper_normal", false) + GameControl.control.increaseScore("pepper_angry", false);
        }
        countup_single(amount);

        i++;
        if (i < (totalTargetHit)) {
            StartCoroutine(popVictoryMark(i, popSpeed));
        } else {
            StartCoroutine(stepupcount_bonus(0.2f));
        }
    }

    /// <summary>
    /// Driven by InvokeRepeating from totalscore every countSpeed seconds. Each tick adds
    /// targetScore * countStep and rounds up, so the display stays whole and gains at least 1 per
    /// tick. With target 5000 and step 0.001 it rises by 5 per tick, and from 1200 it reaches 5000
    /// after 760 ticks.
    /// </summary>
    private void countup() {
        if (!stopCount) {
            displayedScore += (targetScore * countStep);
            displayedScore = Mathf.CeilToInt(displayedScore);

            // On reaching or passing the target the repeat is cancelled and the value is clamped,
            // so the last tick never shows more than the total.
            if (displayedScore >= targetScore) {
                CancelInvoke("countup");
                displayedScore = targetScore;
                stopCount = true;
                countAS.Stop();
                countAS.PlayOneShot(countSoundSingle);

                TitleText.enabled = true;

                // Continue appears only for a rating above zero; Restart always appears.
                if (GameControl.control.CurrentSessionData[SessionDataIndex].Rating > 0) {
                    GameControl.control.CurrentSessionData[SessionDataIndex + 1].Unlocked = true;
                    continueButton.SetActive(true);
                    restartButton.SetActive(true);
                } else {
                    continueButton.SetActive(false);
                    restartButton.SetActive(true);
                }

            }
            starState();
            ScoreText.text = displayedScore.ToString();
        }
    }

    /// <summary>
    /// Adds one mark's points at once, with no counting animation.
    /// </summary>
    private void countup_single(int amount) {
        displayedScore += amount;
        countAS.Stop();
        countAS.PlayOneShot(countSoundSingle);
        starState();
        ScoreText.text = displayedScore.ToString();
    }

    /// <summary>
    /// Shows what is left of playerScore after the popped marks and the time bonus: a total of
    /// 9000, with 2400 from marks and a 4000 time bonus, shows 2600. It then moves to the time
    /// bonus display when TimeBonusText is assigned, or straight to the final count otherwise.
    /// </summary>
    IEnumerator stepupcount_bonus(float delayStart) {
        if (delayStart > 0) {
            yield return new WaitForSeconds(delayStart);
        }

        countAS.Stop();
        countAS.PlayOneShot(countSoundSingle);
        float bonusscore = GameControl.control.playerScore - displayedScore - timeBonus;
        BonusText.text = bonusscore.ToString();

        if (TimeBonusText) {
            StartCoroutine(stepupcount_timebonus(0.3f));
        } else {
            Invoke("totalscore", 0.5f);
        }
    }

    IEnumerator stepupcount_timebonus(float delayStart) {
        if (delayStart > 0) {
            yield return new WaitForSeconds(delayStart);
        }

        countAS.Stop();
        countAS.PlayOneShot(countSoundSingle);
        TimeBonusText.text = timeBonus.ToString();

        Invoke("totalscore", 0.5f);
    }

    /// <summary>
    /// Called by name through Invoke; the stopCount check keeps a second call from starting another
    /// repeating count. TimeText shows elapsed time as mm:ss, so 75.4 s appears as 01:15.
    /// </summary>
    public void totalscore() {
        targetScore = GameControl.control.playerScore;

        if (!stopCount) {
            countAS.clip = countSoundLoop;
            countAS.Play();

            InvokeRepeating("countup", 0, countSpeed);
        }

        //Time Calculation
        TimeText.text = string.Format("{0:00}:{1:00}", Mathf.Floor(GameControl.control.elapsedTime / 60), Mathf.Floor(GameControl.control.elapsedTime % 60));
    }

    /// <summary>
    /// Picks the highest tier playerScore reaches, with [level,2] as the top threshold, and sets
    /// Rating to 3, 2, 1 or 0. It increments only that tier's counter, and below tier 0 nothing is
    /// incremented. It runs once per OnEnable, so each finish adds one count.
    /// </summary>
    public void updateScoreTitle() {
        string newTitle = "";

        if (GameControl.control.playerScore >= GameControl.control.levelScoreTierMax[GameControl.control.currentLevel, 2]) {
            newTitle = "PERFECT!";
            GameControl.control.CurrentSessionData[SessionDataIndex].Rating = 3;
            GameControl.control.CurrentSessionData[SessionDataIndex].level3Star++;
        } else if (GameControl.control.playerScore >= GameControl.control.levelScoreTierMax[GameControl.control.currentLevel, 1]) {
            newTitle = "EXCELLENT!";
            GameControl.control.CurrentSessionData[SessionDataIndex].Rating = 2;
            GameControl.control.CurrentSessionData[SessionDataIndex].level2Star++;
        } else if (GameControl.control.playerScore >= GameControl.control.levelScoreTierMax[GameControl.control.currentLevel, 0]) {
            newTitle = "GOOD JOB!";
            GameControl.control.CurrentSessionData[SessionDataIndex].Rating = 1;
            GameControl.control.CurrentSessionData[SessionDataIndex].level1Star++;
        } else {
            newTitle = "Try Again!";
            GameControl.control.CurrentSessionData[SessionDataIndex].Rating = 0;
        }

        TitleText.text = newTitle;
    }

    /// <summary>
    /// Maps displayedScore to 0–3 stars using the same thresholds and only ever moves the animator
    /// state upward. Only the StarEvent for the tier reached on this call is activated, so jumping
    /// from 0 to 3 stars in one step fires StarEvent[2] alone.
    /// </summary>
    public void starState() {
        int currentstar = 0;

        if (displayedScore >= GameControl.control.levelScoreTierMax[GameControl.control.currentLevel, 2]) {
            currentstar = 3;
        } else if (displayedScore >= GameControl.control.levelScoreTierMax[GameControl.control.currentLevel, 1]) {
            currentstar = 2;
        } else if (displayedScore >= GameControl.control.levelScoreTierMax[GameControl.control.currentLevel, 0]) {
            currentstar = 1;
        } else {
            currentstar = 0;
        }

        if (currentstar > currentstarstate) {
            currentstarstate = currentstar;
            anim.SetInteger("StarAnimationState", currentstarstate);

            if (currentstar > 0 && StarEvent[currentstar - 1]) //Skip entries not manually set in array
            {
                StarEvent[currentstar - 1].SetActive(true);
            }
        }
    }
}
