/*
 * Runs a wave level in which walker prefabs cross lanes. Start records the attempt in session and
 * save data the same way Level01Control does, sums the wave counts into totals, builds a
 * per-target type list with a random lane and direction, and starts the intro animations. Update
 * then moves through levelGamestate values: 0 waits for the intro animation to reach IntroDone, 1
 * waits for gameStatus to become 1 before launching the waves, and 2 watches for every wave and
 * target to be done. startWave spawns each wave's walkers through delayed sendTarget calls and
 * only moves on once every lane's in-use count is zero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.AI;

using System.Collections;
using System.Collections.Generic;

using TMPro;

public class Level02Control : MonoBehaviour {
	
	/// <summary>
	/// Set to the most recently started instance in Start.
	/// </summary>
	public static Level02Control control;

	[System.Serializable] public class targetTypesList {
		public GameObject targetPrefab;
		public string targetName;
		public int targetCount;
	}

	/// <summary>
	/// One wave: how many walkers it spawns and the agent speed those walkers get.
	/// </summary>
	[System.Serializable] public class waveData {
		public int count;
		public int speed;
	}

	/// <summary>
	/// Per-target record built in Start, holding a type index, a random lane and a random
	/// direction.
	/// </summary>
	[System.Serializable] public class targetTypeOrderList {
		public int targetTypeID;
		public int targetTypeLane;
		public int targetTypeDirection;
		public bool targetTypeHitStatus;
		public bool targetQueueSkip;
	}
	
	/// <summary>
	/// A lane between two waypoints. laneInUse counts walkers spawned on it, and laneDirection
	/// keeps the direction they travel: 0 from wp1 to wp2, 1 from wp2 to wp1.
	/// </summary>
	[System.Serializable] public class navLaneList {
		public int laneInUse;
		public int laneDirection;
		public GameObject wp1;
		public GameObject wp2;
	}
	
	public GameObject maskObj;
	private Animator maskAnim;
	
	public GameObject introObj;
	private Animator introAnim;

	public GameObject pomohObj;
	private Animator pomohAnim;

	public GameObject mainCanvas;
		
	public GameObject[] targetList;
	
	/// <summary>
	/// Level phase as used by Update: 0 intro, 1 waiting to start waves, 2 waves running, 3 done.
	/// </summary>
	public int levelGamestate = 0;
	public bool isRunningSequence = false;

	public targetTypesList[] targetType;
	/// <summary>
	/// Static arrays are shared by every instance and outlive scene loads; Start reallocates the
	/// name and order arrays.
	/// </summary>
	public static Sprite[] targetTypeSpritesF;
	public static string[] targetTypeNameF;
	public int totalTargetsRemaining = 0;
	
	public waveData[] waveList;
	[Space(10)]
	public int targetCount = 0;
	public int totalTargets = 1;
	public int activeTargets = 0;
	public int minActiveTargets = 2;
	public int maxActiveTargets = 5;
	/// <summary>
	/// Waves not yet started, shown on the wave counter.
	/// </summary>
	public int remainingWaves = 0;
	
	public targetTypeOrderList[] targetTypeOrder;
	
	public navLaneList[] navLanes;

	public static int[] targetTypeOrderF;
	public static bool[] targetTypeHitStatusF;
	
	public int orderIndex = 0;
	public int currentTargetsRemaining = 0;
	public int targetHit = 0;
	
	[Header("Wave Settings", order = 0)]
	public bool readyForNextWave = true;
	/// <summary>
	/// Range in seconds for each walker's random spawn delay within a wave.
	/// </summary>
	public float waveGroupingMin = 1;
	public float waveGroupingMax = 4;
	public TMP_Text waveCounter_TMP;
	public int totalTargetsCounter = 1;

	
	/// <summary>
	/// Movement component of the most recently spawned walker.
	/// </summary>
	private MoveToAlt3 pomohMove;

	public GameObject boomObj;
	public GameObject tomObj;
	
	// Use this for initialization
	void Start () {
		control = this;
		
		string currentSceneName;
		
		// A currentLevel below zero means the index is looked up by the active scene's name. In
		// that branch the name is stored only when a matching entry is found.
		if (GameControl.control.currentLevel < 0) {
			currentSceneName = SceneManager.GetActiveScene().name;
			for (var i = 0; i < ScreenManager.control.levelList.Count; i++) {
				if (ScreenManager.control.levelList[i].levelSceneName == currentSceneName) {
					GameControl.control.currentLevel = i;
					GameControl.control.currentLevelName = currentSceneName;
					break;
				}
			}
		} else {
			currentSceneName = ScreenManager.control.levelList[GameControl.control.currentLevel].levelSceneName;
			GameControl.control.currentLevelName = currentSceneName;
		}

		Debug.Log("SceneLoaded: " + currentSceneName);
		
		//First attempt load
		//Check if sceneName Exists
		bool exists = false;
		// Unlocks the session entry for this scene or appends a new unlocked one. The entry is
		// then copied into the loaded save file, replacing a saved entry with the same name or
		// being appended, and one attempt is counted before saving.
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
		
		GameControl.control.CurrentSessionData[currentSceneIndex].levelAttempts++;
		curSave.Save();
		
		// introDone is cleared here and set again in Update once the waves start.
		GameControl.control.introDone = false;
		StartCoroutine(GameControl.control.playIntro(0));
		
		//Get TargetCount
		for (int i = 0; i < waveList.Length; i++) {
			totalTargetsRemaining = totalTargetsRemaining + waveList[i].count;
			totalTargets = totalTargets + waveList[i].count;
		}
		totalTargets += 1;
		
		GameControl.control.gameStatus = 0;		//set to Intro
		GameControl.control.availableTargets = totalTargets;
		
		if (maxActiveTargets > targetList.Length) {
			maxActiveTargets = targetList.Length;
		}
		
		totalTargetsCounter = totalTargets;

		// The per-target arrays are sized by totalTargets. Each type adds targetCount records with
		// its own type index, a lane drawn from navLanes and a direction of 0 or 1.
		targetTypeOrder = new targetTypeOrderList[totalTargets];

		targetTypeOrderF = new int[totalTargets];
		targetTypeHitStatusF = new bool[targetTypeOrder.Length];	//bool

		targetTypeNameF = new string[targetType.Length];
		int typeIndex = 0;
		int targetIndex = 0;
		//foreach int in targetType[]
		foreach (targetTypesList tType in targetType) {
			targetTypeNameF[typeIndex] = tType.targetName;
			if (tType.targetCount > 0) {
				for (int i = tType.targetCount; i > 0; i--) {
					targetTypeOrder[targetIndex] = new targetTypeOrderList();
					targetTypeOrder[targetIndex].targetTypeID = typeIndex;
					targetTypeOrder[targetIndex].targetTypeDirection = Random.Range(0, 2);
					targetTypeOrder[targetIndex].targetTypeLane = Random.Range(0, navLanes.Length);
					targetTypeOrder[targetIndex].targetTypeHitStatus = false;
					targetTypeOrder[targetIndex].targetQueueSkip = false;

					targetIndex++;
				}
			}
			typeIndex++;
		}
		
		remainingWaves = waveList.Length;
		waveCounter_TMP.text = remainingWaves + string.Empty;

		// Starts the mask at stage 1, the intro clip, and the walking clip on the intro walker.
		// Update watches the intro clip for its IntroDone state.
		maskAnim = maskObj.GetComponent<Animator>();
		introAnim = introObj.GetComponent<Animator>();
		pomohAnim = pomohObj.GetComponent<Animator>();
		
		maskAnim.speed = 1f;
		maskAnim.SetInteger("animationStage", 1);

		introAnim.speed = 1f;
		introAnim.Play("Intro");
		pomohAnim.Play("Walking");
	} 
	//end of Start()

	// Update is called once per frame
	void Update () {
		if (levelGamestate == 0) {
			// Reaching IntroDone starts the HUD, sets play status 5 with the start time, loads the
			// weapons and begins the repeating wave animation.
			if (introAnim.GetCurrentAnimatorStateInfo(0).IsName("IntroDone")) {
				StartCoroutine(loadHUD(0f));

				levelGamestate = 1;
				GameControl.control.startTime = Time.time;
				GameControl.control.gameStatus = 5;
				Invoke("wSwitch", 0);
				
				//IdleWaveState!
				pomohAnim.Play("Idle");
				Invoke("playthisdelay", 1.25f);
			}
		} else if (levelGamestate == 1) {
			// gameStatus 1 is set outside this class. It ends the waving loop and starts all the
			// waves, with the count equal to the wave list length.
			if (GameControl.control.gameStatus == 1) {
				GameControl.control.introDone = true;
				
				levelGamestate = 2;
				StartCoroutine(startWave(waveList.Length, 0));
			}

		} else if (levelGamestate == 2) {
			if (GameControl.control.gameStatus == 1) {
				// Reaching phase 3 sets available targets to zero, and no Update branch runs after
				// that.
				if (remainingWaves == 0 && totalTargetsRemaining == 0) {
					levelGamestate = 3;
					GameControl.control.availableTargets = 0;
				}
			}
		}
	}
	
	/// <summary>
	/// Plays the waving clip and reschedules itself at a random 1.5 to 3 seconds until gameStatus
	/// becomes 1.
	/// </summary>
	private void playthisdelay () {
		if (GameControl.control.gameStatus == 1) {
			return;
		}
		//waveState!!
		pomohAnim.Play("Idle");
		pomohAnim.Play("Waving");
		Invoke("playthisdelay", Random.Range(1.5f, 3f));
	}

	//Initialize Weapons
	void wSwitch () {
		WeaponSwitch.Instance.weapon = new int[2];
		WeaponSwitch.Instance.weapon[0] = 1;
		WeaponSwitch.Instance.weapon[1] = 2;
		WeaponSwitch.Instance.weaponIndex = 0;
		WeaponSwitch.Instance.Animate();
	}

	/// <summary>
	/// Triggers the explosion at once, then 0.6 seconds later activates the mover's trigger.
	/// </summary>
	IEnumerator explodingDoors () {
		yield return new WaitForSeconds(0);
		
		boomObj.GetComponent<ExplosiveScript>().myExplosion();
		yield return new WaitForSeconds(0.6f);
		tomObj.GetComponent<MoveToAlt>().activateTrigger();
	}
	
	/// <summary>
	/// waveCount counts down from the full wave list, so waveList[Length - waveCount] is the next
	/// wave: with 3 waves, a count of 3 picks index 0. If any lane still has walkers, it checks
	/// again after 0.1s. Otherwise it schedules that wave's spawns at random delays and calls
	/// itself again 0.1s after the earliest one, by which time that spawn has marked its lane busy.
	/// It stops once waveCount reaches zero.
	/// </summary>
	IEnumerator startWave(int waveCount, float delay) {
		Debug.Log("startWave(" + waveCount + "," + delay + ")");

		// Runs whenever this routine is entered with one wave left, before the delay.
		if (waveCount == 1) {
			//do explosion here...
			StartCoroutine(explodingDoors());
		}

		yield return new WaitForSeconds(delay);
		
		//Wave Read for Next Wave?
		readyForNextWave = true;
		float nextWaveCountdown = 1f;
		
		//check each lane isw empty
		for (int i = 0; i < navLanes.Length; i++) {
			if (navLanes[i].laneInUse > 0) {
				readyForNextWave = false;
			}
		}

		//check if still more waves?
		if (waveCount > 0) {
			if (readyForNextWave) {
				
				// Starts above the default grouping range so that the first drawn delay replaces
				// it.
				float closestTime = 100f;
				for (int i = 1; i <= waveList[waveList.Length - waveCount].count; i++) {
					float seconds = Random.Range(waveGroupingMin, waveGroupingMax);
					if (closestTime > seconds) {
						closestTime = seconds;
					}
					
					StartCoroutine(sendTarget(seconds));
				}

				nextWaveCountdown = closestTime + 0.1f;
				
				waveCount -= 1;
				remainingWaves -= 1;
				waveCounter_TMP.text = remainingWaves + string.Empty;
				
			} else {
				
				nextWaveCountdown = 0.1f;
				
			}
			StartCoroutine(startWave(waveCount, nextWaveCountdown));
		}
		yield return null;
	}

	/// <summary>
	/// Spawns one walker from the first type's prefab after the delay. A lane already in use keeps
	/// its direction so all walkers on it travel the same way, while an empty lane takes the random
	/// direction.
	/// </summary>
	IEnumerator sendTarget(float delay) {
		yield return new WaitForSeconds(delay);
				
		targetCount += 1;
		Debug.Log("TargetIndex: " + targetCount + "|" + delay);
		GameObject prefabObj = targetType[0].targetPrefab;
		
		int laneIndex = Random.Range(0, navLanes.Length);
		int laneDirection = Random.Range(0, 2);
		
		Vector3 prefabPos;
		Quaternion prefabRot;
		Transform prefabDest;
		
		if (navLanes[laneIndex].laneInUse > 0) {
			//0 = North..
			if (navLanes[laneIndex].laneDirection == 0) {
				navLanes[laneIndex].laneDirection = 0;
				
				prefabPos = navLanes[laneIndex].wp1.transform.position;
				prefabRot = Quaternion.Euler(0f, 90f, 0f);
				prefabDest = navLanes[laneIndex].wp2.transform;
			} else {
				navLanes[laneIndex].laneDirection = 1;
				
				prefabPos = navLanes[laneIndex].wp2.transform.position;
				prefabRot = Quaternion.Euler(0f, 270f, 0f);
				prefabDest = navLanes[laneIndex].wp1.transform; 				
			}
		} else {
			//repositioning mechanism
			if (laneDirection == 0) {
				navLanes[laneIndex].laneDirection = 0;
				
				prefabPos = navLanes[laneIndex].wp1.transform.position;
				prefabRot = Quaternion.Euler(0f, 90f, 0f);
				prefabDest = navLanes[laneIndex].wp2.transform;
			} else {
				navLanes[laneIndex].laneDirection = 1;
				
				prefabPos = navLanes[laneIndex].wp2.transform.position;
				prefabRot = Quaternion.Euler(0f, 270f, 0f);
				prefabDest = navLanes[laneIndex].wp1.transform; 
			}
		}

		// Counted here; startWave holds the next wave until every lane's count is back at zero.
		navLanes[laneIndex].laneInUse++;

		GameObject currentModel;
		currentModel = Instantiate(prefabObj, prefabPos, prefabRot);
		currentModel.name = "Pomoh(" + targetCount + ")" + prefabPos;

		// The walker gets its id, lane and direction, plus a single destination waypoint.
		pomohMove = currentModel.GetComponent<MoveToAlt3>();
		pomohMove.targetID = targetCount;
    	pomohMove.targetLane = laneIndex;
    	pomohMove.targetDirection = navLanes[laneIndex].laneDirection;

		pomohMove.points = new Transform[1];
		pomohMove.points[0] = prefabDest;

		// Speed comes from index Length - (remainingWaves + 1). startWave has already lowered
		// remainingWaves when it schedules the spawns, so during the first of 3 waves
		// remainingWaves is 2 and index 0 is read.
		pomohMove.agentSpeed = waveList[waveList.Length - (remainingWaves + 1)].speed;

		activeTargets += 1;
		yield return null;
	}

	/// <summary>
	/// Same in-place shuffle as in Level01Control: each position i, working from the end, swaps
	/// with a random position from 0 to i-1.
	/// </summary>
	private void randomizeArray(int[] myarray) {
		for (int i = myarray.Length - 1; i > 0; i--) {
			int ptr = Random.Range(0, i);
			
			int temp = myarray[i];
			myarray[i] = myarray[ptr];
			myarray[ptr] = temp;
		}
	}

	/// <summary>
	/// The same shuffle applied to per-target records, moving whole records so that lane, direction
	/// and status stay together.
	/// </summary>
	private void randomizeSerial(targetTypeOrderList[] serialList) {
		for (int i = serialList.Length - 1; i > 0; i--) {
			int ptr = Random.Range(0, i);
			
			targetTypeOrderList temp = serialList[i];
			serialList[i] = serialList[ptr];
			serialList[ptr] = temp;
		}
	}

	/// <summary>
	/// Plays the Show and HealthShow states on the main canvas animator after the delay.
	/// </summary>
	IEnumerator loadHUD(float time){
		yield return new WaitForSeconds(time);
		mainCanvas.GetComponent<Animator>().Play("Show");
		mainCanvas.GetComponent<Animator>().Play("HealthShow");
	}
}
