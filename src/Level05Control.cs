/*
 * Runs one wave-based level: on start it resolves the level's index, marks the level unlocked in
 * the session data and the save file, totals the targets from the wave list and starts the intro
 * animations. Update moves levelGamestate from the intro to the waves once the intro Animator
 * reaches IntroDone, and to state 4 once no waves or targets remain. startWave calls itself once
 * per wave and schedules sendTarget coroutines, each of which places one target on a lane from
 * navLanes. The lane fields laneInUse and laneDirection are shared by these coroutines and decide
 * when the next wave may begin.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Level05Control : MonoBehaviour {
	
    /// <summary>
    /// Assigned in Start, so other scripts reach the most recently started instance through this
    /// static field.
    /// </summary>
    public static Level05Control control;
    public GameObject mainCanvas;
    public GameObject TargetContainer;

    //Objects to Control
    public GameObject maskObj;
    Animator maskAnim;
    public GameObject introObj;
    Animator introAnim;
    public GameObject pomohObj;
    Animator pomohAnim;
    /// <summary>
    /// Only its length is used here, to cap maxActiveTargets in Start.
    /// </summary>
    public GameObject[] targetList;

    //Target Types
    [Serializable]
    public class targetTypesList {
        public GameObject targetPrefab;
        public string targetName;
        public int targetCount;
    }

    //Other Variables
    public int levelGamestate;
    public bool isRunningSequence;
    /// <summary>
    /// Indexed by the type number given to sendTarget. Type 0 gets the PepperPup_Lvl5 setup and any
    /// other type gets the MoveToAlt5 setup.
    /// </summary>
    public targetTypesList[] targetType;
    public int totalTargets = 1;
    public int totalTargetsRemaining;

    [Header("Wave Settings")]
    public waveData[] waveList;
    public int minActiveTargets = 2;
    public int maxActiveTargets = 5;
    public float waveGroupingMin = 1;
    public float waveGroupingMax = 4;
    public int maxPerLane = 2;

    [Space(10)]
    public int targetCount;
    public int activeTargets;
    public int remainingWaves;

    /// <summary>
    /// countCounter counts the type-0 targets already scheduled for the wave, and speed becomes the
    /// agentSpeed of every target spawned by that wave.
    /// </summary>
    [Serializable]
    public class waveData {
        public int count;
        public int count2;
        public int countCounter;
        public int speed;
    }

    [Serializable]
    public class targetTypeOrderList {
        public int targetTypeID; //array index of targetType
        public int targetTypeLane;
        public int targetTypeDirection;
        public bool targetTypeHitStatus;
        public bool targetQueueSkip;
    }

    /// <summary>
    /// laneInUse counts the targets placed on the lane. laneDirection 0 means travel from the first
    /// waypoint to the last, and 1 means the reverse.
    /// </summary>
    [Serializable]
    public class navLaneList {
        public int laneInUse;
        public int laneDirection;
        public int laneOccupiedBy;
        public GameObject[] waypoints;
    }

    public int totalTargetsCounter = 1;
    public targetTypeOrderList[] targetTypeOrder;
    public navLaneList[] navLanes;
    public navLaneList[] reservedLanes;
    public int orderIndex;
    public int currentTargetsRemaining;
    public int targetHit;

    public TMP_Text waveCounter_TMP;

    PepperPup_Lvl5 pupMove;
    MoveToAlt5 pomohMove;

    bool doorBusted = false;
    public GameObject boomObj;

    public GameObject tomObj;

    void Start() {
        control = this;

		//Check unique level ID

		string currentSceneName;

		// A negative currentLevel means no index is set, so the scene name is matched against
		// levelList. If no entry matches, currentLevel stays negative.
		if (GameControl.control.currentLevel < 0) {

			currentSceneName = SceneManager.GetActiveScene ().name;

			for (int i = 0; i < ScreenManager.control.levelList.Count; i++) {

				if(ScreenManager.control.levelList[i].levelSceneName == currentSceneName) {

					GameControl.control.currentLevel = i;
					GameControl.control.currentLevelName = currentSceneName;
					break;
				}
			}

		} else {

			// Otherwise the scene name is read from levelList at the stored index, so that index
			// must be in range.
			currentSceneName = ScreenManager.control.levelList [GameControl.control.currentLevel].levelSceneName;
			GameControl.control.currentLevelName = currentSceneName;
			
		}

		//Level Save status


		bool exists = false;

		// Every session entry with this scene name is marked unlocked, and exists records whether
		// any entry matched.
		for(int i = 0; i < GameControl.control.CurrentSessionData.Count; i++){ 
			if(GameControl.control.CurrentSessionData [i].levelSceneName == currentSceneName){

				GameControl.control.CurrentSessionData [i].Unlocked = true;
				exists = true;
			}
		}

		// With no matching entry, a new unlocked entry is added for this scene, so getSceneIndex
		// below has an entry to find.
		if(!exists){

			SaveData lData = new SaveData ();

			lData.Level = GameControl.control.currentLevel;
			lData.levelSceneName = currentSceneName;
			lData.Unlocked = true;

			GameControl.control.CurrentSessionData.Add (lData);
		}

		//SAVE PLAYER DATA OVER
		int currentSceneIndex = GameControl.control.getSceneIndex(currentSceneName);
		int savedSceneIndex = 0;
		// The save file's entry for this scene is replaced by the session entry. If the file has
		// no entry for the scene, or an empty list, the session entry is appended instead.
		SaveFile save = SaveFile.Load(false, false);

		//if there are levels in the save list, find the corresponding index
		if (save.SaveDataList.Count > 0) {
			savedSceneIndex = save.getSceneIndex (currentSceneName);
			if (savedSceneIndex >= 0) {//Update scene save
				save.SaveDataList [savedSceneIndex] = GameControl.control.CurrentSessionData [currentSceneIndex];//currentSceneIndex
			} else {//Scene not found, save to te list
				save.SaveDataList.Add (GameControl.control.CurrentSessionData [currentSceneIndex]);
			}
		} else {//No levels in list, create one
			save.SaveDataList.Add(GameControl.control.CurrentSessionData[currentSceneIndex]);
		}
			
		GameControl.control.CurrentSessionData [currentSceneIndex].levelAttempts++;

		save.Save();

		//Start game LEVEL SEQUENCE
		GameControl.control.introDone = false;
		// introDone is cleared here and set again in Update on the frame after the intro finishes.
		StartCoroutine(GameControl.control.playIntro(1));

        //Count targets and set lists
        for (int w = 0; w < waveList.Length; w++) {
            // Each wave adds count plus count2 to both totals. For waves (2,3) and (4,1),
            // totalTargetsRemaining grows by 10 and totalTargets goes from its starting 1 to 11,
            // then to 12 after the increment below.
            totalTargetsRemaining = totalTargetsRemaining + (waveList[w].count + waveList[w].count2);
            totalTargets = totalTargets + (waveList[w].count + waveList[w].count2);
        }

		//GameObject added in array
		totalTargets++;

		GameControl.control.gameStatus = 0;
        // availableTargets holds this padded total until Update zeroes it in state 4.
        GameControl.control.availableTargets = totalTargets;

        // The cap cannot exceed the number of entries in targetList.
        if (maxActiveTargets > targetList.Length) {
            maxActiveTargets = targetList.Length;
        }

        totalTargetsCounter = totalTargets;
        // Sized to the padded total, then filled with one entry for each unit of targetCount,
        // summed over all types.
        targetTypeOrder = new targetTypeOrderList[totalTargets];

        //Preset target order
        int counterID = 0;
        int orderCounter = 0;

        // counterID advances for every type, including types with a zero count, so targetTypeID
        // always equals the type's index in targetType.
        foreach (targetTypesList tType in targetType) {
            if (tType.targetCount > 0) {
                for (int i = tType.targetCount; i > 0; i--) {
                    targetTypeOrder[orderCounter] = new targetTypeOrderList();
                    targetTypeOrder[orderCounter].targetTypeID = counterID;
                    targetTypeOrder[orderCounter].targetTypeDirection = UnityEngine.Random.Range(0, 2);
                    // A lane and direction are drawn here for each order entry, but sendTarget
                    // draws its own lane and direction at spawn time.
                    targetTypeOrder[orderCounter].targetTypeLane = UnityEngine.Random.Range(0, navLanes.Length);
                    targetTypeOrder[orderCounter].targetTypeHitStatus = false;
                    targetTypeOrder[orderCounter].targetQueueSkip = false;
                    orderCounter++;
                }
            }
            counterID++;
        }

        //Level setup
        remainingWaves = waveList.Length;
        // Shows the waves still to be scheduled, and startWave lowers it as each wave goes out.
        waveCounter_TMP.text = remainingWaves + "";

        maskAnim = maskObj.GetComponent<Animator>();
        introAnim = introObj.GetComponent<Animator>();
        pomohAnim = pomohObj.GetComponent<Animator>();

        //Level Intro sequence
        maskAnim.speed = 1;
        maskAnim.SetInteger("animationStage", 1);

        introAnim.speed = 1;
        introAnim.Play("Intro");
        pomohAnim.Play("Walking");

        
    } //end of start()

    void Update() {

        //Check intro animation        
        if (levelGamestate == 0) {
            // The intro is taken as done when its Animator enters the IntroDone state. After that,
            // levelGamestate 3 stops this check from running again and starts the waves.
            if (introAnim.GetCurrentAnimatorStateInfo(0).IsName("IntroDone")) {
                StartCoroutine(loadHUD(0.0f));
                levelGamestate = 3;
                GameControl.control.startTime = Time.time;
                GameControl.control.gameStatus = 5;
                Invoke("wSwitch", 0f);

                pomohAnim.Play("Idle");
            }
        } else if (levelGamestate == 3 && GameControl.control.gameStatus == 5) {
            // gameStatus 5 is set in the same frame that levelGamestate becomes 3. Switching it to
            // 1 here means this branch runs once, so the wave chain starts only once.
            GameControl.control.introDone = true;
            GameControl.control.gameStatus = 1;
            // Passing the full length makes the first call run wave index 0.
            StartCoroutine(startWave(waveList.Length,0f));

        } else if (levelGamestate == 3 && GameControl.control.gameStatus == 1 && remainingWaves == 0 && totalTargetsRemaining == 0) {
            // This is reached only after every wave has been scheduled and totalTargetsRemaining
            // has come down to zero.
            levelGamestate = 4;
            GameControl.control.availableTargets = 0;
        }

    } //end of update

	/// <summary>
	/// Re-invokes itself after a random 1.5 to 3 seconds, so once it is called it keeps repeating.
	/// </summary>
	void playthisdelay(){
		pomohAnim.Play("Idle");

		pomohAnim.Play("Waving");

		Invoke ("playthisdelay", UnityEngine.Random.Range (1.5f, 3f));
	}

    void wSwitch() {
        // Three slots are created: slot 0 gets 1, slot 1 gets 2, and slot 2 keeps 0. weaponIndex
        // selects slot 0 before Animate is called.
        WeaponSwitch.Instance.weapon = new int[3];
        WeaponSwitch.Instance.weapon[0] = 1;
        WeaponSwitch.Instance.weapon[1] = 2;
        WeaponSwitch.Instance.weaponIndex = 0;
        WeaponSwitch.Instance.Animate();
    }

    /// <summary>
    /// Handles one wave per call, then schedules the next call. waveCount is the number of waves
    /// still to run, so the current wave is waveList[waveList.Length - waveCount]; for example, 3
    /// waves with waveCount 3 give wave 0. At waveCount 0 the chain ends.
    /// </summary>
    IEnumerator startWave(int waveCount, float delay) {

        // Fires on the last wave. doorBusted keeps the explosion from repeating when that wave is
        // retried because lanes are busy.
        if (waveCount == 1 && !doorBusted) {
            doorBusted = true;
            StartCoroutine(explodingDoors());
        }

        yield return new WaitForSeconds(delay);

        bool readyForNextWave = true;
        float nextWaveCountdown = 1f;

        //Check for targets in current pathed lanes
        for (int i = 0; i < navLanes.Length; i++) {
            if (navLanes[i].laneInUse > 0) {
                readyForNextWave = false;
            }
        }

        if (waveCount > 0) {

            if (readyForNextWave) {

                float closestTime = 100f;

                // Schedules count plus count2 spawns, each after its own random delay between
                // waveGroupingMin and waveGroupingMax.
                for (int i = 1; i <= (waveList[(waveList.Length - waveCount)].count + waveList[(waveList.Length - waveCount)].count2); i++) {

                    float seconds = UnityEngine.Random.Range(waveGroupingMin, waveGroupingMax); //Random target grouping time

                    // closestTime keeps the earliest of these delays and sets when the next wave
                    // check runs.
                    if (closestTime > seconds) {
                        closestTime = seconds;
                    }

                    //Send Target, which target?
                    int typeToSend;

                    // Type 0 is forced when the spawns left after this one are fewer than the
                    // type-0 targets still owed. For example, with count 2, count2 3 and none sent
                    // yet, at i 4 one spawn remains and two are owed, so spawns 4 and 5 are both
                    // type 0. Together with the cap below, each wave sends exactly count type-0
                    // and count2 type-1 targets.
                    if (((waveList[(waveList.Length - waveCount)].count + waveList[(waveList.Length - waveCount)].count2) - i) < (waveList[waveList.Length - waveCount].count - waveList[waveList.Length - waveCount].countCounter)) {
                        typeToSend = 0;
                    } else {

                        //Check if max amount of type 0 has been sent
                        if (waveList[waveList.Length - waveCount].countCounter < waveList[waveList.Length - waveCount].count) {
                            // The integer Range excludes its upper bound, so this yields 0 or 1.
                            typeToSend = UnityEngine.Random.Range(0, 2);
                        } else {
                            typeToSend = 1;
                        }

                    }

                    if (typeToSend == 0) {
                        // Counted when the spawn is scheduled, not when the target appears.
                        waveList[waveList.Length - waveCount].countCounter++;
                    }

                    StartCoroutine(sendTarget(seconds, typeToSend));

                }

                // The next check runs 0.1 seconds after the earliest spawn, by which time that
                // target has normally raised laneInUse. The next wave then waits until the lanes
                // clear.
                nextWaveCountdown = closestTime + 0.1f;

                waveCount--;
                remainingWaves--;

                //Update DOOM counter
                waveCounter_TMP.text = remainingWaves + "";

            } else {
                // While lanes are busy, the wave is not consumed and the check repeats in 2
                // seconds.
                nextWaveCountdown = 2f;
            }

            StartCoroutine(startWave(waveCount, nextWaveCountdown));


        }

        yield return null;

    }

    /// <summary>
    /// Waits, then places one target of typeToSend on a random lane. If that lane cannot take the
    /// target, it undoes the targetCount increment and tries again after 0.5 seconds, with a new
    /// lane and direction drawn.
    /// </summary>
    IEnumerator sendTarget(float delay, int typeToSend) {

        yield return new WaitForSeconds(delay);
        // targetCount supplies both the target's ID and the number in its name.
        targetCount++;
        GameObject prefabObj = targetType[typeToSend].targetPrefab;
        // These defaults are replaced whenever a lane is found.
        Vector3 prefabPos = new Vector3(0, 0f, 15);
        Quaternion prefabRot = Quaternion.Euler(0, 270f, 0);

        //Pick lane and direction to spawn
        int laneIndex = UnityEngine.Random.Range(0, navLanes.Length);
        int laneDirection = UnityEngine.Random.Range(0, 2);
        int wpLength = navLanes[laneIndex].waypoints.Length;
        int wpLastIndex = wpLength - 1;
        bool foundALane = false;

        // An occupied lane keeps its current direction, and the rolled laneDirection is ignored.
        // The target joins only if the lane is below maxPerLane; with maxPerLane 2 and laneInUse
        // 2, no lane is found.
        if (navLanes[laneIndex].laneInUse > 0) { //Other targets are currently using this lane
            if (navLanes[laneIndex].laneDirection == 0) {
                if (navLanes[laneIndex].laneInUse < maxPerLane) {//Same direction, less than max targets per lane
                    navLanes[laneIndex].laneDirection = 0;

                    // Direction 0 starts at the first waypoint facing 90 degrees, and direction 1
                    // starts at the last waypoint facing 270 degrees.
                    prefabPos = navLanes[laneIndex].waypoints[0].transform.position;
                    prefabRot = Quaternion.Euler(0, 90f, 0);
                    foundALane = true;
                }

            } else {
                if (navLanes[laneIndex].laneInUse < maxPerLane) {//Same direction, less than max targets per lane
                    navLanes[laneIndex].laneDirection = 1;

                    prefabPos = navLanes[laneIndex].waypoints[wpLastIndex].transform.position;
                    prefabRot = Quaternion.Euler(0, 270f, 0);
                    foundALane = true;
                }

            }
        } else {

            // A free lane takes the rolled direction.
            if (laneDirection == 0) {

                navLanes[laneIndex].laneDirection = 0;

                prefabPos = navLanes[laneIndex].waypoints[0].transform.position;
                prefabRot = Quaternion.Euler(0, 90f, 0);
                foundALane = true;

            } else {

                navLanes[laneIndex].laneDirection = 1;

                prefabPos = navLanes[laneIndex].waypoints[wpLastIndex].transform.position;
                prefabRot = Quaternion.Euler(0, 270f, 0);
                foundALane = true;

            }

        }

        if (foundALane) {

            // laneInUse rises only when a target is actually placed, and startWave waits on this
            // counter.
            navLanes[laneIndex].laneInUse++;

            GameObject currentModel = Instantiate(prefabObj, prefabPos, prefabRot);
            currentModel.transform.parent = TargetContainer.transform;

            //Add Pepperpup settings
            if (typeToSend == 0) {
                currentModel.name = "PepperPup(" + targetCount + ")";

                pupMove = currentModel.GetComponent<PepperPup_Lvl5>();

                pupMove.TargetContainer = TargetContainer;
                pupMove.targetID = (targetCount);
                pupMove.targetLane = laneIndex;
                pupMove.targetDirection = navLanes[laneIndex].laneDirection;
                pupMove.points = new Transform[wpLength];

                if (navLanes[laneIndex].laneDirection == 0) {

                    for (int i = 0; i < wpLength; i++) {
                        pupMove.points[i] = navLanes[laneIndex].waypoints[i].transform;
                    }

                } else {

                    // Direction 1 copies the waypoints in reverse. With 4 waypoints, points[0] is
                    // waypoints[3] and points[3] is waypoints[0].
                    for (int i = 0; i < wpLength; i++) {
                        pupMove.points[i] = navLanes[laneIndex].waypoints[(wpLastIndex - i)].transform;
                    }

                }

                // remainingWaves has already been lowered for the wave that scheduled this spawn,
                // so this index is that wave. For example, with 3 waves the first wave leaves
                // remainingWaves at 2, which gives index 0.
                pupMove.agentSpeed = waveList[(waveList.Length - (remainingWaves + 1))].speed;

                //Add Pomoh settings
            } else {
                currentModel.name = "Pomoh(" + targetCount + ")";

                pomohMove = currentModel.GetComponent<MoveToAlt5>();

                pomohMove.targetID = (targetCount);
                pomohMove.targetLane = laneIndex;
                pomohMove.targetDirection = navLanes[laneIndex].laneDirection;
                pomohMove.points = new Transform[wpLength];

                if (navLanes[laneIndex].laneDirection == 0) {

                    for (int i = 0; i < wpLength; i++) {
                        pomohMove.points[i] = navLanes[laneIndex].waypoints[i].transform;
                    }

                } else {

                    for (int i = 0; i < wpLength; i++) {
                        pomohMove.points[i] = navLanes[laneIndex].waypoints[(wpLastIndex - i)].transform;
                    }

                }

                pomohMove.agentSpeed = waveList[(waveList.Length - (remainingWaves + 1))].speed;
            }

            // Counted only after a successful placement, not on retries.
            activeTargets++;

            yield return null;

        } else { //All lanes full, wait another half second, recheckin' yo.
            // Undoes the increment above, so the retry reuses the same number.
            targetCount--;
            StartCoroutine(sendTarget(0.5f, typeToSend));
        }

    }

    /// <summary>
    /// Swaps in place: from the last index down to 1, each element is swapped with a random index
    /// strictly below it, because the integer Range excludes i.
    /// </summary>
    private void randomizeArray(int[] myarray) {
        for (int i = myarray.Length - 1; i > 0; i--) {

            int r = UnityEngine.Random.Range(0, i);
            int tmp = myarray[i];
            myarray[i] = myarray[r];
            myarray[r] = tmp;
        }
    }

    /// <summary>
    /// Same swap pattern as randomizeArray, applied to order entries.
    /// </summary>
    private void randomizeSerial(targetTypeOrderList[] serialList) {
        for (int i = serialList.Length - 1; i > 0; i--) {

            int r = UnityEngine.Random.Range(0, i);
            targetTypeOrderList tmpList = serialList[i];
            serialList[i] = serialList[r];
            serialList[r] = tmpList;
        }
    }

    /// <summary>
    /// After the delay, plays Show and then HealthShow on the canvas Animator.
    /// </summary>
    IEnumerator loadHUD(float time) {
        yield return new WaitForSeconds(time);
        mainCanvas.GetComponent<Animator>().Play("Show");
        mainCanvas.GetComponent<Animator>().Play("HealthShow");
    }

    /// <summary>
    /// Sets off the explosion, then after 0.6 seconds calls activateTrigger on tomObj's MoveToAlt.
    /// </summary>
    IEnumerator explodingDoors() {
        yield return new WaitForSeconds(0f);
        boomObj.GetComponent<ExplosiveScript>().myExplosion();
        yield return new WaitForSeconds(0.6f);
        tomObj.GetComponent<MoveToAlt>().activateTrigger();
    }

} //end of level05Control
