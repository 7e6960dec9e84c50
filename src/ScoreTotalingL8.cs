/*
 * Runs the results screen for a level with a normal finish and an event finish, chosen by
 * Level08Control's eventFlag. A normal finish unlocks the next level, passes a hit bonus that
 * shrinks with type-3 hits to increaseScoreBonus, rates the score, records and saves the session,
 * and sends it online. It then counts in stages: tomato hits, pepper hits, the remaining bonus,
 * the hit bonus when Bonus2Text is set, and a repeating countup to playerScore. An event finish
 * only plays the start sound and swaps to the event canvas. A rewarded-video button hides the
 * normal canvas and shows the power-up canvas once the ad status reports back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using System.Xml.Serialization;


public class ScoreTotalingL8 : MonoBehaviour {

	
	//internal
	float displayedScore;
	float targetScore;
	/// <summary>
	/// Hit bonus worked out in OnEnable. It is kept so stepupcount_bonus can leave it out of the
	/// plain bonus and stepupcount_bonus2 can show it alone. It stays 0 when Bonus2Text is not set.
	/// </summary>
	int bonus2;

	//External
	public GameObject normalFinishCanvas;
	public GameObject eventFinishCanvas;
	public GameObject powerupFinishCanvas;


	/// <summary>
	/// Button groups swapped by countup: the normal set with at least one star, the alternate set
	/// otherwise.
	/// </summary>
	public GameObject buttonSet_Normal;
	public GameObject buttonSet_Alt;

	public GameObject restartButton;
	public GameObject continueButton;
	public Text HitText;
	/// <summary>
	/// Running count of pepper steps, written by stepVictoryMark2.
	/// </summary>
	public Text HitText2;
	public Text TitleText;
	public Text ScoreText;
	public Text BonusText;
	public Text TimeText;

	public Text Bonus2Text;

	public float startScore = 1.5f;
	public float countSpeed = 0.1f;
	public float countStep = 0.001f;
	public float popSpeed = 0.1f;
	public bool stopCount;

	//Sounds
	public AudioClip startSound;
	public AudioClip countSoundLoop;
	public AudioClip countSoundSingle;
	AudioSource countAS;

	//Victory Display Objects
	public GameObject Hitboard;
	public GameObject Victorymark;
	int totalTargetHit;

	int animStage;

	//Star Animation
	public GameObject[] StarEvent;
	int currentstarstate;
	Animator anim;

	/// <summary>
	/// Index of this level's entry in CurrentSessionData; it stays 0 on the event path, which never
	/// searches for it.
	/// </summary>
	int SessionDataIndex=0;

	/// <summary>
	/// Rating worked out against the event thresholds; unlike the normal path, it is kept here and
	/// not in the session data.
	/// </summary>
	public int tempRating;
	public bool newHighscore;

	// Use this for initialization
	void OnEnable () {

		// Resets timeScale so the scaled-time waits in the coroutines below can run.
		Time.timeScale = 1.0f;
	


		GameControl.control.bgmSource.Stop();

		// Event finishes skip rating, saving and counting, and only swap canvases.
		if(!Level08Control.control.eventFlag){


			normalFinishCanvas.SetActive(true);
			eventFinishCanvas.SetActive(false);


			int IndexReplace = 0;
			string sceneName = ScreenManager.control.levelList[GameControl.control.currentLevel].levelSceneName;

			// The last match wins; with none, the index stays 0 even though the next line unlocks
			// the entry after it.
			for(int i=0;i<GameControl.control.CurrentSessionData.Count;i++){
				if(GameControl.control.CurrentSessionData[i].levelSceneName == sceneName){
					SessionDataIndex= i;
				}
			}

			//Force Unlock Next Level
			GameControl.control.CurrentSessionData[SessionDataIndex+1].Unlocked = true;

			countAS = GetComponent<AudioSource>();
			countAS.PlayOneShot(startSound);

			stopCount = false;
			anim = GetComponent<Animator>();

			if(Bonus2Text){
				// Each type-3 hit takes 3000 off a 15000 base: two hits leave 9000 and five leave
				// 0, while six give -3000, which is reset to 0 and not passed on.
				int basehitbonus = 15000;
				int minusmultiplier = 3000;
				bonus2 = basehitbonus-(minusmultiplier*GameControl.control.playerHitType[3]);
				if(bonus2<0){
					bonus2=0;
				}else{
					GameControl.control.increaseScoreBonus(bonus2);
				}
				Debug.Log("Hit Bonus: "+bonus2);
			}
				

			// Runs after the hit bonus is handed to increaseScoreBonus, so the rating reads
			// playerScore after that call.
			updateScoreTitle();
			GameControl.control.CurrentSessionData[SessionDataIndex].levelFinishes++;
			GameControl.control.CurrentSessionData[SessionDataIndex].TotalTimePlayed += GameControl.control.elapsedTime;
			if(GameControl.control.CurrentSessionData[SessionDataIndex].Rating>0){
				GameControl.control.CurrentSessionData[SessionDataIndex+1].Unlocked = true;
			}
			GameControl.control.updateSessionData(SessionDataIndex);


			SaveFile CurrentSave = SaveFile.Load(false, false);
			// An empty save stores this entry and the next. A matched scene also overwrites the
			// following slot, or appends it where the save ends.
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


			// playerHits only decides whether the hit steps run; the tomato and pepper steps count
			// against playerHitType[0] and [2].
			totalTargetHit = GameControl.control.playerHits;

			if(totalTargetHit>0){
				StartCoroutine(stepVictoryMark(0, startScore));
			}else{
				StartCoroutine(stepupcount_bonus(0.3f));
			}
		}else{
			// The event path takes the AudioSource here too, because the branch that normally sets
			// it is skipped.
			countAS = GetComponent<AudioSource>();
			countAS.PlayOneShot(startSound);

			normalFinishCanvas.SetActive(false);
			eventFinishCanvas.SetActive(true);
		}
	}


	/// <summary>
	/// The amount is fetched on every pass but only added while i is below the tomato count; the
	/// pass that reaches the count moves on to the pepper chain instead. With two tomato hits,
	/// passes 0 and 1 add and pass 2 switches.
	/// </summary>
	IEnumerator stepVictoryMark(int i, float startDelay){
		
		yield return new WaitForSeconds(startDelay);

		countAS.Stop();
		countAS.PlayOneShot(countSoundSingle);

		int amount = GameControl.control.increaseScore("tomato_normal",false);


		if(i<GameControl.control.playerHitType[0]){
			countup_single(amount);
			i++;
			HitText.text = i+"";
			StartCoroutine(stepVictoryMark(i, popSpeed));
		}else{
			StartCoroutine(stepVictoryMark2(0, popSpeed));
		}

	}

	/// <summary>
	/// Same pattern for peppers: each step adds both pepper values together and counts against
	/// playerHitType[2], and the final pass hands on to the bonus step.
	/// </summary>
	IEnumerator stepVictoryMark2(int i, float startDelay){
		
		yield return new WaitForSeconds(startDelay);

		countAS.Stop();
		countAS.PlayOneShot(countSoundSingle);

		int amount = GameControl.control.increaseScore("pepper_angry",false) + GameControl.control.increaseScore("pepper_normal",false);


		if(i<GameControl.control.playerHitType[2]){
			countup_single(amount);
			i++;
			HitText2.text = i+"";
			StartCoroutine(stepVictoryMark2(i, popSpeed));
		}else{
			StartCoroutine(stepupcount_bonus(0.3f));
		}

	}

	void countup(){

		if(!stopCount){

			// Ceil keeps each tick whole, so from a whole value a tick adds at least 1.
			displayedScore += targetScore*countStep;
			displayedScore = Mathf.CeilToInt(displayedScore);


			// On reaching the target the code clamps, stops the loop, shows the title, and picks
			// the button set by whether Rating earned a star.
			if(displayedScore >= targetScore){
				CancelInvoke("countup");
				displayedScore = targetScore;
				stopCount = true;
				countAS.Stop();
				countAS.PlayOneShot(countSoundSingle);

				TitleText.enabled = true;

				if(GameControl.control.CurrentSessionData[SessionDataIndex].Rating>0){
					GameControl.control.CurrentSessionData[SessionDataIndex+1].Unlocked = true;

					buttonSet_Normal.SetActive(true);
					buttonSet_Alt.SetActive(false);

					continueButton.SetActive(true);
					restartButton.SetActive(true);
				}else{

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

		// bonus2 is removed here because it has its own line: 20000 with 12000 from hits and a
		// 3000 hit bonus shows 5000.
		float bonusscore = GameControl.control.playerScore-displayedScore-bonus2;

		BonusText.text = bonusscore.ToString();

		// With Bonus2Text, the hit bonus is shown as one more step before counting; without it,
		// counting starts after 0.5 s.
		if(Bonus2Text){
			StartCoroutine(stepupcount_bonus2(0.3f));
		}else{
		Invoke("totalscore",0.5f);
		}
		
	}

	IEnumerator stepupcount_bonus2(float delayStart){
		if(delayStart>0){
			yield return new WaitForSeconds(delayStart);
		}


		countAS.Stop();
		countAS.PlayOneShot(countSoundSingle);

		// Shows bonus2, which is 0 when the bonus worked out negative.
		Bonus2Text.text = bonus2.ToString();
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

		// Elapsed seconds as mm:ss: 95.4 gives 01:35.
		TimeText.text = string.Format("{0:00}:{1:00}", Mathf.Floor(GameControl.control.elapsedTime/60), Mathf.Floor(GameControl.control.elapsedTime%60));
				
	}

	public void updateScoreTitle(){

		string scoreTitle;
		// Normal finishes rate against the level's tier table and write to the session data.
		// Events rate against the star thresholds of EventSessionData[0], only set tempRating, and
		// add to no star counter.
		if(!Level08Control.control.eventFlag){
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
		}else{
			

			if(GameControl.control.playerScore>=GameControl.control.EventSessionData[0].star3){
				scoreTitle = "PERFECT!";
				tempRating = 3;
			}else if(GameControl.control.playerScore>=GameControl.control.EventSessionData[0].star2){
				scoreTitle = "EXCELLENT!";
				tempRating = 2;
			}else if(GameControl.control.playerScore>=GameControl.control.EventSessionData[0].star1){
				scoreTitle = "GOOD JOB!";
				tempRating = 1;
			}else{
				scoreTitle = "Try Again!";
				tempRating = 0;
			}
		}
		TitleText.text = scoreTitle;
	}

	public void starState(){
		// Picks the same threshold source as updateScoreTitle, so the stars match the title.
		int starstate=0;
		if(!Level08Control.control.eventFlag){
			if(displayedScore>=GameControl.control.levelScoreTierMax[GameControl.control.currentLevel,0]){
				starstate=1;
			}

			if(displayedScore>=GameControl.control.levelScoreTierMax[GameControl.control.currentLevel,1]){
				starstate=2;
			}

			if(displayedScore>=GameControl.control.levelScoreTierMax[GameControl.control.currentLevel,2]){
				starstate=3;
			}
		}else{
			if(displayedScore>=GameControl.control.EventSessionData[0].star1){
				starstate=1;
			}

			if(displayedScore>=GameControl.control.EventSessionData[0].star2){
				starstate=2;
			}

			if(displayedScore>=GameControl.control.EventSessionData[0].star3){
				starstate=3;
			}

		}

		// Star state only rises; StarEvent needs three slots, and an empty slot is skipped.
		if(starstate>currentstarstate){
				currentstarstate = starstate;
			Debug.Log("StarState: "+currentstarstate);
				anim.SetInteger("StarAnimationState",currentstarstate);
			if(StarEvent[starstate-1]){
				StarEvent[starstate-1].SetActive(true);
			}
		}
	}

	/// <summary>
	/// buttonLock blocks a second press while an ad is starting. The status is cleared first so the
	/// wait below only ends on a new report.
	/// </summary>
	public void ShowRewardedVideo(){
		if(!GameControl.control.buttonLock){
			GameControl.control.buttonLock=true;
			UnityAds.control.unityAdStatus=0;
			UnityAds.control.ShowRewardedVideo ();

			normalFinishCanvas.SetActive(false);

			StartCoroutine(checkUnityAdStatus());
		}

	}

	IEnumerator checkUnityAdStatus(){
		// The lock is released as soon as the coroutine starts, since StartCoroutine runs it up to
		// its first yield at once.
		GameControl.control.buttonLock=false;

		// Polls every 0.25 s until the ad code sets a status of 1 or more, then clears it and
		// shows the power-up canvas.
		while(UnityAds.control.unityAdStatus<1){
			yield return new WaitForSeconds(0.25f);
		}

		UnityAds.control.unityAdStatus=0;
		powerupFinishCanvas.SetActive(true);
	}





}
