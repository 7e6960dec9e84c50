/*
 * Runs a shooting-gallery level. Start works out which level entry the active scene is, unlocks it
 * in the session data, writes that entry into the save file and counts an attempt, then builds a
 * shuffled queue with one type index per target. When GameControl's gameStatus becomes 6, Update
 * plays the timed intro text, which ends by setting status 5. While status is 5, Update launches a
 * new batch of raised targets whenever none are up. Each target rises, blinks and lowers on a
 * timer or after reinitiateTargetRoutine reports a hit, and lowering decrements the counters. When
 * queued plus raised targets reach zero, finishLevel enables the two run objects.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using System.Collections;
using System.Collections.Generic;

using TMPro;
public class Level01Control : MonoBehaviour {

	/// <summary>
	/// Set to the most recently started instance in Start, giving other scripts a static handle for
	/// updateTargetHitStatus and reinitiateTargetRoutine.
	/// </summary>
	public static Level01Control control;

	/// <summary>
	/// Inspector entry for one kind of target. Its sprite and name are applied to a raised slot,
	/// and targetCount says how many queue entries Start creates for it.
	/// </summary>
	[System.Serializable] public class targetTypesList {
		public string targetName;
		public Sprite targetSprite;
		public int targetCount;
	}

	[System.Serializable] public class targetRoutineList {
		public IEnumerator targetRoutineName;
	}

	/// <summary>
	/// Weapon set passed to wSwitch when the intro ends: 1 gives three weapons, and any other value
	/// gives two.
	/// </summary>
	public int loadOut = 1;

	/// <summary>
	/// Target slots. Each slot's first child is the hittable part: its child 1 shows the type
	/// sprite and its child 2 carries the glow and blink animator.
	/// </summary>
	public GameObject[] targetList;
	/// <summary>
	/// Range for the random stay time of each raised target; startTarget derives the blink and
	/// lowering times from it.
	/// </summary>
	public float minTargetStayup = 2f;
	public float maxTargetStayup = 5f;

	/// <summary>
	/// Bounds on how many slots one batch raises. Start lowers maxActiveTargets to the slot count
	/// so createTargetList can always find an unused slot.
	/// </summary>
	public int minActiveTargets = 1;
	public int maxActiveTargets = 3;
	public int totalTargets = 1;
	
	/// <summary>
	/// Slot indices picked for the current batch, cleared at each startSequence and kept free of
	/// repeats.
	/// </summary>
	public List<int> activeTargetList = new List<int>();

	public GameObject mainCanvas;
	public Canvas introCanvas;
	public Text introText;
	public Animator introAnim;

	private AudioSource aSource;
	
	public AudioClip[] introFx;

	public targetTypesList[] targetType;
	public Sprite[] targetTypeSpritesF;
	public string[] targetTypeNameF;

	/// <summary>
	/// Targets still queued and not yet raised; decremented as each target starts.
	/// </summary>
	public int totalTargetsRemaining = 1;
	/// <summary>
	/// Targets raised and not yet lowered. startSequence adds one per target and each lowering path
	/// subtracts one.
	/// </summary>
	public int currentTargetsRemaining = 0;
	/// <summary>
	/// Number shown on the counter text. It starts at the total and drops by one each time a target
	/// is lowered.
	/// </summary>
	public int totalTargetsCounter = 1;
	public int targetHit = 0;
	/// <summary>
	/// Queue of type indices, one per target, shuffled in Start and read in order through
	/// orderIndex.
	/// </summary>
	public int[] targetTypeOrder;
	public bool[] targetTypeHitStatus;
	/// <summary>
	/// Pending timed lowering routine for each slot, kept so that a hit can stop it.
	/// </summary>
	private IEnumerator[] targetHitStatus;
	public int[] targetTypeOrderF;
	public bool[] targetTypeHitStatusF;

	/// <summary>
	/// Next position in targetTypeOrder. It only ever grows, so each queue entry is used once.
	/// </summary>
	public int orderIndex = 0;

	public TMP_Text targetCounter_TMP;
	
	public targetRoutineList[] targetRoutine;
	/// <summary>
	/// Set while a batch is being started so that Update does not start a second one.
	/// </summary>
	public bool isRunningSequence = false;

	public GameObject TomRun1;
	public GameObject TomRun2;

	// Use this for initialization
	void Start () {
		control = this;

		string currentSceneName;

		// A negative currentLevel means the scene was entered without a chosen level, so the index
		// is found by matching the active scene's name in the level list. Otherwise the name is
		// read from the stored index.
		if (GameControl.control.currentLevel < 0) {
			currentSceneName = SceneManager.GetActiveScene().name;
			for (var i = 0; i < ScreenManager.control.levelList.Count; i++) {
				if (ScreenManager.control.levelList[i].levelSceneName == currentSceneName) {
					GameControl.control.currentLevel = i;
					break;
				}
			}
		} else {
			currentSceneName = ScreenManager.control.levelList[GameControl.control.currentLevel].levelSceneName;
		}
		
		GameControl.control.currentLevelName = currentSceneName;
		
		//First attempt load
		//Check if sceneName Exists
		bool exists = false;
		// Every session entry with this scene name is unlocked; if none exists, a new unlocked
		// entry is appended below.
		for (var j = 0; j < GameControl.control.CurrentSessionData.Count; j++) {
			if (GameControl.control.CurrentSessionData[j].levelSceneName == currentSceneName) {
				GameControl.control.CurrentSessionData[j].Unlocked = true;
				exists = true;
			}
		}

		if (exists == false) {
			SaveData dataHolder = new SaveData();
			dataHolder.Level = GameControl.control.currentLevel;
			dataHolder.levelSceneName = currentSceneName;
			dataHolder.Unlocked = true;
			GameControl.control.CurrentSessionData.Add(dataHolder);
		}
		
		//save the data..

		int currentSceneIndex = GameControl.control.getSceneIndex(currentSceneName);
		// The save file is loaded, and the session entry either replaces the saved entry with the
		// same scene name or is appended when the file is empty or has no such entry.
		int savedSceneIndex = 0;
		SaveFile curSave = SaveFile.Load(false, false);
		if (curSave.SaveDataList.Count > 0) {
			savedSceneIndex = curSave.getSceneIndex(currentSceneName);
			if (savedSceneIndex >= 0) {
				//if exists just update it
				curSave.SaveDataList[savedSceneIndex] = GameControl.control.CurrentSessionData[currentSceneIndex];
			} else {
				//create new one on the list
				curSave.SaveDataList.Add(GameControl.control.CurrentSessionData[currentSceneIndex]);
			}
		} else {
			//create first data
			curSave.SaveDataList.Add(GameControl.control.CurrentSessionData[currentSceneIndex]);
		}

		// The attempt counter is raised after the entry is placed in the save list, and then the
		// file is written.
		GameControl.control.CurrentSessionData[currentSceneIndex].levelAttempts++;
		curSave.Save();

		// Track 1 is started, faded up by GameControl's coroutine and played slightly slower at
		// pitch 0.9.
		GameControl.control.currentTrack = 1;
		GameControl.control.bgmSource.clip = GameControl.control.bgm[GameControl.control.currentTrack];
		GameControl.control.bgmSource.Play();
		StartCoroutine(GameControl.control.audioVolumeUp(0.75f, 4f));

		GameControl.control.bgmSource.pitch = 0.9f;
		
		aSource = GetComponent<AudioSource>();
		introAnim = introAnim.GetComponent<Animator>();
		targetRoutine = new targetRoutineList[targetList.Length];

		//set maximum number of targets per route to prevent crash
		if (maxActiveTargets > targetList.Length) {
			maxActiveTargets = targetList.Length;
		}

		// The total is the sum of every type's count. For example, counts of 3 and 2 give 5, which
		// sizes the queue and hit-status arrays and sets the counter text.
		totalTargets = 0;
		foreach (targetTypesList tType in targetType) {
			totalTargets += tType.targetCount;
		}

		totalTargetsCounter = totalTargets;
		totalTargetsRemaining = totalTargets;
		targetCounter_TMP.text = totalTargetsCounter + string.Empty;

		targetTypeOrder = new int[totalTargets];
		targetTypeHitStatus = new bool[targetTypeOrder.Length];
		targetHitStatus = new IEnumerator[targetList.Length];

		targetTypeOrderF = new int[totalTargets];
		targetTypeHitStatusF = new bool[targetTypeOrder.Length];

		targetTypeSpritesF = new Sprite[targetType.Length];
		targetTypeNameF = new string[targetType.Length];
		int typeIndex = 0;
		int targetIndex = 0;
		//foreach int in targetType[]
		foreach (targetTypesList tType in targetType) {
			targetTypeSpritesF[typeIndex] = tType.targetSprite;
			targetTypeNameF[typeIndex] = tType.targetName;
			if (tType.targetCount > 0) {
				for (int i = tType.targetCount; i > 0; i--) {
					targetTypeOrder[targetIndex] = typeIndex;
					targetTypeHitStatus[targetIndex] = false;
					targetIndex++;
				}
			}
			typeIndex++;
		}
		
		randomizeArray(targetTypeOrder);
		
		// The F field now refers to the same shuffled array, not a copy.
		targetTypeOrderF = targetTypeOrder;
	}

	// Update is called once per frame
	void Update () {
		//check  if target finished
		if ((totalTargetsRemaining + currentTargetsRemaining) <= 0 && GameControl.control.gameStatus == 5) {
			StartCoroutine(finishLevel(0.2f));
			GameControl.control.gameStatus = 2;
		}
		
		//check current active target
		if (currentTargetsRemaining <= 0 && isRunningSequence == false && totalTargetsRemaining > 0 && GameControl.control.gameStatus == 5) {
			isRunningSequence = true;
			StartCoroutine(startSequence(0));
		}
		
		// Status 6 starts the intro. Switching to status 1 right away keeps the intro from
		// starting again on the next frame.
		if (GameControl.control.gameStatus == 6) {
			GameControl.control.availableTargets = 1;
			GameControl.control.gameStatus = 1;

			StartCoroutine(introSequence(0.3f));
		}
	}

	//Routines
	IEnumerator introSequence(float startDelay) {
		yield return new WaitForSeconds(startDelay);
		
		// Volume is halved for the prompts and restored to full at the end.
		aSource.volume = 0.5f;
		introText.color = Color.black;
		introText.text = "HIT THE TARGETS!";
		introAnim.Play("FadeIn");
		yield return new WaitForSeconds(1f);

		introAnim.Play("FadeOut");
		yield return new WaitForSeconds(0.7f);
		introText.color = Color.black;
		introText.text = "Get Ready!";
		introAnim.Play("FadeIn");
		aSource.PlayOneShot(introFx[0]);
		yield return new WaitForSeconds(0.3f);

		introAnim.Play("FadeOut");
		yield return new WaitForSeconds(0.7f);
		introText.color = Color.black;
		introText.text = "Get Set!";
		introAnim.Play("FadeIn");
		aSource.PlayOneShot(introFx[0]);
		yield return new WaitForSeconds(0.3f);

		introAnim.Play("FadeOut");
		yield return new WaitForSeconds(0.7f);
		introText.color = Color.black;
		introText.text = "Go!";
		introAnim.Play("FadeIn");
		aSource.PlayOneShot(introFx[1]);
		
		StartCoroutine(loadHUD(0f));
		
		yield return new WaitForSeconds(0.7f);
		aSource.volume = 1f;
		introCanvas.enabled = false;
		
		GameControl.control.startTime = Time.time;
		GameControl.control.gameStatus = 5;
		
		// Weapons and both portraits are set up only after play status has been set.
		wSwitch(loadOut);
		ChefPortrait.Instance.Ahh();
		ChefPortrait2.Instance.Ahh();
		yield return null;
	}

	IEnumerator playTextfade() {
		introAnim.Play("FadeOut");
		yield return new WaitForSeconds(1f);
	}

	/// <summary>
	/// Decides how many targets to raise. activateMax is the smaller of the queued count and
	/// maxActiveTargets, and Random.Range with integers excludes its upper bound. With 2 queued, a
	/// max of 3 and a min of 1, activateMax is 2 and the count is 1 or 2. Each pick takes the next
	/// queue entry and moves one target from queued to raised.
	/// </summary>
	IEnumerator startSequence(float startDelay) {
		activeTargetList.Clear();

		int activateMax;
		//set maximum targets to be icon
		if (totalTargetsRemaining < maxActiveTargets) {
			activateMax = totalTargetsRemaining;
		} else {
			activateMax = maxActiveTargets;
		}

		//Create a random set of targets from global list
		int toActivate = Random.Range(Mathf.Min(minActiveTargets, activateMax), (activateMax + 1));
		for (int i = 0; i < toActivate; i++) {
			createTargetList();
			currentTargetsRemaining += 1;
			StartCoroutine(startTarget(activeTargetList[i], orderIndex));
			orderIndex += 1;
			totalTargetsRemaining -= 1;
		}
		// The assignment runs before the yield, so the flag is already clear when StartCoroutine
		// returns. Once any target has been started, Update holds off because
		// currentTargetsRemaining is above zero.
		yield return isRunningSequence = false;
	}

	/// <summary>
	/// Draws random slot indices until it finds one not yet in activeTargetList. This ends because
	/// a batch never asks for more targets than maxActiveTargets, which Start caps at the slot
	/// count.
	/// </summary>
	void createTargetList() {
		int targetPtr = Random.Range(0, targetList.Length);
		if ( activeTargetList.Contains(targetPtr) ) {
			//copy detected.. re-randomize
			createTargetList();
		} else {
			//add targetPtr to list
			activeTargetList.Add(targetPtr);
		}
	}
	
	/// <summary>
	/// Dresses the slot with the queued type's sprite and name, tells the slot's child its slot and
	/// queue positions, then schedules the timers. The rise starts after 1s and completes 0.8s
	/// later, and the timed lowering waits a further stayTimer + 2 seconds. Fast blinking starts
	/// stayTimer + 1.5 seconds from now. With stayTimer 3, the target is active at 1.8s, blinks
	/// fast at 4.5s and lowers at 6.8s.
	/// </summary>
	IEnumerator startTarget(int targetIndex, int orderIndex) {
		float stayTimer = Random.Range(minTargetStayup, maxTargetStayup);

		targetList[targetIndex].transform.GetChild(0).GetChild(1).GetComponent<SpriteRenderer>().sprite = targetType[targetTypeOrder[orderIndex]].targetSprite;
		targetList[targetIndex].transform.GetChild(0).SendMessage("updateScoreId", targetType[targetTypeOrder[orderIndex]].targetName);
		targetList[targetIndex].transform.GetChild(0).SendMessage("updateTargetIndex", targetIndex);
		targetList[targetIndex].transform.GetChild(0).SendMessage("updateTargetOrderIndex", orderIndex);

		StartCoroutine(activateTargetBlinkFast(targetIndex, stayTimer + 1.5f));

		StartCoroutine(activateTarget(targetIndex, "RaiseEx", 1f, 0.8f, 0f, stayTimer));
		yield return null;
	}
		
	IEnumerator nullRoutine(){
		yield return null;
	}

	/// <summary>
	/// Slow blink at half speed, played only if the slot is still tagged active once the delay has
	/// passed.
	/// </summary>
	IEnumerator activateTargetBlink(int objIndex, float startDelay) {
		yield return new WaitForSeconds(startDelay);

		targetList[objIndex].transform.GetChild(0).GetChild(2).GetComponent<Animator>().speed = 0.5f;

		if (targetList[objIndex].transform.GetChild(0).gameObject.tag == "ActiveTarget") {
			targetList[objIndex].transform.GetChild(0).GetChild(2).GetComponent<Animator>().Play("Blink");
		}
	}

	/// <summary>
	/// Same as activateTargetBlink but at speed 1.25, started shortly before the timed lowering.
	/// </summary>
	IEnumerator activateTargetBlinkFast(int objIndex, float startDelay) {
		yield return new WaitForSeconds(startDelay);

		targetList[objIndex].transform.GetChild(0).GetChild(2).GetComponent<Animator>().speed = 1.25f;

		if (targetList[objIndex].transform.GetChild(0).gameObject.tag == "ActiveTarget") {
			targetList[objIndex].transform.GetChild(0).GetChild(2).GetComponent<Animator>().Play("Blink");
		}
	}

	/// <summary>
	/// Drives one slot according to the animation name. Raise or RaiseEx plays the rise, then after
	/// animDelay hands the child to physics, tags it active, starts slow blinking and schedules the
	/// timed LowerEx. LowerExHit stops that scheduled routine and lowers the slot, while any other
	/// name lowers the slot only if it is still tagged active. Both lowering paths change the
	/// counters only while the child is non-kinematic, so a slot is counted once even if both the
	/// hit and the timer reach it.
	/// </summary>
	IEnumerator activateTarget(int objIndex, string anim, float startDelay, float animDelay, float endDelay, float stayTimer) {
		yield return new WaitForSeconds(startDelay);
		targetList[objIndex].GetComponent<Animator>().enabled = true;
		
		if (anim == "Raise" || anim == "RaiseEx") {
			targetList[objIndex].GetComponent<Animator>().Play(anim);
			targetList[objIndex].transform.GetChild(0).GetChild(2).GetComponent<Animator>().Play("Glow");

			yield return new WaitForSeconds(animDelay);
			// Turning the slot animator off and the child's Rigidbody non-kinematic lets the child
			// respond to physics while it is up.
			targetList[objIndex].GetComponent<Animator>().enabled = false;
			targetList[objIndex].transform.GetChild(0).GetComponent<Rigidbody>().isKinematic = false;
			targetList[objIndex].transform.GetChild(0).gameObject.tag = "ActiveTarget";
			StartCoroutine(activateTargetBlink(objIndex, 0));
			// The timed lowering routine is stored per slot so that LowerExHit can stop it when
			// the target is hit; the array has one entry per slot.
			targetHitStatus[objIndex] = activateTarget(objIndex, "LowerEx", stayTimer + 2f, 1f, 0f, stayTimer);
			StartCoroutine(targetHitStatus[objIndex]);
		} else if (anim == "LowerExHit") {
			//activate lowerExhit only when target havent been destroyed already by player
			StopCoroutine(targetHitStatus[objIndex]);
			// This runs one second after the hit, because of the start delay that
			// reinitiateTargetRoutine passes in.
			targetList[objIndex].GetComponent<Animator>().Play("LowerEx");

			yield return new WaitForSeconds(animDelay);
			
			if (targetList[objIndex].transform.GetChild(0).GetComponent<Rigidbody>().isKinematic == false) {
				// Making the child kinematic and tagging it inactive marks the slot as already
				// counted.
				targetList[objIndex].transform.GetChild(0).GetComponent<Rigidbody>().isKinematic = true;
				targetList[objIndex].transform.GetChild(0).gameObject.tag = "InactiveTarget";
				currentTargetsRemaining -= 1;
				totalTargetsCounter -= 1;
				targetCounter_TMP.text = totalTargetsCounter + string.Empty;
			}
		} else if (targetList[objIndex].transform.GetChild(0).gameObject.tag == "ActiveTarget") {
			targetList[objIndex].GetComponent<Animator>().Play(anim);
			targetList[objIndex].transform.GetChild(0).GetChild(2).GetComponent<Animator>().Play("Dark");

			yield return new WaitForSeconds(animDelay);
			
			if (targetList[objIndex].transform.GetChild(0).GetComponent<Rigidbody>().isKinematic == false) {
				targetList[objIndex].transform.GetChild(0).GetComponent<Rigidbody>().isKinematic = true;
				targetList[objIndex].transform.GetChild(0).gameObject.tag = "InactiveTarget";
				currentTargetsRemaining -= 1;
				totalTargetsCounter -= 1;
				targetCounter_TMP.text = totalTargetsCounter + string.Empty;
			}
		
		}

		yield return new WaitForSeconds(endDelay);
	}

	/// <summary>
	/// Shuffles in place from the end. Random.Range with integers excludes its upper bound, so
	/// position i swaps with a position from 0 to i-1. For length 3, index 2 swaps with 0 or 1,
	/// then index 1 swaps with 0.
	/// </summary>
	private void randomizeArray(int[] myarray) {
		for (int i = myarray.Length - 1; i > 0; i--) {
			int ptr = Random.Range(0, i);
			
			int temp = myarray[i];
			myarray[i] = myarray[ptr];
			myarray[ptr] = temp;
		}
	}
	
	//Initialize Weapons
	void wSwitch (int loadOut) {
		switch (loadOut) {
			case 1:
				WeaponSwitch.Instance.weapon = new int[3];
				WeaponSwitch.Instance.weapon[0] = 1;
				WeaponSwitch.Instance.weapon[1] = 2;
				WeaponSwitch.Instance.weapon[2] = 4;
				WeaponSwitch.Instance.weaponIndex = 2;
				break;
			case 0:
			default:
				WeaponSwitch.Instance.weapon = new int[2];
				WeaponSwitch.Instance.weapon[0] = 1;
				WeaponSwitch.Instance.weapon[1] = 2;
				WeaponSwitch.Instance.weaponIndex = 0;
				break;
		}
		
		WeaponSwitch.Instance.reinitializeWeaponLoadout();
		WeaponSwitch.Instance.Animate();
	}

	/// <summary>
	/// Marks a queue entry as hit. The index is a position in targetTypeOrder, the same order index
	/// that startTarget sends to the slot.
	/// </summary>
	public void updateTargetHitStatus(int index) {
		targetTypeHitStatus[index] = true;
	}

	/// <summary>
	/// Handles a hit on a slot: it plays Expand on the glow animator at once, and one second later
	/// runs LowerExHit, which cancels the slot's timed lowering.
	/// </summary>
	public void reinitiateTargetRoutine(int index) {
		targetList[index].transform.GetChild(0).GetChild(2).GetComponent<Animator>().Play("Expand");
		StartCoroutine(activateTarget(index, "LowerExHit", 1f, 1f, 0f, 0.5f));
	}

	/// <summary>
	/// Plays the Show and HealthShow states on the main canvas animator after the delay.
	/// </summary>
	IEnumerator loadHUD(float time){
		yield return new WaitForSeconds(time);
		mainCanvas.GetComponent<Animator>().Play("Show");
		mainCanvas.GetComponent<Animator>().Play("HealthShow");
	}
	
	/// <summary>
	/// Sets status 1 and zero available targets, then one second later enables both run objects.
	/// </summary>
	IEnumerator finishLevel (float startDelay) {
		yield return new WaitForSeconds(startDelay);
		GameControl.control.gameStatus = 1;
		GameControl.control.availableTargets = 0;
		yield return new WaitForSeconds(1f);
		
		TomRun1.SetActive(true);
		TomRun2.SetActive(true);
		yield return null;
	}

}
