/*
 * Builds the end-of-level score screen and records the finished level. On enable it finds this
 * level's session entry by scene name, lays out one mark per target on Hitboard, and rates the run
 * against three score tiers. It also counts the finish and play time, unlocks the next entry when
 * rated, saves both entries and sends the session form. A timed chain follows: stepupcount
 * animates each hit target and adds its score, stepupcount_bonus shows the remainder as bonus, and
 * countup ticks to the final score. starState advances the star animator as tiers are crossed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using System.Collections.Generic;

public class ScoreTotalingL1 : MonoBehaviour
{

 	/// <summary>
 	/// Used as the delay in seconds before the first target is processed, passed as stepupcount's
 	/// delayStart.
 	/// </summary>
 	public float startScore;

    private float displayedScore;
    private float targetScore;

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

    private AudioSource countAS;

	public GameObject Hitboard;
	public GameObject Victorymark;

	public float vicotrymarkDelay = 0.1f;
	public float countSpeed  =0.01f;
	/// <summary>
	/// Share of the final score added per countup tick; the default 0.01 adds about 1% of the
	/// target every countSpeed interval.
	/// </summary>
	public float countStep  =0.01f;
 
    public int[] targetTypeOrder;
    public bool[] targetTypeHitStatus;
    public int targetTotal;
	private Sprite[] targetTypeSprite;
	private string[] targetTypeName;

    private int animStage;


    public GameObject[] StarEvent;

    /// <summary>
    /// Highest star count reached so far on this screen; it starts at 0 and only rises.
    /// </summary>
    private int currentstarstate; 

    private Animator anim;


    private int SessionDataIndex;


	// Use this for initialization
	void OnEnable () 
	{
		Time.timeScale = 1;

        int sceneSaveDataIndex = 0;
        string sceneName = ScreenManager.control.levelList[GameControl.control.currentLevel].levelSceneName;
        // Scans every entry without breaking, so if several share the scene name the last one
        // wins. With no match, SessionDataIndex keeps its previous value, which is 0 on first use.
        for (int i=0; i< GameControl.control.CurrentSessionData.Count;i++){
                if (GameControl.control.CurrentSessionData[i].levelSceneName == sceneName){
                    SessionDataIndex = i;
                }
        }

        targetTypeOrder = Level01Control.control.targetTypeOrderF;
        targetTypeHitStatus = Level01Control.control.targetTypeHitStatusF;
		targetTotal = Level01Control.control.targetTypeOrderF.Length;
		targetTypeSprite = Level01Control.control.targetTypeSpritesF;
		targetTypeName =Level01Control.control.targetTypeNameF;

     
        anim = GetComponent<Animator>();

        // Slots 0–9 form a row at x = -225 + 50*i, spanning -225 to 225. Slots from 10 on start a
        // second row at y -50, so slot 12 sits at (-125, -50).
        for (int i=0; i<targetTotal; i++){
			float posx =0;
			float posz =0;
			if(i<10){
				posx =-225+i*50;
				posz =0;
			}else if (i>=10){
				posx =-225+(i-10)*50;
				posz =-50;
			}
			GameObject iClone = Instantiate(Victorymark, Vector3.zero, Quaternion.identity);
			// Clones are parented in slot order, and stepupcount finds a target's mark with
			// GetChild(index), so Hitboard's child order must line up with the slots.
			iClone.transform.parent = Hitboard.transform;
			iClone.transform.localPosition = new Vector3(posx,posz,-8.8f);
			iClone.transform.localScale = new Vector3(48,1,48);
			iClone.transform.localRotation = Quaternion.Euler(-90,0,0);
			iClone.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite= targetTypeSprite[targetTypeOrder[i]];
        }

        // updateScoreTitle sets Rating first, which the unlock check just below and the
        // continue-button choice in countup both read.
        updateScoreTitle();
               GameControl.control.CurrentSessionData[SessionDataIndex].levelFinishes ++;
        GameControl.control.CurrentSessionData[SessionDataIndex].TotalTimePlayed +=GameControl.control.elapsedTime;

        if(GameControl.control.CurrentSessionData[SessionDataIndex].Rating>0){
            // Needs an entry at SessionDataIndex + 1; the save code below also writes that
            // following entry in every branch.
            GameControl.control.CurrentSessionData[SessionDataIndex+1].Unlocked=true;
        }

        GameControl.control.updateSessionData(SessionDataIndex);
 
              SaveFile currentSaveData = SaveFile.Load(false, false);   
             if(currentSaveData.SaveDataList.Count>0) {   
                 
                 // When found, this level and the next are both overwritten, the next appended if
                 // the save ends at this level. Otherwise both are appended.
                 sceneSaveDataIndex = currentSaveData.getSceneIndex(sceneName);

                 if(sceneSaveDataIndex>=0){
                    currentSaveData.SaveDataList[sceneSaveDataIndex] =GameControl.control.CurrentSessionData[SessionDataIndex];
                    if (sceneSaveDataIndex+1 < currentSaveData.SaveDataList.Count) currentSaveData.SaveDataList[sceneSaveDataIndex+1] =GameControl.control.CurrentSessionData[SessionDataIndex+1];
                    else currentSaveData.SaveDataList.Add(GameControl.control.CurrentSessionData[SessionDataIndex+1]);

                  }else  {
                    currentSaveData.SaveDataList.Add(GameControl.control.CurrentSessionData[SessionDataIndex]);
                    currentSaveData.SaveDataList.Add(GameControl.control.CurrentSessionData[SessionDataIndex+1]);
                }

            } else {
                currentSaveData.SaveDataList.Add(GameControl.control.CurrentSessionData[SessionDataIndex]);
                currentSaveData.SaveDataList.Add(GameControl.control.CurrentSessionData[SessionDataIndex+1]);

            }

            currentSaveData.Save();   


            OnlineClass.control.WWWSendSessionForm(GameControl.control.currentLevel);


		 GameControl.control.bgmSource.Stop();

		countAS = GetComponent<AudioSource>();

		countAS.PlayOneShot(startSound);
        stopCount = false;
        targetScore=0;

  		StartCoroutine(stepupcount( 0, startScore));

  	}

    /// <summary>
    /// Handles one slot, then starts a fresh coroutine for the next with no delay, so slots run in
    /// order and only hit slots pause for vicotrymarkDelay. After the last slot, stepupcount_bonus
    /// follows 0.5 s later.
    /// </summary>
    IEnumerator stepupcount(int index, float delayStart)
    {

        if (delayStart > 0)
        {
            yield return new WaitForSeconds(delayStart);
        }


        if (targetTypeHitStatus[index])
        {
            Hitboard.transform.GetChild(index).GetComponent<Animator>().enabled = true;
            Hitboard.transform.GetChild(index).GetComponent<Animator>().Play("Victorymark");
            int amount = GameControl.control.increaseScore(targetTypeName[targetTypeOrder[index]], false);
            countup_single(amount);


            yield return new WaitForSeconds(vicotrymarkDelay);

        }


        index++;
        if (index < targetTotal)
        {
            StartCoroutine(stepupcount(index, 0f));
        }
        else
        {
            StartCoroutine(stepupcount_bonus(index, 0.5f));

        }

    }

  	/// <summary>
  	/// Fixes the count-up target at playerScore and starts ticking every countSpeed seconds. If the
  	/// count has already finished, only the time text is refreshed.
  	/// </summary>
  	public void totalscore() {
       targetScore = GameControl.control.playerScore;

        if (!stopCount)
        {
            countAS.clip = countSoundLoop;
            countAS.Play();
          	InvokeRepeating("countup", 0.0f, countSpeed);

        }

  		TimeText.text = string.Format("{0:00}:{1:00}", Mathf.Floor(GameControl.control.elapsedTime/60), Mathf.Floor(GameControl.control.elapsedTime%60F));



    }


    void countup(){
        if (!stopCount)
        {

            // Adds a fixed share of the target and rounds up, continuing from the per-target sum:
            // target 480, displayed 300 and countStep 0.01 give 304.8 → 305, then 309.8 → 310. On
            // reaching or passing the target it cancels the repeat and snaps to the exact target.
            displayedScore += (targetScore * countStep);
            displayedScore = Mathf.CeilToInt(displayedScore);

            if (displayedScore >= targetScore)
            {
                CancelInvoke("countup");
                displayedScore = targetScore;
                stopCount = true;
                countAS.Stop();
                countAS.PlayOneShot(countSoundSingle);
                TitleText.enabled = true;

                // The Rating set by updateScoreTitle decides whether continue appears beside
                // restart.
                if (GameControl.control.CurrentSessionData[SessionDataIndex].Rating > 0)             {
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


    void countup_single(int amount)
    {

        displayedScore +=amount;

        countAS.Stop();
        countAS.PlayOneShot(countSoundSingle);
        starState();
        ScoreText.text = displayedScore.ToString();
    }



    IEnumerator stepupcount_bonus(int index, float delayStart)
    {

        if (delayStart > 0)
        {
            yield return new WaitForSeconds(delayStart);
        }

        countAS.Stop();
        countAS.PlayOneShot(countSoundSingle);

        // By now displayedScore holds the sum of the per-target amounts, so the bonus is the part
        // of playerScore they did not cover: 480 total minus 300 from targets shows 180.
        float bonusscore = GameControl.control.playerScore - displayedScore;

        BonusText.text = bonusscore.ToString();
        Invoke("totalscore", 0.5f);
    }



  	/// <summary>
  	/// Checks the highest tier first, so each run gets exactly one title and increments at most one
  	/// star counter. With tiers 100/200/300, a score of 250 gets EXCELLENT!, Rating 2 and
  	/// level2Star + 1; below 100 it gets Rating 0 and no counter.
  	/// </summary>
  	public void updateScoreTitle() {

        string scoreTitle;

        if (GameControl.control.playerScore >= GameControl.control.levelScoreTierMax[GameControl.control.currentLevel, 2]) {
             scoreTitle="PERFECT!";

                GameControl.control.CurrentSessionData[SessionDataIndex].Rating =3;
                GameControl.control.CurrentSessionData[SessionDataIndex].level3Star ++;


        } else if (GameControl.control.playerScore >= GameControl.control.levelScoreTierMax[GameControl.control.currentLevel, 1]) {
             scoreTitle="EXCELLENT!"; 
                GameControl.control.CurrentSessionData[SessionDataIndex].Rating =2;
                GameControl.control.CurrentSessionData[SessionDataIndex].level2Star ++;

                
       } else if (GameControl.control.playerScore >= GameControl.control.levelScoreTierMax[GameControl.control.currentLevel, 0]) {
             scoreTitle="GOOD JOB!"; 
                GameControl.control.CurrentSessionData[SessionDataIndex].Rating =1;
                GameControl.control.CurrentSessionData[SessionDataIndex].level1Star ++;

        } else {
             scoreTitle="Try Again!";
                GameControl.control.CurrentSessionData[SessionDataIndex].Rating =0;

        }
           TitleText.text= scoreTitle;   
  	}


    public void starState()
    {

        int starstate = 0;

                if (displayedScore >= GameControl.control.levelScoreTierMax[GameControl.control.currentLevel, 0])
             {
                starstate = 1;

            }

                if (displayedScore >= GameControl.control.levelScoreTierMax[GameControl.control.currentLevel, 1])
             {
                 starstate = 2;
            }

                if (displayedScore >= GameControl.control.levelScoreTierMax[GameControl.control.currentLevel, 2])
            {
                 starstate = 3;
            }

        // Only a rise is acted on, so the animator never steps back. A tick that jumps from 0
        // straight to 3 stars sets the animator to 3 and activates only StarEvent[2].
        if (starstate > currentstarstate)
        {
            currentstarstate = starstate;
            Debug.Log("StarState: " +currentstarstate);
            anim.SetInteger("StarAnimationState", currentstarstate);

            // Unity's object check skips unassigned or destroyed slots; the array needs at least
            // three entries.
            if (StarEvent[starstate - 1])
            {
                StarEvent[starstate - 1].SetActive(true);

            }


        }
    }

}
