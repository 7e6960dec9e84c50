/*
 * Runs a three-stage target-shooting level. Start marks the level as unlocked and attempted in the
 * session data and the save file, starts the music, then plays an intro that leads into stage 0.
 * In stage 0, random waves of pop-up targets are raised until the stage total has been spawned.
 * Stage 1 turns the camera, loads a second target set and raises targets one at a time into free
 * slots on a random timer. When that sequence is used up, stage 2 spawns scripted rounds of swing
 * prefabs, and after the last round the game status is set to 2. Targets are raised, auto-lowered
 * or lowered on a hit by coroutines that share the counters and slot flags the stage pollers read
 * every half second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using TMPro;

public class Level07Control : MonoBehaviour
{
    /// <summary>
    /// Set in Start rather than Awake, so other scripts can read it only after this object's Start
    /// has run.
    /// </summary>
    public static Level07Control control;

    /// <summary>
    /// Indexes tParameter for the running stage: 0 for waves, 1 for the timed sequence and 2 for
    /// swing targets, so tParameter needs at least three entries.
    /// </summary>
    public int currentStage;

    public Canvas introCanvas;
    private AudioSource aSource;
    public AudioClip[] introFx;
    public Text introText;
    public Animator introAnim;

    public GameObject[] spawnPoints;
    /// <summary>
    /// Filled in Start in the same order as spawnPoints, so spawnTarget can use one index for both
    /// arrays.
    /// </summary>
    private spawnPoint[] spawnInterface;

    /// <summary>
    /// createSwingTarget uses positions up to 6, so at least seven entries are needed.
    /// </summary>
    public GameObject[] spawnTargets;

#region GameControl

    /// <summary>
    /// Held between -1 and 1; startButton also uses it to pick which target set to load.
    /// </summary>
    public int finalDirection;
    public GameObject mainCanvas;
    public Animator CameraControl;
    public TMP_Text targetCounter_TMP;
    /// <summary>
    /// The direct children of each set are its targets. Set 0 serves stage 0, set 1 serves stage 1,
    /// and set 2 is loaded only by startButton when finalDirection is 1.
    /// </summary>
    public GameObject[] targetObjectSets;
    /// <summary>
    /// Each target's child 0 carries the Rigidbody and the tag. Under it, child 1 holds the face
    /// SpriteRenderer and child 2 the Animator used for glow and blink.
    /// </summary>
    private GameObject[] targetObjectList;

    #region Variable Declarations

    [System.Serializable]
    public class targetTypesList
    {
        public string              targetName;
        public Sprite              targetSprite;
        public int                 targetCount;
    }

    /// <summary>
    /// Indexed by targetsList.targetType; the name and sprite are pushed onto a target when it is
    /// raised.
    /// </summary>
    public targetTypesList[] targetTypes;

    [System.Serializable]
    public class targetsList
    {
        public int                 targetType;
        public bool                hitStatus;
    }

    /// <summary>
    /// One entry per target the stage will raise, in raise order and indexed by orderIndex, so its
    /// length is the stage's total.
    /// </summary>
    public targetsList[] targetList;

    /// <summary>
    /// Per-stage tuning. Stay-up time is a random float between its minimum and maximum. The wait
    /// times are the gaps between raises in the timed sequence. The simultaneous bounds size the
    /// waves, and the maximum also caps live slots in the timed sequence.
    /// </summary>
    [System.Serializable]
    public class tParameters
    {
        public int                 totalTargets;
        public int                 secondaryTargets;
        public float               minWaitTime;
        public float               minTargetStayup = 2.00f;
        public float               maxTargetStayup = 5.00f;
        public int                 minSimultaneousTargets = 2;
        public int                 maxSimultaneousTargets = 6;
        public float               maxWaitTime = 3.00f;
        public float               busyWaitTime = 1.00f;
    }

    public tParameters[] tParameter;

    #endregion

    /// <summary>
    /// For each slot, the pending auto-lower coroutine created when a target goes live, kept so
    /// that a hit or a stage change can stop it.
    /// </summary>
    private IEnumerator[]          targetHitStatus;
    /// <summary>
    /// Busy flags per slot for the timed sequence. A flag is set when the slot is picked and
    /// cleared when its target is counted as lowered; generateTargetList resizes the array to the
    /// loaded set.
    /// </summary>
    public bool[]                  targetListActiveStatus;
    public bool[]                  secondarytargetListActiveStatus;
    /// <summary>
    /// The distinct slots picked for the current wave; the list is cleared at the start of each
    /// wave.
    /// </summary>
    public List<int>               activeTargetList = new List<int> ();
    /// <summary>
    /// Next position in targetList; each raised target takes the current value, and the value then
    /// goes up by one.
    /// </summary>
    public int                     orderIndex;

    /// <summary>
    /// Shown on the HUD. generateTargetList resets it to the stage total, and it drops by one each
    /// time a target is counted as lowered.
    /// </summary>
    public int totalTargetsCounter;
    /// <summary>
    /// Targets of the current wave that are still up; a new wave starts only after this reaches
    /// zero.
    /// </summary>
    public int currentTargetsRemaining;
    /// <summary>
    /// Stage 0 targets not yet raised; Start replaces this initial value with the stage total.
    /// </summary>
    public int totalTargetsRemaining = 1;
    /// <summary>
    /// True while a wave is being started; checkWaveSequence starts no new wave while it is set.
    /// </summary>
    public bool isRunningSequence;

    public GameObject              swingTargetPrefab;
    /// <summary>
    /// Swing instances stored by slot id; startStage2 sizes the array to spawnTargets.
    /// </summary>
    private GameObject[]           spawnedSwingTarget;

#endregion

    void Start()
    {
        control = this;

		string currentSceneName;

        // A negative currentLevel means the index is unknown, so it is found by matching the
        // active scene name against the level list. If nothing matches, currentLevel stays
        // negative, but the scene name is still used below.
        if(GameControl.control.currentLevel < 0){
			currentSceneName = SceneManager.GetActiveScene().name;
			for(int i = 0; i < ScreenManager. control.levelList.Count; i++){
				if(ScreenManager. control.levelList[i].levelSceneName == currentSceneName){
					GameControl. control.currentLevel = i;
					break;
				}
			}
		} else {
			currentSceneName = ScreenManager. control.levelList[GameControl. control.currentLevel].levelSceneName;
		}
		
		GameControl.control.currentLevelName = currentSceneName;

		bool exists = false;
		// Every session entry with this scene name gets unlocked; exists only records that at
		// least one matched.
		for(int i = 0 ; i < GameControl.control.CurrentSessionData.Count; i++){
			if(GameControl.control.CurrentSessionData[i].levelSceneName == currentSceneName){
				GameControl.control.CurrentSessionData[i].Unlocked = true;
				exists = true;
			}
		}

		// A new unlocked entry is added only when none matched, so the getSceneIndex lookup below
		// has an entry to find.
		if(!exists){
			SaveData dataHolder = new SaveData();
			dataHolder.Level = GameControl.control.currentLevel;
			dataHolder.levelSceneName = currentSceneName;
			dataHolder.Unlocked = true;
			GameControl.control.CurrentSessionData.Add(dataHolder);
		}

		// The session entry for this scene replaces the save's entry for the same scene if there
		// is one; otherwise it is appended.
		int currentSceneIndex = GameControl.control.getSceneIndex(currentSceneName);
		int savedSceneIndex = 0;
		SaveFile save = SaveFile.Load(false, false);
		if(save.SaveDataList.Count > 0){
			savedSceneIndex = save.getSceneIndex(currentSceneName);
			if(savedSceneIndex >= 0){
				save.SaveDataList[savedSceneIndex] = GameControl.control.CurrentSessionData[currentSceneIndex];
			} else {
				save.SaveDataList.Add(GameControl.control.CurrentSessionData[currentSceneIndex]);
			}
		} else {
			save.SaveDataList.Add(GameControl.control.CurrentSessionData[currentSceneIndex]);
		}

		GameControl.control.CurrentSessionData[currentSceneIndex].levelAttempts++;
		save.Save();

        GameControl.control.currentTrack = 1;
        GameControl.control.bgmSource.clip = GameControl.control.bgm[GameControl.control.currentTrack];
        GameControl.control.bgmSource.Play();

        StartCoroutine(GameControl.control.audioVolumeUp(0.75f, 4));
        GameControl.control.bgmSource.pitch = 0.9f;

        aSource = GetComponent<AudioSource>();

        spawnInterface = new spawnPoint[spawnPoints.Length];

        for (int i = 0; i < spawnPoints.Length; i++)
        {
            spawnInterface[i] = spawnPoints[i].GetComponent(typeof(spawnPoint)) as spawnPoint;
        }

        // loadTargetSet has to run first, because generateTargetList sizes the slot arrays from
        // the set it loads.
        loadTargetSet(0);
        generateTargetList(tParameter[0].totalTargets);
        totalTargetsRemaining = tParameter[0].totalTargets;

        StartCoroutine(introSequence(0.5f));
    }

    /// <summary>
    /// With the default 0.5 delay, the captions run 0.5 + 1.0 + 0.7 + 0.7, so stage 0 starts about
    /// 2.9 seconds after the call.
    /// </summary>
    IEnumerator introSequence(float startDelay)
    {
        yield return new WaitForSeconds(startDelay);

        introText.color = Color.black;
        introText.text = "HIT THE TARGETS!";
        introAnim.Play("FadeIn");
        yield return new WaitForSeconds(1.00f);
        introAnim.Play("FadeOut");
        yield return new WaitForSeconds(0.7f);
        introText.color = Color.black;
        introText.text = "Go!";
        introAnim.Play("FadeIn");
        aSource.PlayOneShot(introFx[0]);

        yield return new WaitForSeconds(0.7f);
        introCanvas.enabled = false;
        StartCoroutine(startStage0(0.00f));
    }

    /// <summary>
    /// Every entry gets type 0. The per-slot arrays are rebuilt from targetObjectList, so they
    /// match whichever set was loaded last.
    /// </summary>
    void generateTargetList(int numberOfTargets)
    {
        targetList = new targetsList[numberOfTargets];
        targetHitStatus = new IEnumerator[targetObjectList.Length];
        targetListActiveStatus = new bool[targetObjectList.Length];

        for (int i = 0; i < targetObjectList.Length; i++)
        {
            targetListActiveStatus[i] = false;
        }

        for (int i = 0; i < targetList.Length; i++)
        {
            targetList[i] = new targetsList();
            targetList[i].targetType = 0;
            targetList[i].hitStatus = false;
        }

        totalTargetsCounter = numberOfTargets;

        targetCounter_TMP.text = totalTargetsCounter + string.Empty;
    }

#region Stage Controls
    /// <summary>
    /// gameStatus 5 is the value checkWaveSequence needs before it will start another wave.
    /// isRunningSequence is set here and cleared by the first wave once its targets are started.
    /// </summary>
    IEnumerator startStage0(float delayStart)
    {
        currentStage = 0;

        yield return new WaitForSeconds(delayStart);

        StartCoroutine(loadHUD(0.0f));
        GameControl.control.startTime = Time.time;
        GameControl.control.gameStatus = 5;
        wSwitch(0);
        ChefPortrait.Instance.Ahh();
        ChefPortrait2.Instance.Ahh();

        isRunningSequence = true;

        StartCoroutine(initiateWaveSequence(0.00f));
    }

    IEnumerator startStage1(float delayStart)
    {
        currentStage = 1;

        yield return new WaitForSeconds(delayStart);

        // Any target from stage 0 still standing is lowered and marked inactive, and its
        // auto-lower stopped, so it is not treated as live once the camera moves away.
        for (int i = 0; i < targetObjectList.Length; i++)
        {
            if (targetObjectList[i].transform.GetChild(0).gameObject.tag == "ActiveTarget")
            {
                StopCoroutine(targetHitStatus[i]);
                targetObjectList[i].transform.GetChild(0).gameObject.tag = "InactiveTarget";
                targetObjectList[i].GetComponent<Animator>().enabled = true;

                targetObjectList[i].GetComponent<Animator>().Play("LowerEx");
            }
        }

        GameControl.control.gameStatus = 5;

        orderIndex = 0;
        
        // This must come after the lowering loop, because these calls replace targetObjectList and
        // targetHitStatus, which the loop indexes with stage 0's slots.
        loadTargetSet(1);
        generateTargetList(tParameter[1].totalTargets);
        // Moves the camera direction one step toward -1; the first raise follows 2 seconds later.
        movecamera(-1);

        

        StartCoroutine(initiateTargetSequence(2.0f));
    }

    /// <summary>
    /// The swing arrays are allocated before pomohSequence starts. The first swing round begins 7
    /// seconds after delayStart.
    /// </summary>
    IEnumerator startStage2(float delayStart)
    {
        currentStage = 2;

        secondarytargetListActiveStatus = new bool[spawnTargets.Length];
        spawnedSwingTarget = new GameObject[spawnTargets.Length];

        StartCoroutine(pomohSequence());

        yield return new WaitForSeconds(delayStart);

        GameControl.control.gameStatus = 5;


        StartCoroutine(initiateSwingTargetSequence(7.00f));
    }

    IEnumerator initiateWaveSequence(float startDelay)
    {
        activeTargetList.Clear();
        //Targets to activate at a time
        int activateMax;

        // Example: with 10 targets left to raise and a maximum of 6, activateMax is 6. With 4
        // left, activateMax is 4.
        if(totalTargetsRemaining < tParameter[currentStage].maxSimultaneousTargets)
        {
            activateMax = totalTargetsRemaining;
        } else {
            activateMax = tParameter[currentStage].maxSimultaneousTargets;
        }

        // The upper bound of the int overload of Random.Range is exclusive, hence the +1. If fewer
        // targets remain than the minimum, the cap wins. Example: with 1 left and a minimum of 2,
        // Range(1, 2) returns 1.
        int toActivate = UnityEngine.Random.Range(Mathf.Min(tParameter[currentStage].minSimultaneousTargets, activateMax), activateMax + 1);

        // createTargetList retries until it finds a slot not yet in this wave, so toActivate must
        // not exceed the set's size or the retry never ends. Each target raised here moves one
        // unit from the not-yet-raised count to the current-wave count.
        for(int i = 0; i < toActivate; i++)
        {
            //Create a Target List
            createTargetList();
            currentTargetsRemaining++;
            StartCoroutine(startTarget(activeTargetList[i], orderIndex));
            orderIndex++;
            totalTargetsRemaining--;
        }

        // Only one checker chain runs per wave: it reschedules itself while waiting and stops once
        // it starts the next wave or the next stage.
        StartCoroutine(checkWaveSequence(0.5f));
        isRunningSequence = false;
        yield return null;
    }

    IEnumerator checkWaveSequence(float waitDelay)
    {
        yield return new WaitForSeconds(waitDelay);

        // A new wave needs four things: the current wave fully lowered, no wave being started,
        // targets left to raise, and gameStatus 5.
        if(currentTargetsRemaining <= 0 && !isRunningSequence && totalTargetsRemaining > 0 && GameControl.control.gameStatus == 5)
        {
            Debug.Log("Running Next Wave Sequence");
            isRunningSequence = true;
            StartCoroutine(initiateWaveSequence(0.00f));
        } else if(totalTargetsRemaining <= 0) {
            currentStage = 1;
            Debug.Log("Done - Goto Next Stage");
            StartCoroutine(spawnTarget(4, 0.00f));
            StartCoroutine(startStage1(3.5f));
        } else { 
            StartCoroutine(checkWaveSequence(0.5f));
        }
    }

    /// <summary>
    /// Polls every half second until no slot is flagged busy, then only logs.
    /// </summary>
    IEnumerator checkTargetSequence(float waitDelay)
    {
        yield return new WaitForSeconds(waitDelay);

        bool allDone = true;
        for (int i = 0; i < targetListActiveStatus.Length; i++)
        {
            if (targetListActiveStatus[i])
            {
                allDone = false;
            }
        }

        if (allDone == false)
        {
            StartCoroutine(checkTargetSequence(0.5f));
        } else {
            Debug.Log("FINISHED!");
        }
    }

    /// <summary>
    /// Round one puts four swings on positions 0 to 3 with move 0 for 5 seconds and clears them
    /// after 6.5 seconds. Round two uses moves 2 and 4 for 7 seconds and clears after 9.5 seconds.
    /// Round three puts three swings on positions 4 to 6 with move 1. gameStatus becomes 2 9.5
    /// seconds after the last round starts.
    /// </summary>
    IEnumerator initiateSwingTargetSequence (float delayStart)
    {
        yield return new WaitForSeconds(delayStart);

        createSwingTarget(0, 0, 0, 0, 5.00f);
        createSwingTarget(1, 1, 1, 0, 5.00f);
        createSwingTarget(2, 2, 0, 0, 5.00f);
        createSwingTarget(3, 3, 1, 0, 5.00f);

        yield return new WaitForSeconds(6.50f);

        clearSwingTargets();

        createSwingTarget(0, 0, 0, 2, 7.00f);
        createSwingTarget(1, 1, 1, 4, 7.00f);
        createSwingTarget(2, 2, 1, 2, 7.00f);
        createSwingTarget(3, 3, 0, 4, 7.00f);

        yield return new WaitForSeconds(9.50f);

        clearSwingTargets();

        createSwingTarget(0, 4, 1, 1, 7.00f);
        createSwingTarget(1, 5, 0, 1, 7.00f);
        createSwingTarget(2, 6, 1, 1, 7.00f);

        yield return new WaitForSeconds(9.50f);

        GameControl.control.gameStatus = 2;
    }

    /// <summary>
    /// Stores the new instance under slot id, overwriting that slot. Type, move and timer are
    /// delivered to the instance's first child by SendMessage, which needs a receiver there or
    /// Unity logs an error.
    /// </summary>
    void createSwingTarget (int id, int pos, int type, int move, float timer)
    {
        spawnedSwingTarget[id] = Instantiate(swingTargetPrefab, spawnTargets[pos].transform.position, spawnTargets[pos].transform.rotation);
        spawnedSwingTarget[id].transform.GetChild(0).SendMessage ("updateType", type, SendMessageOptions.RequireReceiver);
        spawnedSwingTarget[id].transform.GetChild(0).SendMessage("updateMove", move, SendMessageOptions.RequireReceiver);
        spawnedSwingTarget[id].transform.GetChild(0).SendMessage("setTime", timer);
    }

    /// <summary>
    /// Destroys every stored instance; the slots keep their references afterwards.
    /// </summary>
    void clearSwingTargets()
    {
        for (int i = 0; i < spawnedSwingTarget.Length; i++)
        {
            Destroy(spawnedSwingTarget[i]);
        }
    }

    #endregion

    /// <summary>
    /// Reschedules itself until orderIndex reaches the end of targetList. While fewer than
    /// maxSimultaneousTargets are live, each pass raises one target into a random free slot and
    /// then waits a random time between minWaitTime and maxWaitTime. Otherwise it retries after
    /// busyWaitTime.
    /// </summary>
    IEnumerator initiateTargetSequence(float delayStart)
    {
        yield return new WaitForSeconds(delayStart);

        // In stage 1, stage 2 starts immediately, while checkTargetSequence separately waits for
        // the remaining targets to go down.
        if (orderIndex == targetList.Length)
        {
            if(currentStage == 1)
            {
                StartCoroutine(startStage2(0.00f));
            }
            Debug.Log("We are done! Waiting for everybody to finish.");

            StartCoroutine(checkTargetSequence(0.5f));
        }
        else
        {
            List<int> freeTargetIndex = new List<int>();

            for (int i = 0; i < targetListActiveStatus.Length; i++)
            {
                if (!targetListActiveStatus[i])
                {
                    freeTargetIndex.Add(i);
                }
            }

            // Example: 8 slots with 3 free gives 5 live. With a maximum of 6 one more may be
            // raised; with a maximum of 5 the busy branch runs.
            int currentActivatedTargets = targetObjectList.Length - freeTargetIndex.Count;

            if (freeTargetIndex.Count > 0 && currentActivatedTargets < tParameter[currentStage].maxSimultaneousTargets)
            {
                int r = UnityEngine.Random.Range(0, freeTargetIndex.Count);
                // The flag is set before startTarget so the next pass cannot pick the same slot.
                targetListActiveStatus[freeTargetIndex[r]] = true;
                StartCoroutine(startTarget(freeTargetIndex[r], orderIndex));

                orderIndex++;

                StartCoroutine(initiateTargetSequence(UnityEngine.Random.Range(tParameter[currentStage].minWaitTime , tParameter[currentStage].maxWaitTime)));
            }
            else
            {
                Debug.Log("All Targets are Busy");
                // The value is raised to at least 0.1 seconds, and the raised value stays in
                // tParameter.
                if(tParameter[currentStage].busyWaitTime < 0.10f)
                {
                    tParameter[currentStage].busyWaitTime = 0.10f;
                }
                
                StartCoroutine(initiateTargetSequence(tParameter[currentStage].busyWaitTime));
            }
        }
    }

    /// <summary>
    /// Picks a random slot and calls itself again until the pick is not already in
    /// activeTargetList, then appends it.
    /// </summary>
    void createTargetList()
    {
        int r = UnityEngine.Random.Range(0, targetObjectList.Length);
        if(activeTargetList.Contains(r))
        {
            createTargetList();
        } else {
            activeTargetList.Add(r);
        }
    }

    /// <summary>
    /// Example with stayTimer 3: the target rises at 1.0 seconds and goes live at 1.4. It blinks
    /// fast from 4.5, starts lowering at 4.9 and, if not hit first, is counted at 5.4.
    /// </summary>
    IEnumerator startTarget(int targetObjectIndex, int orderIndex)
    {
        float stayTimer = UnityEngine.Random.Range(tParameter[currentStage].minTargetStayup, tParameter[currentStage].maxTargetStayup);

        // The face sprite and score id come from the type of this order position's entry, not from
        // the slot.
        targetObjectList[targetObjectIndex].transform.GetChild(0).GetChild(1).GetComponent<SpriteRenderer>().sprite = targetTypes[targetList[orderIndex].targetType].targetSprite;
        targetObjectList[targetObjectIndex].transform.GetChild(0).SendMessage("updateScoreId", targetTypes[targetList[orderIndex].targetType].targetName);
        targetObjectList[targetObjectIndex].transform.GetChild(0).SendMessage("updateTargetIndex", targetObjectIndex);
        targetObjectList[targetObjectIndex].transform.GetChild(0).SendMessage("updateTargetOrderIndex", orderIndex);

        // Timed 0.4 seconds before the auto-lower begins: the lower starts at 1.0 + 0.4 +
        // stayTimer + 0.5, while this fires at stayTimer + 1.5.
        StartCoroutine(activateTargetBlinkFast(targetObjectIndex, stayTimer + 1.5f));
        
        

        StartCoroutine(activateTarget(targetObjectIndex, "RaiseEx", 1.00f, 0.40f, 0.00f, stayTimer));

        yield return null;
    }

    /// <summary>
    /// Sets the blink speed even when the target is no longer live, but plays Blink only while the
    /// target is tagged live. The fast variant below differs only in its speed.
    /// </summary>
    IEnumerator activateTargetBlink(int targetObjectIndex, float startDelay)
    {
        yield return new WaitForSeconds(startDelay);

        targetObjectList[targetObjectIndex].transform.GetChild(0).GetChild(2).GetComponent<Animator>().speed = 0.50f;

        if (targetObjectList[targetObjectIndex].transform.GetChild(0).gameObject.tag == "ActiveTarget")
        {
            targetObjectList[targetObjectIndex].transform.GetChild(0).GetChild(2).GetComponent<Animator>().Play("Blink");
        }
    }

    IEnumerator activateTargetBlinkFast(int targetObjectIndex, float startDelay)
    {
        yield return new WaitForSeconds(startDelay);

        targetObjectList[targetObjectIndex].transform.GetChild(0).GetChild(2).GetComponent<Animator>().speed = 1.25f;

        if (targetObjectList[targetObjectIndex].transform.GetChild(0).gameObject.tag == "ActiveTarget")
        {
            targetObjectList[targetObjectIndex].transform.GetChild(0).GetChild(2).GetComponent<Animator>().Play("Blink");
        }
    }

    /// <summary>
    /// Handles three steps, chosen by anim: a raise that makes the target live and schedules its
    /// own auto-lower, a hit lowering, and a timed lowering that runs only if the target is still
    /// live. Both lowering paths count a target only while its Rigidbody is non-kinematic, so each
    /// raise is counted once.
    /// </summary>
    IEnumerator activateTarget(int targetObjectIndex, string anim, float startDelay, float animDelay, float endDelay, float stayTimer)
    {
        yield return new WaitForSeconds(startDelay);

        targetObjectList[targetObjectIndex].GetComponent<Animator>().enabled = true;
        

        if (anim == "Raise" || anim == "RaiseEx")
        {
            targetObjectList[targetObjectIndex].GetComponent<Animator>().Play(anim);
            targetObjectList[targetObjectIndex].transform.GetChild(0).GetChild(2).GetComponent<Animator>().Play("Glow");

            yield return new WaitForSeconds(animDelay);
            // Once the raise clip has had animDelay to play, the Animator is turned off and the
            // body is made non-kinematic and tagged live.
            targetObjectList[targetObjectIndex].GetComponent<Animator>().enabled = false;

            targetObjectList[targetObjectIndex].transform.GetChild(0).GetComponent<Rigidbody>().isKinematic = false;
            targetObjectList[targetObjectIndex].transform.GetChild(0).gameObject.tag = "ActiveTarget";

            StartCoroutine(activateTargetBlink(targetObjectIndex, 0.00f));

            // The auto-lower is this same coroutine run with LowerEx, starting stayTimer + 0.5
            // seconds later; it is stored by slot so a hit or a stage change can stop it.
            targetHitStatus [targetObjectIndex] = activateTarget(targetObjectIndex, "LowerEx", stayTimer + 0.5f, 0.5f, 0.00f, stayTimer);
            StartCoroutine(targetHitStatus[targetObjectIndex]);

        } else if (anim == "LowerExHit") {

            // Stopping the pending auto-lower first keeps the timed path from also running for
            // this raise.
            StopCoroutine (targetHitStatus [targetObjectIndex]);
            targetObjectList[targetObjectIndex].GetComponent<Animator>().Play("LowerEx");

            yield return new WaitForSeconds(animDelay);

            if(targetObjectList[targetObjectIndex].transform.GetChild(0).GetComponent<Rigidbody>().isKinematic == false)
            {
                targetObjectList[targetObjectIndex].transform.GetChild(0).GetComponent<Rigidbody>().isKinematic = true;
                targetObjectList[targetObjectIndex].transform.GetChild(0).gameObject.tag = "InactiveTarget";
                currentTargetsRemaining = currentTargetsRemaining - 1;
                totalTargetsCounter = totalTargetsCounter - 1;
                targetCounter_TMP.text = totalTargetsCounter + string.Empty;
                targetListActiveStatus[targetObjectIndex] = false;
            }

        } else if (targetObjectList[targetObjectIndex].transform.GetChild(0).gameObject.tag == "ActiveTarget") {
            targetObjectList[targetObjectIndex].GetComponent<Animator>().Play(anim);
            targetObjectList[targetObjectIndex].transform.GetChild(0).GetChild(2).GetComponent<Animator>().Play("Dark");
            yield return new WaitForSeconds(animDelay);

            if (targetObjectList[targetObjectIndex].transform.GetChild(0).GetComponent<Rigidbody>().isKinematic == false)
            {
                targetObjectList[targetObjectIndex].transform.GetChild(0).GetComponent<Rigidbody>().isKinematic = true;
                targetObjectList[targetObjectIndex].transform.GetChild(0).gameObject.tag = "InactiveTarget";
                currentTargetsRemaining = currentTargetsRemaining - 1;
                totalTargetsCounter = totalTargetsCounter - 1;
                targetCounter_TMP.text = totalTargetsCounter + string.Empty;
                targetListActiveStatus[targetObjectIndex] = false;
            }
        }

        // endDelay only postpones the end of the coroutine; every caller here passes 0.
        yield return new WaitForSeconds(endDelay);
    }

    /// <summary>
    /// Plays Expand on the glow Animator, runs the hit lowering after 1 second, and counts the
    /// target 1 second after that. The target stays tagged live until it is counted.
    /// </summary>
    public void reinitiateTargetRoutine(int index)
    {
        targetObjectList[index].transform.GetChild(0).GetChild(2).GetComponent<Animator>().Play("Expand");
        StartCoroutine(activateTarget(index, "LowerExHit", 1.00f, 1.00f, 0.00f, 0.50f));
    }

#region Misc Controls

    IEnumerator loadHUD(float time)
    {
        yield return new WaitForSeconds(time);
        mainCanvas.GetComponent<Animator>().Play("Show");
        mainCanvas.GetComponent<Animator>().Play("HealthShow");
    }

    /// <summary>
    /// Every loadout value gives the same two weapon ids, 1 and 2, with the first selected;
    /// WeaponSwitch then rebuilds the loadout and animates.
    /// </summary>
    void wSwitch(int loadOut)
    {
        switch(loadOut)
        {
            case 0:
                WeaponSwitch.Instance.weapon = new int[2];
                WeaponSwitch.Instance.weapon[0] = 1;
                WeaponSwitch.Instance.weapon[1] = 2;
                WeaponSwitch.Instance.weaponIndex = 0;
                break;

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

#endregion


    /// <summary>
    /// Slot indices everywhere else refer to the hierarchy order of these children.
    /// </summary>
    void loadTargetSet(int setIndex)
    {
        int childCount = targetObjectSets[setIndex].transform.childCount;
        targetObjectList = new GameObject[childCount];

        for (int i = 0; i < childCount; i++)
        {
            targetObjectList[i] = targetObjectSets[setIndex].transform.GetChild(i).gameObject;
        }
    }

    /// <summary>
    /// Restarts the timed sequence on the set matching finalDirection: 1 loads set 2, -1 loads set
    /// 1, and anything else loads set 0. Pacing still comes from tParameter at currentStage.
    /// </summary>
    public void startButton()
    {
        StartCoroutine(pomohSequence());

        orderIndex = 0;

        switch(finalDirection)
        {
            case 1:
                loadTargetSet(2);
                generateTargetList(tParameter[2].totalTargets);
                break;

            case -1:
                loadTargetSet(1);
                generateTargetList(tParameter[1].totalTargets);
                break;

            default:
                loadTargetSet(0);
                generateTargetList(tParameter[0].totalTargets);
                break;
        }

        StartCoroutine(initiateTargetSequence(0.00f));
    }

    /// <summary>
    /// Example: a stored direction of -1 with a step of -1 gives -2, which is clamped to -1. A
    /// stored 0 with a step of +1 gives 1.
    /// </summary>
    public void movecamera(int direction)
    {
        finalDirection = CameraControl.GetInteger("direction");
        finalDirection = finalDirection + direction;

        if (finalDirection < -1)
        {
            finalDirection = -1;
        }

        if(finalDirection > 1)
        {
            finalDirection = 1;
        }

        CameraControl.SetInteger("direction", finalDirection);

    }

    /// <summary>
    /// Fires spawn points 0, 2 and 3 at once, and 0 and 3 again after 0.5 seconds. After 3 seconds
    /// it sets the direction straight to 1 instead of stepping it as movecamera does.
    /// </summary>
    IEnumerator pomohSequence()
    {
        StartCoroutine(spawnTarget(0, 0.00f));
        StartCoroutine(spawnTarget(2, 0.00f));
        StartCoroutine(spawnTarget(3, 0.00f));
        StartCoroutine(spawnTarget(0, 0.50f));
        StartCoroutine(spawnTarget(3, 0.50f));

        yield return new WaitForSeconds(3.00f);

        CameraControl.Play("Right120");

        finalDirection = 1;

        CameraControl.SetInteger("direction", finalDirection);
    }

    /// <summary>
    /// Calls spawnTarget on the cached spawnPoint at that index once delayTime has passed.
    /// </summary>
    IEnumerator spawnTarget (int targetSpawnPoint, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        spawnInterface[targetSpawnPoint].spawnTarget();
    }

}
