/*
 * Runs the end-of-level results screen. On enable it rates the run against the level's three score
 * tiers, records the finish in the shared session list, writes this level's entry and the next
 * one's to the save file, and sends the session online. It then counts the score up in stages.
 * Each coroutine step places one hit mark on the board and adds that hit's value. A bonus step
 * shows whatever part of playerScore the hits did not cover. A repeating invoke then ticks the
 * display up to playerScore and shows the buttons, while starState raises the star animation after
 * each change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using System.Xml.Serialization;


public class ScoreTotalingL6 : MonoBehaviour {

	
	//internal
	float displayedScore;
	/// <summary>
	/// targetScore is the final total that countup climbs to; it stays 0 until totalscore sets it
	/// from playerScore.
	/// </summary>
	float targetScore;

	//External
	public GameObject restartButton;
	public GameObject continueButton;

	public Text TitleText;
	public Text ScoreText;
	public Text BonusText;
	public Text TimeText;

	/// <summary>
	/// startScore is used as the delay in seconds before the first mark appears; popSpeed is the
	/// delay between later marks.
	/// </summary>
	public float startScore = 1.5f;
	public float countSpeed = 0.1f;
	/// <summary>
	/// Fraction of targetScore added per countup tick: with a target of 12000 and 0.001, each tick
	/// adds 12.
	/// </summary>
	public float countStep = 0.001f;
	public float popSpeed = 0.1f;
	/// <summary>
	/// stopCount keeps totalscore from starting a second repeating countup and makes later ticks do
	/// nothing; OnEnable clears it.
	/// </summary>
	public bool stopCount;

	//Sounds
	public AudioClip startSound;
	public AudioClip countSoundLoop;
	public AudioClip countSoundSingle;
	AudioSource countAS;

	//Victory Display Objects
	public GameObject Hitboard;
	public GameObject[] Victorymark;
	/// <summary>
	/// Width of the hit board's RectTransform, read once in OnEnable and used to space the marks.
	/// </summary>
	float wHitboard;
	int totalTargetHit;
	/// <summary>
	/// Working copy of playerHitType that popVictoryMark drains one per mark, so the shared array
	/// keeps its counts.
	/// </summary>
	int[] typeCount;

	int animStage;

	//Star Animation
	public GameObject[] StarEvent;
	int currentstarstate;
	Animator anim;

	/// <summary>
	/// Index into CurrentSessionData of the entry whose scene name matches this level; stays 0 when
	/// nothing matches.
	/// </summary>
	int SessionDataIndex=0;

	// Use this for initialization
	void OnEnable () {
		

		// Coroutine waits and Invoke delays run on scaled time, so a timeScale of 0 would stall
		// the whole count.
		Time.timeScale = 1.0f;
		int IndexReplace = 0;
		string sceneName = ScreenManager.control.levelList[GameControl.control.currentLevel].levelSceneName;

		// When several entries share the scene name, the last one wins.
		for(int i=0;i<GameControl.control.CurrentSessionData.Count;i++){
			if(GameControl.control.CurrentSessionData[i].levelSceneName == sceneName){
				SessionDataIndex= i;
			}
		}


		GameControl.control.bgmSource.Stop();


		countAS = GetComponent<AudioSource>();
		countAS.PlayOneShot(startSound);

		stopCount = false;
		anim = GetComponent<Animator>();

		typeCount = new int[GameControl.control.playerHitType.Length];
		for(int i=0;i<GameControl.control.playerHitType.Length;i++){
			typeCount[i] = GameControl.control.playerHitType[i];
		}


		// Rating is set here first because the unlock test just below reads it.
		updateScoreTitle();
		GameControl.control.CurrentSessionData[SessionDataIndex].levelFinishes++;
		GameControl.control.CurrentSessionData[SessionDataIndex].TotalTimePlayed += GameControl.control.elapsedTime;
		if(GameControl.control.CurrentSessionData[SessionDataIndex].Rating>0){
			// Needs an entry after SessionDataIndex in CurrentSessionData; the save code below
			// reads the same slot.
			GameControl.control.CurrentSessionData[SessionDataIndex+1].Unlocked = true;
		}
		GameControl.control.updateSessionData(SessionDataIndex);


		SaveFile CurrentSave = SaveFile.Load(false, false);
		// The next level's entry is written with this one, even into an empty save, so its unlock
		// persists.
		if(CurrentSave.SaveDataList.Count>0){
			// A negative index means the scene is not in the save, so both entries are appended
			// instead.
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
		totalTargetHit = GameControl.control.playerHits;

		// With no hits the mark stage is skipped, and the bonus step then shows all of
		// playerScore.
		if(totalTargetHit>0){
			StartCoroutine(popVictoryMark(0, startScore));
		}else{
			StartCoroutine(stepupcount_bonus(0.3f));
		}

	}

	
	/// <summary>
	/// Places mark i, then schedules mark i+1 after popSpeed, chaining coroutines instead of
	/// looping; after the last mark it hands over to the bonus step.
	/// </summary>
	IEnumerator popVictoryMark(int i, float startDelay){

		yield return new WaitForSeconds(startDelay);


		float xpos;
		if(totalTargetHit==1){
			xpos=0;
		}else{
			// Spreads marks over the middle half of the board: for width 400 and three hits, i =
			// 0, 1, 2 gives x = -100, 0, 100. A single hit sits at the centre, which also avoids
			// dividing by zero.
			xpos = (wHitboard/2)/(totalTargetHit-1)*i - wHitboard/4;
		}

		int markType =0;
		// Takes the first hit type with any count left, so all type-0 marks come out before type-1
		// ones; if every count is already 0, markType stays 0.
		for(int j=0;j<typeCount.Length;j++){
			if(typeCount[j]>0){
				typeCount[j]--;
				markType=j;
				break;
			}
		}

		// Victorymark needs one prefab for each hit type index the loop above can return.
		GameObject targetobject = Instantiate(Victorymark[markType],Vector3.zero,Quaternion.identity);
		targetobject.transform.SetParent(Hitboard.transform);
		targetobject.transform.localPosition = new Vector3(xpos,0,0);
		targetobject.transform.localScale = new Vector3(0.8f,0.8f,1);
		targetobject.transform.localRotation = Quaternion.identity;


		int amount=0;
		// Type 0 scores as one tomato value; every other type scores as the sum of the two pepper
		// values.
		if(markType==0){
			amount = GameControl.control.increaseScore("tomato_normal",false);
		}else{
			amount = GameControl.control.increaseScore("pepper_normal",false) + GameControl.control.increaseScore("pepper_angry",false);
		}

		// The value goes straight onto displayedScore, which later decides how much of playerScore
		// counts as bonus.
		countup_single(amount);
		i++;

		if(i<totalTargetHit){
			StartCoroutine(popVictoryMark(i, popSpeed));
		}else{
			StartCoroutine(stepupcount_bonus(0.2f));
		}

	}

	void countup(){

		if(!stopCount){

			// Ceiling makes each tick add at least 1 once displayedScore is whole: 500 + 0.3 gives
			// 501.
			displayedScore += targetScore*countStep;
			displayedScore = Mathf.CeilToInt(displayedScore);


			// On overshoot the value is clamped to the target, the loop and looping sound stop,
			// and the buttons appear; Continue appears only when the run earned at least one star.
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
			// Called on every tick so the stars rise while the number climbs.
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

		// Bonus is the part of playerScore not added by the marks: a score of 5000 with 3200
		// counted from hits shows 1800.
		float bonusscore = GameControl.control.playerScore-displayedScore;

		BonusText.text = bonusscore.ToString();

		// The half-second pause lets the bonus figure show before the count starts.
		Invoke("totalscore",0.5f);
		
	}

	//Invoke at 0.5f after "stepupcount_bonus"
	public void totalscore(){
		// countup's clamp sets the final display to exactly this value.
		targetScore = GameControl.control.playerScore;
		if(!stopCount){
			countAS.clip = countSoundLoop;
			countAS.Play();
			InvokeRepeating("countup",0.0f,countSpeed);
		}

		// Elapsed seconds as minutes and seconds: 125.7 gives 02:05.
		TimeText.text = string.Format("{0:00}:{1:00}", Mathf.Floor(GameControl.control.elapsedTime/60), Mathf.Floor(GameControl.control.elapsedTime%60));
				
	}

	public void updateScoreTitle(){
		string scoreTitle;
		// Tiers are checked from highest to lowest, so the best one reached wins and each finish
		// adds one to that tier's star counter; a score below tier 0 only sets Rating to 0.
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

	//Star Score Count
	public void starState(){
		// Compares the displayed score, not playerScore, with the same three tiers, so the stars
		// follow the count.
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
				
			// Star state only rises; StarEvent must hold at least three slots, and an empty slot
			// is skipped.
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
