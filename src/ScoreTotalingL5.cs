/*
 * Runs the end-of-level tally for a level with several hit types. On enable it rates the run,
 * records and saves this level and the next, reports the session online, and copies the per-type
 * hit counts into typeCount. Marks then appear one per hit, each taken from the first type with
 * count left, which picks both the prefab and the score lookup used. The bonus line and the
 * repeating count-up to playerScore follow. starState raises the star animation as displayed tiers
 * are passed, and at the end continue appears only for a positive rating.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

#pragma warning disable 649

public class ScoreTotalingL5 : MonoBehaviour
{
    float displayedScore;
    float targetScore;
    /// <summary>
    /// Used as the delay in seconds before the first mark.
    /// </summary>
    public float startScore = 1.5f;
    public float countSpeed = .1f;
    public float countStep = .001f;
    public float popSpeed = .1f;
    public GameObject restartButton;
    public GameObject continueButton;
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
    /// <summary>
    /// Mark prefabs indexed by hit type, matching the positions in typeCount.
    /// </summary>
    public GameObject[] Victorymark;
    float wHitboard;
    int totalTargetHit;
    /// <summary>
    /// Hits still waiting for a mark, per type; popVictoryMark uses them up one at a time.
    /// </summary>
    int[] typeCount;
    int animStage;

    public GameObject[] StarEvent;
    int currentstarstate = 0;
    Animator anim;

    /// <summary>
    /// Index of this level in CurrentSessionData; the next level's entry is expected at
    /// SessionDataIndex + 1.
    /// </summary>
    public int SessionDataIndex;

    private void OnEnable()
    {
        Time.timeScale = 1f;
        int sceneSaveDataIndex = 0;

        string sceneName = ScreenManager.control.levelList[GameControl.control.currentLevel].levelSceneName;

        // The last entry whose scene name matches wins; with no match, the index keeps its earlier
        // value.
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

        //Set Target Hit Info for counting up
        typeCount = new int[GameControl.control.playerHitType.Length];
        // Type 1 stays at 0, so it never gets a mark. For example, playerHitType {2, 5, 1} gives
        // typeCount {2, 0, 1}.
        for (int i = 0; i < GameControl.control.playerHitType.Length; i++)
        {
            if (i != 1)
                typeCount[i] = GameControl.control.playerHitType[i];
        }

        // Rating must be set before the unlock check and the save below, which read it.
        updateScoreTitle();

        GameControl.control.CurrentSessionData[SessionDataIndex].levelFinishes++;
        GameControl.control.CurrentSessionData[SessionDataIndex].TotalTimePlayed += GameControl.control.elapsedTime;

        if (GameControl.control.CurrentSessionData[SessionDataIndex].Rating > 0)
            GameControl.control.CurrentSessionData[SessionDataIndex + 1].Unlocked = true;

        GameControl.control.updateSessionData(SessionDataIndex);

        SaveFile file = SaveFile.Load(false, false);

        // A saved scene has its slot overwritten and the next level placed after it, or appended
        // when the scene is last. An unsaved scene or an empty file gets both entries appended.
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

        OnlineClass.control.WWWSendSessionForm(GameControl.control.currentLevel);

        // Victory Mark
        wHitboard = Hitboard.GetComponent<RectTransform>().sizeDelta.x;
        totalTargetHit = GameControl.control.playerHits;
        // With no hits, marks are skipped and the bonus line starts after 0.3 s.
        if (totalTargetHit > 0)
        {
            StartCoroutine(popVictoryMark(0, startScore));
        }
        else
        {
            StartCoroutine("stepupcount_bonus", .3f);
        }

    }

    /// <summary>
    /// Places mark i across the board width, adds that type's points, then restarts itself after
    /// popSpeed until every hit has a mark.
    /// </summary>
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
            // For a width of 400 with 5 hits, marks sit at -200, -100, 0, 100, 200; a single hit
            // sits at 0.
            xpos = (wHitboard / (totalTargetHit - 1)) * i - (wHitboard / 2);
        }

        //Pick the first victory mark type that still has hits left, skipping type 1
        int markType = 0;
        for (int j = 0; j < typeCount.Length; j++)
        {
            if ((j != 1) && (typeCount[j] > 0))
            {
                typeCount[j]--;
                markType = j;
                break;
            }
        }
        // When every count is used up, markType stays 0, so extra hits get type 0 marks. With {2,
        // 0, 1} and 4 hits, the types are 0, 0, 2, 0.
        GameObject targetobject = Instantiate(Victorymark[markType], Vector3.zero, Quaternion.identity);

        targetobject.transform.SetParent(Hitboard.transform);
        targetobject.transform.localPosition = new Vector3(xpos, 0, 0);
        targetobject.transform.localScale = new Vector3(.8f, .8f, 1f);
        targetobject.transform.localRotation = Quaternion.identity;

        int amount = 0;
        // Type 0 adds tomato_normal's points; every other type adds the sum of pepper_normal and
        // pepper_angry.
        if (markType == 0)
        {
            amount = GameControl.control.increaseScore("tomato_normal", false);
        }
        else
        {
            amount = GameControl.control.increaseScore("pepper_normal", false) + GameControl.control.increaseScore("pepper_angry", false);
        }

        countup_single(amount);

        i++;
        if (i < totalTargetHit)
        {
            StartCoroutine(popVictoryMark(i, popSpeed));
        }
        else
        {
            // Follows the last mark after a shorter 0.2 s pause.
            StartCoroutine("stepupcount_bonus", .2f);
        }

    }

    /// <summary>
    /// Runs every countSpeed seconds from totalscore's InvokeRepeating. Each tick adds targetScore
    /// * countStep, rounded up; for example, 8000 * .001 adds 8 per tick.
    /// </summary>
    void countup()
    {
        if (!stopCount)
        {
            displayedScore += targetScore * countStep;
            displayedScore = Mathf.CeilToInt(displayedScore);

            // On reaching the target, the overshoot is clamped, the repeat is cancelled and the
            // loop sound is swapped for a single tick. The rating from OnEnable then decides
            // whether continue is offered.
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
                    continueButton.SetActive(false);
                    restartButton.SetActive(true);
                }
            }
            starState();
            ScoreText.text = displayedScore.ToString();

        }
    }

    /// <summary>
    /// Adds one mark's points at once and checks whether that crossed a star tier.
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

        // Whatever the final playerScore exceeds the points counted through the marks by; for
        // example, 6000 - 2200 = 3800.
        float bonusscore = GameControl.control.playerScore - displayedScore;
        BonusText.text = bonusscore.ToString();

        Invoke("totalscore", .5f);
    }

    /// <summary>
    /// Reached half a second after the bonus line; sets the target and starts the looping count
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

        // Elapsed seconds as minutes:seconds; for example, 125.7 s shows as 02:05.
        TimeText.text = string.Format("{0:00}:{1:00}",
            Mathf.Floor(GameControl.control.elapsedTime / 60),
            Mathf.Floor(GameControl.control.elapsedTime % 60));
    }

    /// <summary>
    /// Uses the final playerScore, not the displayed one, so the title and the saved rating are
    /// fixed before any counting. Rating can fall after a weaker run, and "Try Again" adds to no
    /// star counter.
    /// </summary>
    public void updateScoreTitle()
    {
        string textToDisplay;

        //Save Scores
        if(GameControl.control.playerScore >= GameControl.control.levelScoreTierMax[GameControl.control.currentLevel, 2])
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
    /// Each threshold check overwrites stageToReach, so the highest tier met by displayedScore
    /// wins, provided the thresholds rise in order.
    /// </summary>
    public void starState()
    {
        int stageToReach = 0;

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

        // Tiers only rise. Only the tier reached fires its event, so a jump from 0 to 3 activates
        // only StarEvent[2].
        if (stageToReach > currentstarstate)
        {
            currentstarstate = stageToReach;
            Debug.Log("StarState: " + currentstarstate);
            anim.SetInteger("StarAnimationState", currentstarstate);

            if (StarEvent[stageToReach - 1])
            {
                StarEvent[stageToReach - 1].SetActive(true);
            }
        }
    }

}
