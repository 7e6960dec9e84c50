/*
 * Runs the results screen for a level where only hits of the first type are counted. On enable it
 * always unlocks the next level, rates the score against three tiers, records the finish in the
 * session list, stores this entry and the next one in the save file, and sends the session online.
 * The count then runs in stages. stepVictoryMark adds one hit's value per step and shows the
 * running hit count, stepupcount_bonus shows the rest of playerScore as bonus, and totalscore
 * starts a repeating countup that climbs to playerScore and shows the buttons. starState raises
 * the star animation as the displayed score passes each tier.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using System.Xml.Serialization;


public class ScoreTotalingL7 : MonoBehaviour {

	
	//internal
	float displayedScore;
	float targetScore;

	//External
	public GameObject restartButton;
	public GameObject continueButton;
	/// <summary>
	/// Shows how many hits have been counted so far; stepVictoryMark writes it on each step.
	/// </summary>
	public Text HitText;
	public Text TitleText;
	public Text ScoreText;
	public Text BonusText;
	public Text TimeText;

	/// <summary>
	/// Delay in seconds before the first counted hit; popSpeed spaces the following ones.
	/// </summary>
	public float startScore = 1.5f;
	public float countSpeed = 0.1f;
	/// <summary>
	/// Share of targetScore added per countup tick, once every countSpeed seconds: a 20000 target
	/// at 0.001 adds 20 every 0.1 s.
	/// </summary>
	public float countStep = 0.001f;
	public float popSpeed = 0.1f;
	/// <summary>
	/// Set once countup reaches its target; it also stops totalscore from starting another
	/// repeating countup.
	/// </summary>
	public bool stopCount;

	//Sounds
	public AudioClip startSound;
	public AudioClip countSoundLoop;
	public AudioClip countSoundSingle;
	AudioSource countAS;

	//Victory Display Objects
	public GameObject Hitboard;
	public GameObject Victorymark;
	/// <summary>
	/// Board width from its RectTransform, used by popVictoryMark to spread marks across the board.
	/// </summary>
	float wHitboard;
	int totalTargetHit;

	int animStage;

	//Star Animation
	public GameObject[] StarEvent;
	int currentstarstate;
	Animator anim;

	/// <summary>
	/// Position in CurrentSessionData of this level's entry; later code also reads the entry after
	/// it.
	/// </summary>
	int SessionDataIndex=0;

	// Use this for initialization
	void OnEnable () {
		

		// Resets timeScale so the scaled-time waits and Invoke delays below can run.
		Time.timeScale = 1.0f;
		int IndexReplace = 0;
		string sceneName = ScreenManager.control.levelList[GameControl.control.currentLevel].levelSceneName;

		// The last entry with a matching scene name wins; with no match the index stays 0.
		for(int i=0;i<GameControl.control.CurrentSessionData.Count;i++){
			if(GameControl.control.CurrentSessionData[i].levelSceneName == sceneName){
				SessionDataIndex= i;
			}
		}

		//Force Unlock Next Level
		GameControl.control.CurrentSessionData[SessionDataIndex+1].Unlocked = true;
		GameControl.control.bgmSource.Stop();


		countAS = GetComponent<AudioSource>();
		countAS.PlayOneShot(startSound);

		stopCount = false;
		anim = GetComponent<Animator>();


		// Sets Rating before the check below reads it.
		updateScoreTitle();

		GameControl.control.CurrentSessionData[SessionDataIndex].levelFinishes++;
		GameControl.control.CurrentSessionData[SessionDataIndex].TotalTimePlayed += GameControl.control.elapsedTime;
		if(GameControl.control.CurrentSessionData[SessionDataIndex].Rating>0){
			GameControl.control.CurrentSessionData[SessionDataIndex+1].Unlocked = true;
		}
		GameControl.control.updateSessionData(SessionDataIndex);


		SaveFile CurrentSave = SaveFile.Load(false, false);
		// An empty save stores this entry and the next. A matched scene also overwrites the
		// following slot with the next level's entry, or appends it where the save ends.
		if(CurrentSave.SaveDataList.Count>0){
			IndexReplace = CurrentSave.getSceneIndex(sceneName);
			if(IndexReplace>=0){
				CurrentSave.SaveDataList[IndexReplace] = GameControl.control.CurrentSessionData[SessionDataIndex];
				if (IndexReplace+1 < CurrentSave.SaveDataList.Count) CurrentSave.SaveDataList[IndexReplace+1] = GameControl.control.CurrentSessionData[SessionDataIndex+1];
				else CurrentSave.SaveDataList.Add(GameControl.control.CurrentSessionData[SessionDataIndex+1]);
			}else{
				CurrentSave.SaveDataList.Add(GameControl.control.CurrentSessionData[SessionDataIndex]);
				CurrentSave.SaveDataList.Add(GameControl.control.CurrentSessionData[SessionDataIndex+1]);
			}
		}else{
			CurrentSave.SaveDataList.Add(GameControl.control.CurrentSessionData[SessionDataIndex]);
			CurrentSave.SaveDataList.Add(GameControl.control.CurrentSessionData[SessionDataIndex+1]);
		}

		CurrentSave.Save();

		OnlineClass.control.WWWSendSessionForm(GameControl.control.currentLevel);


		//PREPARE AND INITIALIZE VICTORY MARK DISPLAY
		wHitboard = Hitboard.GetComponent<RectTransform>().sizeDelta.x;
		// Only hits of type 0 are counted here; other types never add a step.
		totalTargetHit = GameControl.control.playerHitType[0];

		if(totalTargetHit>0){
			StartCoroutine(stepVictoryMark(0, startScore));
		}else{
			// With no counted hits, the code goes straight to the bonus step, which then shows all
			// of playerScore.
			StartCoroutine(stepupcount_bonus(0.3f));
		}

	}

	
	/// <summary>
	/// Chained coroutine that places mark i, adds one tomato value, and schedules mark i+1 after
	/// popSpeed, ending in the bonus step.
	/// </summary>
	IEnumerator popVictoryMark(int i, float startDelay){

		yield return new WaitForSeconds(startDelay);


		float xpos;
		if(totalTargetHit==1){
			xpos=0;
		}else{
			// Spreads marks across the full board width: for width 300 and three hits, x is -150,
			// 0 and 150. One hit sits at the centre, avoiding a divide by zero.
			xpos = wHitboard/(totalTargetHit-1)*i - wHitboard/2;
		}


		GameObject targetobject = Instantiate(Victorymark,Vector3.zero,Quaternion.identity);
		targetobject.transform.SetParent(Hitboard.transform);
		targetobject.transform.localPosition = new Vector3(xpos,0,0);
		// sortingOrder 51 + i draws each new mark above the ones before it.
		targetobject.transform.localScale = new Vector3(25f,25,1);
		targetobject.transform.localRotation = Quaternion.identity;
		targetobject.GetComponent<SpriteRenderer> ().sortingOrder = 51 + i;

		int amount = GameControl.control.increaseScore("tomato_normal",false);


		countup_single(amount);
		i++;

		if(i<totalTargetHit){
			StartCoroutine(popVictoryMark(i, popSpeed));
		}else{
			StartCoroutine(stepupcount_bonus(0.3f));
		}

	}


	/// <summary>
	/// Same chain as popVictoryMark but without spawning marks: each step adds one tomato value and
	/// writes the step count to HitText, so after the third step it reads 3.
	/// </summary>
	IEnumerator stepVictoryMark(int i, float startDelay){
		
		yield return new WaitForSeconds(startDelay);

		countAS.Stop();
		countAS.PlayOneShot(countSoundSingle);

		int amount = GameControl.control.increaseScore("tomato_normal",false);

		countup_single(amount);
		i++;
		HitText.text = i+"";

		// The last step hands on to the bonus step after 0.3 s.
		if(i<totalTargetHit){
			StartCoroutine(stepVictoryMark(i, popSpeed));
		}else{
			StartCoroutine(stepupcount_bonus(0.3f));
		}

	}

	void countup(){

		if(!stopCount){

			// Ceil turns fractional steps into whole numbers; from a whole value each tick adds at
			// least 1, so even a tiny countStep reaches the target.
			displayedScore += targetScore*countStep;
			displayedScore = Mathf.CeilToInt(displayedScore);


			// Overshoot is clamped to the target; Continue is offered only with at least one star,
			// and Restart always.
			if(displayedScore >= targetScore){
				CancelInvoke("countup");
				displayedScore = targetScore;
				stopCount = true;
				countAS.Stop();
				countAS.PlayOneShot(countSoundSingle);

				TitleText.enabled = true;

				if(GameControl.control.CurrentSessionData[SessionDataIndex].Rating>0){
					GameControl.control.CurrentSessionData[SessionDataIndex+1].Unlocked = true;
					continueButton.SetActive(true);
					restartButton.SetActive(true);
				}else{
					continueButton.SetActive(false);
					restartButton.SetActive(true);
				}
					
			}
			// Runs on every tick so the stars follow the climbing number.
			starState();
			ScoreText.text = displayedScore.ToString();
		}
	}

	void countup_single(int amount){
		displayedScore+=amount;
		countAS.Stop();
		countAS.PlayOneShot(countSoundSingle);
		starState();
		ScoreText.text = displayedScore.ToString();
	}

	IEnumerator stepupcount_bonus(float delayStart){
		if(delayStart>0){
			yield return new WaitForSeconds(delayStart);
		}


		countAS.Stop();
		countAS.PlayOneShot(countSoundSingle);

		// Bonus is playerScore minus what the hit steps added: 8000 with 6000 counted shows 2000.
		float bonusscore = GameControl.control.playerScore-displayedScore;

		BonusText.text = bonusscore.ToString();

		// Counting starts half a second after the bonus appears.
		Invoke("totalscore",0.5f);
		
	}

	//Invoke at 0.5f after "stepupcount_bonus"
	public void totalscore(){
		targetScore = GameControl.control.playerScore;
		if(!stopCount){
			countAS.clip = countSoundLoop;
			countAS.Play();
			InvokeRepeating("countup",0.0f,countSpeed);
		}

		// Minutes and seconds from elapsedTime: 61.2 gives 01:01.
		TimeText.text = string.Format("{0:00}:{1:00}", Mathf.Floor(GameControl.control.elapsedTime/60), Mathf.Floor(GameControl.control.elapsedTime%60));
				
	}

	public void updateScoreTitle(){
		string scoreTitle;
		// Highest tier first, so only the best tier reached sets Rating and adds one to its star
		// counter; below tier 0, Rating is 0 and no counter changes.
		if(GameControl.control.playerScore>=GameControl.control.levelScoreTierMax[GameControl.control.currentLevel,2]){
			scoreTitle = "PERFECT!";
			GameControl.control.CurrentSessionData[SessionDataIndex].Rating = 3;
			GameControl.control.CurrentSessionData[SessionDataIndex].level3Star++;
		}else if(GameControl.control.playerScore>=GameControl.control.levelScoreTierMax[GameControl.control.currentLevel,1]){
			scoreTitle = "EXCELLENT!";
			GameControl.control.CurrentSessionData[SessionDataIndex].Rating = 2;
			GameControl.control.CurrentSessionData[SessionDataIndex].level2Star++;
		}else if(GameControl.control.playerScore>=GameControl.control.levelScoreTierMax[GameControl.control.currentLevel,0]){
			scoreTitle = "GOOD JOB!";
			GameControl.control.CurrentSessionData[SessionDataIndex].Rating = 1;
			GameControl.control.CurrentSessionData[SessionDataIndex].level1Star++;
		}else{
			scoreTitle = "Try Again!";
			GameControl.control.CurrentSessionData[SessionDataIndex].Rating = 0;
		}

		TitleText.text = scoreTitle;
	}

	public void starState(){
		// Uses displayedScore rather than playerScore so the stars appear while the count climbs.
		int starstate=0;

			if(displayedScore>=GameControl.control.levelScoreTierMax[GameControl.control.currentLevel,0]){
				starstate=1;
			}

			if(displayedScore>=GameControl.control.levelScoreTierMax[GameControl.control.currentLevel,1]){
				starstate=2;
			}

			if(displayedScore>=GameControl.control.levelScoreTierMax[GameControl.control.currentLevel,2]){
				starstate=3;
			}
				
			// Only raises the star state. Index starstate-1 needs three StarEvent slots.
			if(starstate>currentstarstate){
					currentstarstate = starstate;
				Debug.Log("StarState: "+currentstarstate);
					anim.SetInteger("StarAnimationState",currentstarstate);
				if(StarEvent[starstate-1]){
					StarEvent[starstate-1].SetActive(true);
				}
			}
	}

}
