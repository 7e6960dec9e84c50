/*
 * Drives the results screen shown when a level ends. In a normal run it rates the score, updates
 * the session entry for this level and, when one exists, the next, saves and sends the session,
 * and then plays a chained score animation. Each coroutine in the chain starts the next: tomato
 * hits, pepper hits, the bonus line, the optional hit bonus line, and finally a repeating count to
 * the full score. Every step adds to displayedScore and calls starState, which raises the star
 * display tier by tier. Event mode only plays the start sound and shows the event canvas.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ScoreTotalingL13 : MonoBehaviour {

	public GameObject normalFinishCanvas;
	public GameObject eventFinishCanvas;

	float displayedScore; //score counted up thusfar
	float targetScore; //final score
	/// <summary>
	/// Hit bonus computed on enable; also taken off the remaining bonus shown later.
	/// </summary>
	int bonus2;
	public GameObject buttonSet_Normal;
	public GameObject buttonSet_Alt;
	public GameObject restartButton;
	public GameObject continueButton;
	public Text HitText;
	public Text HitText2;
	public Text TitleText;
	public Text ScoreText;
	public Text BonusText;
	public Text TimeText;
	public Text Bonus2Text;
	/// <summary>
	/// Set once the final count hits its target, which stops further ticks and any later totalscore
	/// call.
	/// </summary>
	public bool stopCount;
	public AudioClip startSound;
	public AudioClip countSoundLoop;
	public AudioClip countSoundSingle;
	AudioSource countAS;
	public GameObject Hitboard;
	public GameObject Victorymark;
	int totalTargetHit;
	int animStage;
	public GameObject[] StarEvent;
	/// <summary>
	/// Star tier already shown; only increases.
	/// </summary>
	int currentstarstate;

	private Animator anim;

	// This controls the speed at which the count happens
	public float startScore = 1.5f;
	/// <summary>
	/// Interval in seconds between countup ticks.
	/// </summary>
	public float countSpeed = 0.1f;
	/// <summary>
	/// Share of the target added per tick.
	/// </summary>
	public float countStep = 0.001f;
	/// <summary>
	/// Pause in seconds between per-hit steps.
	/// </summary>
	public float popSpeed = 0.1f;

	/// <summary>
	/// Index of this level in CurrentSessionData, set in OnEnable and read by every later step.
	/// </summary>
	int SessionDataIndex;
	/// <summary>
	/// True when another session entry follows this level's; each access to the next entry checks
	/// it first.
	/// </summary>
	bool hasNext;
	/// <summary>
	/// Event-mode rating from updateScoreTitle.
	/// </summary>
	public int tempRating;
	public bool newHighscore;


	void OnEnable(){
        	// Scaled time drives every WaitForSeconds and Invoke below, so it has to be running
        	// for the count to advance.
        	Time.timeScale = 1f;
		GameControl.control.bgmSource.Stop ();

    		if (!Level13Control.control.eventFlag)
		{
			normalFinishCanvas.SetActive (true);
			eventFinishCanvas.SetActive (false);

			int storageIndex = 0;
			string sceneName = ScreenManager.control.levelList [GameControl.control.currentLevel].levelSceneName;

			// If several entries share the scene name the last one is used; with none, the index
			// is left as it was.
			for (int i = 0; i < GameControl.control.CurrentSessionData.Count; i++) {
				if (GameControl.control.CurrentSessionData [i].levelSceneName == sceneName) {
					SessionDataIndex = i;
				}
			}

			// The next stage is unlocked here before any rating is known, so the Rating check
			// further down never changes the outcome. The last level of the list has no next stage.
			hasNext = SessionDataIndex + 1 < GameControl.control.CurrentSessionData.Count;
			if (hasNext) GameControl.control.CurrentSessionData [SessionDataIndex + 1].Unlocked = true;

			countAS = GetComponent<AudioSource> ();
			countAS.PlayOneShot (startSound);


			stopCount = false;

			anim = GetComponent<Animator>();

			if (Bonus2Text) {
				int high = 15000; // 15000 no-hit bonus.
				int bombHitPenalty = 3000; // bombHitPenalty per bomb-hit penalty.

				// 15000 minus 3000 per bomb hit: one hit leaves 12000 and five leave 0, while six
				// give -3000, which becomes 0 without reaching increaseScoreBonus.
				bonus2 = high - (bombHitPenalty * GameControl.control.playerHitType[3]);
				if (bonus2 < 0)
					bonus2 = 0;
				else
					GameControl.control.increaseScoreBonus (bonus2);
				Debug.Log ("Hit Bonus: " + bonus2);
			}

			// Sets Rating for this run, so it has to come before the session update and the save.
			updateScoreTitle ();
				
			GameControl.control.CurrentSessionData [SessionDataIndex].levelFinishes += 1;
			GameControl.control.CurrentSessionData [SessionDataIndex].TotalTimePlayed += GameControl.control.elapsedTime;

			if (hasNext && GameControl.control.CurrentSessionData [SessionDataIndex].Rating > 0) {
				GameControl.control.CurrentSessionData [SessionDataIndex + 1].Unlocked = true;
			}

			GameControl.control.updateSessionData (SessionDataIndex);

			SaveFile data = SaveFile.Load(false, false);

			// An empty save gets only this level's entry. A stored scene is overwritten in place,
			// along with the following slot when a next level exists; a scene not yet stored is
			// appended, with its next entry after it.
			if (data.SaveDataList.Count > 0) {
				storageIndex = data.getSceneIndex (sceneName);
				if (storageIndex >= 0) {
					data.SaveDataList [storageIndex] = GameControl.control.CurrentSessionData [SessionDataIndex];
					if (hasNext) data.SaveDataList [storageIndex + 1] = GameControl.control.CurrentSessionData [SessionDataIndex + 1];
				} else {
					data.SaveDataList.Add (GameControl.control.CurrentSessionData [SessionDataIndex]);
					if (hasNext) data.SaveDataList.Add (GameControl.control.CurrentSessionData [SessionDataIndex + 1]);
				}
			} else {
				data.SaveDataList.Add (GameControl.control.CurrentSessionData [SessionDataIndex]);
			}

			data.Save ();

			OnlineClass.control.WWWSendSessionForm (GameControl.control.currentLevel);

			totalTargetHit = GameControl.control.playerHits;

			// Zero hits skip straight to the bonus line.
			if (totalTargetHit > 0)
			{
				StartCoroutine (stepVictoryMark (0, startScore));
			}
			else
				StartCoroutine (stepupcount_bonus (0.3f));

		}
		else 
		{
			countAS = GetComponent<AudioSource> ();
			countAS.PlayOneShot (startSound);

			normalFinishCanvas.SetActive (false);
			eventFinishCanvas.SetActive (true);
		}


	}

	/// <summary>
	/// Tomato-hit steps. Each step below playerHitType[0] adds the per-hit amount, updates the
	/// counter text and reschedules itself after popSpeed; the final call starts the pepper steps.
	/// The first call waits startScore seconds.
	/// </summary>
	IEnumerator stepVictoryMark(int i, float startDelay){
		yield return new WaitForSeconds (startDelay);

		countAS.Stop ();
		countAS.PlayOneShot (countSoundSingle);

		int amount = GameControl.control.increaseScore ("tomato_normal", false);

		if (i < GameControl.control.playerHitType[0])
		{
			countup_single (amount);
			i++;
			HitText.text = i + "";
			StartCoroutine (stepVictoryMark (i, popSpeed));
		}
		else {
			StartCoroutine (stepVictoryMark2 (0, popSpeed));
		}
		
	}

	/// <summary>
	/// Pepper-hit steps, counting to playerHitType[2] with angry and normal amounts summed per
	/// step, and then starting the bonus line after 0.3 seconds.
	/// </summary>
	IEnumerator stepVictoryMark2(int i, float startDelay){
		yield return new WaitForSeconds (startDelay);

		countAS.Stop ();
		countAS.PlayOneShot (countSoundSingle);


		int amount = GameControl.control.increaseScore("pepper_angry", false) + GameControl.control.increaseScore("pepper_normal", false);

		if (i < GameControl.control.playerHitType[2])
		{
			countup_single (amount);
			i++;
			HitText2.text = i + "";
			StartCoroutine (stepVictoryMark2 (i, popSpeed));
		}
		else {
			StartCoroutine (stepupcount_bonus (0.3f));
		}

	}

	/// <summary>
	/// Repeats every countSpeed seconds. It adds targetScore times countStep and rounds up, so a
	/// 500 target at 0.001 still advances 1 per tick, and 20000 advances 20.
	/// </summary>
	void countup(){
		if (!stopCount)
		{
			displayedScore += targetScore * countStep;
			displayedScore = Mathf.CeilToInt (displayedScore);

			countAS.Stop ();
			countAS.PlayOneShot (countSoundSingle);


			//It's okay to exceed the targe score(whether prestige or regular mode we force it to target score)
			if(displayedScore >= targetScore) {
				CancelInvoke("countup");
				displayedScore = targetScore;
				stopCount = true;
				countAS.Stop ();
				countAS.PlayOneShot (countSoundSingle);
				TitleText.enabled = true;

				// One star or more shows continue with restart; no stars shows the alternate set
				// with restart only.
				if (GameControl.control.CurrentSessionData [SessionDataIndex].Rating > 0) {
					if (hasNext) GameControl.control.CurrentSessionData [SessionDataIndex+1].Unlocked = true;
					buttonSet_Normal.SetActive (true);
					buttonSet_Alt.SetActive (false);
					continueButton.SetActive (true);
					restartButton.SetActive (true);
				}
				else {
					buttonSet_Normal.SetActive (false);
					buttonSet_Alt.SetActive (true);
					continueButton.SetActive (false);
					restartButton.SetActive (true);
				}
			}

			// Runs each tick so that stars light up as tiers are passed.
			starState ();
            
			//Update display text
			ScoreText.text = displayedScore.ToString();
		}
	}

	/// <summary>
	/// Adds one hit's amount in a single jump for the per-hit steps.
	/// </summary>
	void countup_single(int amount){
		
		displayedScore += amount;

		countAS.Stop ();
		countAS.PlayOneShot (countSoundSingle);

		starState ();

		//Update display text
		ScoreText.text = displayedScore.ToString();
	}

	IEnumerator stepupcount_bonus(float delayStart){
		if(delayStart>0)
			yield return new WaitForSeconds(delayStart);
		countAS.Stop ();
		countAS.PlayOneShot (countSoundSingle);

		// At this point displayedScore is only the counted hits, so this is the score not yet
		// accounted for. For example, 30000 minus 12000 in hits minus a 9000 hit bonus shows 9000.
		float bonusscore = GameControl.control.playerScore - displayedScore - bonus2;

		BonusText.text = bonusscore.ToString();

		// No hit bonus text means that line is skipped and totalscore follows after half a second.
		if (Bonus2Text) {
			StartCoroutine (stepupcount_bonus2 (0.3f));
		} else {
			Invoke ("totalscore", 0.5f);
		}
	}

	IEnumerator stepupcount_bonus2(float delayStart){
		if (delayStart > 0)
			yield return new WaitForSeconds (delayStart);
		countAS.Stop ();
		countAS.PlayOneShot (countSoundSingle);

		Bonus2Text.text = bonus2.ToString();

		Invoke ("totalscore", 0.5f);
	}

	/// <summary>
	/// Called by name once the bonus lines are shown. It sets the target to the final score and
	/// begins the repeating count from the present displayedScore.
	/// </summary>
	public void totalscore(){
		targetScore = GameControl.control.playerScore;
		
		if (!stopCount)
		{
			InvokeRepeating ("countup", 0, countSpeed);
		}

		// Elapsed time as minutes and seconds, both floored: 125.7 becomes 02:05.
		TimeText.text = string.Format("{0:00}:{1:00}", Mathf.Floor(GameControl.control.elapsedTime / 60), Mathf.Floor(GameControl.control.elapsedTime % 60));
	}

	/// <summary>
	/// Tests tiers from three stars down, so the first match is the highest reached. Normal mode
	/// stores Rating and bumps that tier's finish count; event mode compares against the event
	/// thresholds and stores only tempRating.
	/// </summary>
	public void updateScoreTitle(){
		string titleText;

		if (!Level13Control.control.eventFlag) {
			if (GameControl.control.playerScore >= GameControl.control.levelScoreTierMax [GameControl.control.currentLevel, 2]) {
				titleText = "PERFECT!";
				GameControl.control.CurrentSessionData [SessionDataIndex].Rating = 3;
				GameControl.control.CurrentSessionData [SessionDataIndex].level3Star += 1;
			} else if (GameControl.control.playerScore >= GameControl.control.levelScoreTierMax [GameControl.control.currentLevel, 1]) {
				titleText = "EXCELLENT!";
				GameControl.control.CurrentSessionData [SessionDataIndex].Rating = 2;
				GameControl.control.CurrentSessionData [SessionDataIndex].level2Star += 1;
			} else if (GameControl.control.playerScore >= GameControl.control.levelScoreTierMax [GameControl.control.currentLevel, 0]) {
				titleText = "GOOD JOB!";
				GameControl.control.CurrentSessionData [SessionDataIndex].Rating = 1;
				GameControl.control.CurrentSessionData [SessionDataIndex].level1Star += 1;			
			} else {
				titleText = "Try Again!";
				GameControl.control.CurrentSessionData [SessionDataIndex].Rating = 0;
			}
		}

		else {
			if (GameControl.control.playerScore >= GameControl.control.EventSessionData[0].star3) {
				titleText = "PERFECT!";
				tempRating = 3;
			} else if (GameControl.control.playerScore >= GameControl.control.EventSessionData[0].star2) {
				titleText = "EXCELLENT!";
				tempRating = 2;
			} else if (GameControl.control.playerScore >= GameControl.control.EventSessionData[0].star1) {
				titleText = "GOOD JOB!";
				tempRating = 1;
			} else {
				titleText = "Try Again!";
				tempRating = 0;
			}
		}

		TitleText.text = titleText;
	}

	/// <summary>
	/// Derives the tier from displayedScore, with later checks overriding earlier ones. It updates
	/// the animator and star objects only when the tier rises, so repeated calls during the count
	/// trigger each tier once.
	/// </summary>
	public void starState()
	{
		int starstate = 0;

		if (!Level13Control.control.eventFlag) {
			if (displayedScore >= GameControl.control.levelScoreTierMax [GameControl.control.currentLevel, 0]) {
				starstate = 1;
			}
			if (displayedScore >= GameControl.control.levelScoreTierMax [GameControl.control.currentLevel, 1]) {
				starstate = 2;
			}
			if (displayedScore >= GameControl.control.levelScoreTierMax [GameControl.control.currentLevel, 2]) {
				starstate = 3;
			}
		} else {
			if (displayedScore >= GameControl.control.EventSessionData[0].star1) {
				starstate = 1;
			}
			if (displayedScore >= GameControl.control.EventSessionData[0].star2) {
				starstate = 2;
			}
			if (displayedScore >= GameControl.control.EventSessionData[0].star3) {
				starstate = 3;
			}
		}

		if (starstate>currentstarstate) {
			currentstarstate = starstate;
			Debug.Log("StarState: " + currentstarstate);
			anim.SetInteger ("StarAnimationState", currentstarstate);

			// starstate is 1 or more here because it exceeds currentstarstate. Skipping a tier in
			// one step enables only the higher tier's object.
			if (StarEvent [starstate-1]) {
				StarEvent [starstate-1].SetActive (true);
			}
		}
	}

}
