/*
 * Results panel that takes its rating from the scoreboard's animation stage instead of score
 * thresholds, always unlocks the next level and saves the session data. After startScore seconds
 * it counts the displayed score up to playerScore. totalscore starts a repeating countup, which
 * calls starState on each tick and reveals the title and buttons when the total is reached.
 * SessionDataIndex must resolve to this level and have an entry after it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreTotalingLT : MonoBehaviour {
    private float displayedScore;
    private float targetScore;
    public float startScore = 1.5f;
    public float countSpeed = 0.1f;
    public float countStep = 0.001f;

    public Text TitleText;
    public Text ScoreText;
    public GameObject RestartButton;
    public GameObject ContinueButton;
    public GameObject ScreenShotButton;

    public bool stopCount;
      public AudioClip startSound;
    public AudioClip countSoundLoop;
    public AudioClip countSoundSingle;
    private AudioSource countAS;

    private int animStage;

    public GameObject[] StarEvent;
    private int currentstarstate; //Current Star animation being played
    private Animator anim;
    public int SessionDataIndex;

    // Use this for initialization
    private void OnEnable() {
        // Restores normal time so the delayed Invoke of totalscore fires even if the game was
        // paused.
        Time.timeScale = 1;
        int dataEntryIndex = 0;

        //Locate SessionData index of this scene
        string thisScene = ScreenManager.control.levelList[GameControl.control.currentLevel].levelSceneName;

        // The last matching entry wins; if none match, the index keeps its previous value.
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

        //Set the right msg upon animation state change:
        animStage = ScoreTextUpdate.scoreboard.animStage;
        // Stages 3 and 4 both give PERFECT with rating 3, and any stage outside 1–4 falls back to
        // GOOD JOB with rating 1, so this panel never stores a rating of 0.
        switch (animStage) {
            case 1:
                TitleText.text = "GOOD JOB!";
                GameControl.control.CurrentSessionData[SessionDataIndex].Rating = 1;
                break;
            case 2:
                TitleText.text = "EXCELLENT!";
                GameControl.control.CurrentSessionData[SessionDataIndex].Rating = 2;
                break;
            case 3:
                TitleText.text = "PERFECT!";
                GameControl.control.CurrentSessionData[SessionDataIndex].Rating = 3;
                break;
            case 4:
                TitleText.text = "PERFECT!";
                GameControl.control.CurrentSessionData[SessionDataIndex].Rating = 3;
                break;
            default:
                TitleText.text = "GOOD JOB!";
                GameControl.control.CurrentSessionData[SessionDataIndex].Rating = 1;
                break;
        }

        // Unlocked regardless of rating, which needs an entry after SessionDataIndex.
        GameControl.control.CurrentSessionData[SessionDataIndex + 1].Unlocked = true;
        GameControl.control.updateSessionData(SessionDataIndex);

        SaveFile currentSavedSessionData = SaveFile.Load(false, false);
        // An existing entry for this scene is overwritten in place along with the slot after it,
        // which is appended if the list ends there. A scene not yet in the file, or an empty file,
        // gets both entries appended.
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

        // Counting starts after startScore seconds; displayedScore begins at 0 here, since nothing
        // is popped first.
        Invoke("totalscore", startScore);
    }

    public void totalscore() {
        targetScore = GameControl.control.playerScore;

        if (!stopCount) {
            countAS.clip = countSoundLoop;
            countAS.Play();

            InvokeRepeating("countup", 0, countSpeed); //("function to repeat", time to start the repeated task, seconds between repeats)
        }
    }

    private void countup() {
        if (!stopCount) {
            // Each tick adds targetScore * countStep, rounded up: with target 3000 and step 0.001
            // it gains 3 per tick and finishes after 1000 ticks.
            displayedScore += (targetScore * countStep);
            displayedScore = Mathf.CeilToInt(displayedScore);

            if (displayedScore >= targetScore) {
                CancelInvoke("countup");
                displayedScore = targetScore;
                stopCount = true;
                countAS.Stop();
                countAS.PlayOneShot(countSoundSingle);

                TitleText.enabled = true;
                // All three buttons appear once counting ends, whatever the rating.
                ContinueButton.SetActive(true);
                RestartButton.SetActive(true);
                ScreenShotButton.SetActive(true);
            }
            starState();
            ScoreText.text = displayedScore.ToString();
        }
    }

    /// <summary>
    /// Later checks override earlier ones, so the highest tier reached wins.
    /// </summary>
    public void starState() {
        int currentstar = 0;

        if (displayedScore >= GameControl.control.levelScoreTierMax[GameControl.control.currentLevel, 0]) {
            currentstar = 1;
        }

        if (displayedScore >= GameControl.control.levelScoreTierMax[GameControl.control.currentLevel, 1]) {
            currentstar = 2;
        }

        if (displayedScore >= GameControl.control.levelScoreTierMax[GameControl.control.currentLevel, 2]) {
            currentstar = 3;
        }

        // currentstarstate starts at 0 and only rises, so any star count passing this check is at
        // least 1 and currentstar - 1 is a valid index; zero stars never reach the animator.
        if (currentstar > currentstarstate) {
            currentstarstate = currentstar;
            Debug.Log("StarState: " + currentstarstate);
            anim.SetInteger("StarAnimationState", currentstarstate);

            if (StarEvent[currentstar - 1]) //Skip entries not manually set in array
            {
                StarEvent[currentstar - 1].SetActive(true);
            }
        }
    }
}
