/*
 * Runs a three-stage target-shooting level. Start records the level in session and save data,
 * starts the music, caches spawn points and runs an intro coroutine that leads into stage 0. Stage
 * 0 raises pop-up targets one at a time from a child set. targetListActiveStatus marks which slots
 * are busy, and orderIndex counts how many targets have been launched. When every target is
 * launched, stage 1 spawns swing targets on a fixed timeline and moves the camera, then starts
 * stage 2, which enables objects and finally sets gameStatus to 2. Each pop-up target is driven by
 * chained coroutines (raise, blink, lower), and reinitiateTargetRoutine cuts the pending lower
 * short on a hit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class Level12Control : MonoBehaviour
{

    /// <summary>
    /// Set to the running instance in Start, so the instance that starts last is the one reachable
    /// here.
    /// </summary>
    public static Level12Control control;

    /// <summary>
    /// Describes one kind of target; startTarget reads its name and sprite through
    /// targetsList.targetType.
    /// </summary>
    [System.Serializable]
    public class targetTypesList {
        public string targetName;
        public Sprite targetSprite;
        public int targetCount;
    }

    /// <summary>
    /// One entry per target to be launched in a stage, indexed by launch order. generateTargetList
    /// sets every targetType to 0, so launched targets use targetTypes[0], and updateTargetList
    /// sets hitStatus.
    /// </summary>
    [System.Serializable]
    public class targetsList {
        public int targetType;
        public bool hitStatus;
    }

  /// <summary>
  /// Per-stage tuning, usually read as tParameter[currentStage]. The wait range paces launches, the
  /// stay-up range sets how long a raised target stays up, maxSimultaneousTargets caps how many
  /// slots are busy at once, and busyWaitTime is the retry delay when no launch is possible.
  /// </summary>
  [System.Serializable]
    public class tParameters {
        public int totalTargets;
        public int secondaryTargets;
        public float minWaitTime;
        public float minTargetStayup = 2.0f;
        public float maxTargetStayup = 5.0f;
        public int minSimultaneousTargets = 2;
        public int maxSimultaneousTargets = 6;
        public float maxWaitTime = 3.0f;
        public float busyWaitTime = 1.0f;
    }

    /// <summary>
    /// Selects the tParameter row used by initiateTargetSequence and startTarget; set to 0, 1 and 2
    /// as each stage starts.
    /// </summary>
    public int currentStage;
    public List<int> activeTargetList = new List<int>();
    public int totalTargetsRemaining = 1;
    /// <summary>
    /// Counted down by messagePomohHit; reaching zero or below sets gameStatus to 2.
    /// </summary>
    public int pomohTotal = 5;

    public Canvas introCanvas;
    public Text introText;
    public Animator introAnim;
    AudioSource aSource;
    public AudioClip[] introFx;

    public GameObject[] spawnPoints;
    /// <summary>
    /// Parallel to spawnPoints: entry i holds the spawnPoint component of spawnPoints[i], or null
    /// if that object has none.
    /// </summary>
    spawnPoint[] spawnInterface;
    public GameObject[] spawnTargets;

    public Animator CameraControl;
    /// <summary>
    /// Camera direction in the range -1..1, mirrored into the camera animator's "direction"
    /// parameter. startButton also uses it to choose the target set.
    /// </summary>
    public int finalDirection;

    public GameObject mainCanvas;
    public TMP_Text targetCounter_TMP;

    public GameObject[] targetObjectSets;
    /// <summary>
    /// Direct children of one targetObjectSets entry. Its indices are the slot indices shared by
    /// targetListActiveStatus and targetHitStatus.
    /// </summary>
    GameObject[] targetObjectList;
    public targetTypesList[] targetTypes;
    public targetsList[] targetList;
    public tParameters[] tParameter;
    /// <summary>
    /// For each slot, the scheduled "LowerEx" coroutine, kept so a hit can stop it with
    /// StopCoroutine.
    /// </summary>
    IEnumerator[] targetHitStatus;

    /// <summary>
    /// True from the moment a slot is chosen until its target is lowered and deactivated.
    /// </summary>
    public bool[] targetListActiveStatus;
    public bool[] secondarytargetListActiveStatus;
    /// <summary>
    /// Number of targets launched in the current stage, and also the next index into targetList.
    /// </summary>
    public int orderIndex;
    /// <summary>
    /// Reset to the stage total by generateTargetList and decremented once per deactivated target.
    /// </summary>
    public int totalTargetsCounter;
    public int currentTargetsRemaining;

    public GameObject swingTargetPrefab;
    /// <summary>
    /// Allocated in startStage1 with one slot per spawnTargets entry; the timeline uses ids 0 to 4
    /// as slots.
    /// </summary>
    GameObject[] spawnedSwingTarget;
    public GameObject[] stage1Activate;
    public GameObject[] stage2Activate;
    public GameObject[] stage3Activate;

    public GameObject pomohS1;
    public GameObject jumpingPomohs;

    // Start is called before the first frame update
    void Start()
    {
        // Assigned before anything else so other objects can reach this instance during their own
        // setup.
        control = this;

        // Save Level Data
        string levelName;
        
        // A negative currentLevel means the index is unknown, so it is looked up by matching scene
        // name in levelList. If no entry matches, it stays negative.
        if(GameControl.control.currentLevel < 0) {
            levelName = SceneManager.GetActiveScene().name;
            for(int i = 0; i < ScreenManager.control.levelList.Count; i++) {
                if(ScreenManager.control.levelList[i].levelSceneName == levelName) {
                    GameControl.control.currentLevel = i;
                    break;
                }
            }
        }
        else {
            levelName = ScreenManager.control.levelList[GameControl.control.currentLevel].levelSceneName;
        }

        GameControl.control.currentLevelName = levelName;

        // Check if we gave already created the GameControl data
        bool exists = false;
        // exists is true when session data for this scene already exists, and
        // the entry is unlocked again.
        for(int i = 0; i < GameControl.control.CurrentSessionData.Count; i++) {
            // The loop has no break, so every session entry with this scene name is unlocked.
            if(GameControl.control.CurrentSessionData[i].levelSceneName == levelName) {
                GameControl.control.CurrentSessionData[i].Unlocked = true;
                exists = true;
            }
        }

        if(!exists) {
            // First visit in this session: a new unlocked entry is appended for the scene.
            SaveData savedata = new SaveData();
            savedata.Level = GameControl.control.currentLevel;
            savedata.levelSceneName = levelName;
            savedata.Unlocked = true;
            GameControl.control.CurrentSessionData.Add(savedata);
        }

        // Position of this scene's entry in CurrentSessionData, used below to copy it into the
        // save file.
        int currentSceneIndex = GameControl.control.getSceneIndex(levelName);

        // Load saved file
        int savedSceneIndex = 0;
        SaveFile savefile = SaveFile.Load(false, false);
        // The save file's entry for this scene is replaced by the session entry when one exists;
        // it is appended when the list is empty or has no match.
        if(savefile.SaveDataList.Count > 0) {
            savedSceneIndex = savefile.getSceneIndex(levelName);
            if(savedSceneIndex >= 0) {
                savefile.SaveDataList[savedSceneIndex] = GameControl.control.CurrentSessionData[currentSceneIndex];
            }
            else {
                savefile.SaveDataList.Add(GameControl.control.CurrentSessionData[currentSceneIndex]);
            }
            
        }
        else {
            savefile.SaveDataList.Add(GameControl.control.CurrentSessionData[currentSceneIndex]);
        }

        // SaveData is a class (its fields are assigned through a list indexer), so the save list
        // holds the same object. This attempt is therefore counted in the file written next.
        GameControl.control.CurrentSessionData[currentSceneIndex].levelAttempts++;
            
        savefile.Save();

        // Music
        GameControl.control.currentTrack = 1;
        // Plays track 1, ramps volume via audioVolumeUp and slows playback to 0.9 pitch.
        GameControl.control.bgmSource.clip = GameControl.control.bgm[GameControl.control.currentTrack];
        GameControl.control.bgmSource.Play();
        StartCoroutine(GameControl.control.audioVolumeUp(0.75f, 4.0f));
        GameControl.control.bgmSource.pitch = 0.9f;

        aSource = GetComponent<AudioSource>();

        // Initialize spawn points
        spawnInterface = new spawnPoint[spawnPoints.Length];
        for (int i = 0; i < spawnPoints.Length; i++) {
            // A spawn point without a spawnPoint component leaves a null entry, which spawnTarget
            // would then dereference.
            spawnInterface[i] = spawnPoints[i].GetComponent(typeof(spawnPoint)) as spawnPoint;
        }

        // Set Up Targets
        loadTargetSet(0);
        // Builds slot state for set 0 before the intro; startStage0 rebuilds the same set when it
        // begins.
        generateTargetList(tParameter[0].totalTargets);
        totalTargetsRemaining = tParameter[0].totalTargets;

        // Start First Sequence
        StartCoroutine(introSequence(0.5f));
    }

    /// <summary>
    /// Total delay before stage 0 is startDelay plus 1.0, 0.7 and 0.7 seconds; with 0.5 that is 2.9
    /// s.
    /// </summary>
    IEnumerator introSequence(float startDelay) {
        yield return new WaitForSeconds(startDelay);

        introText.color = Color.black;
        introText.text = "HIT THE TARGETS!";
        introAnim.Play("FadeIn");
        yield return new WaitForSeconds(1.0f);

        introAnim.Play("FadeOut");
        yield return new WaitForSeconds(0.7f);

        introText.color = Color.black;
        introText.text = "Go!";
        introAnim.Play("FadeIn");
        aSource.PlayOneShot(introFx[0]);
        yield return new WaitForSeconds(0.7f);
        introCanvas.enabled = false;

        StartCoroutine(startStage0(0.0f));
    }

    /// <summary>
    /// targetList is sized to the number of targets to launch, but the status and coroutine arrays
    /// are sized to the slot count. loadTargetSet must therefore run first so that targetObjectList
    /// holds the intended set.
    /// </summary>
    void generateTargetList(int numberOfTargets) {
        targetList = new targetsList[numberOfTargets];
        targetHitStatus = new IEnumerator[targetObjectList.Length];

        targetListActiveStatus = new bool[targetObjectList.Length];
        for(int i = 0; i < targetObjectList.Length; i++) {
            targetListActiveStatus[i] = false;
        }
        for(int i = 0; i < targetList.Length; i++) {
            targetList[i] = new targetsList();
            targetList[i].targetType = 0;
            targetList[i].hitStatus = false;
        }

        totalTargetsCounter = numberOfTargets;
    }

    /// <summary>
    /// Records the start time, sets gameStatus 5, sets the weapon loadout, resets the launch order
    /// and starts the self-rescheduling launch loop.
    /// </summary>
    IEnumerator startStage0(float delayStart) {
        currentStage = 0;
        yield return new WaitForSeconds(delayStart);
        StartCoroutine(loadHUD(0.0f));

        GameControl.control.startTime = Time.time;
        GameControl.control.gameStatus = 5;

        wSwitch(0);
        ChefPortrait.Instance.Ahh();
        ChefPortrait2.Instance.Ahh();

        orderIndex = 0;
        loadTargetSet(0);
        generateTargetList(tParameter[currentStage].totalTargets);
        StartCoroutine(initiateTargetSequence(0.0f));
    }

    /// <summary>
    /// The swing-target arrays are allocated before the delay, so they exist before any
    /// createSwingTarget call.
    /// </summary>
    IEnumerator startStage1(float delayStart) {
        currentStage = 1;
        secondarytargetListActiveStatus = new bool[spawnTargets.Length];
        spawnedSwingTarget = new GameObject[spawnTargets.Length];
        yield return new WaitForSeconds(delayStart);

        GameControl.control.gameStatus = 5;
        for(int i = 0; i < stage1Activate.Length; i++) {
            stage1Activate[i].SetActive(true);
        }
        // Adds 1 to the camera animator's direction, clamped to at most 1.
        movecamera(1);
        StartCoroutine(initiateSwingTargetSequence(2.0f));
    }

    /// <summary>
    /// Called with a 5 s delay, this enables stage3Activate at 10 s, sends finalStage to every
    /// child of jumpingPomohs at 22 s, and sets gameStatus to 2 at 25 s.
    /// </summary>
    IEnumerator startStage2(float delayStart) {
        currentStage = 2;
        yield return new WaitForSeconds(delayStart);

        yield return new WaitForSeconds(5.0f);
        for(int i = 0; i < stage3Activate.Length; i++) {
            stage3Activate[i].SetActive(true);
        }

        yield return new WaitForSeconds(12.0f);
        for(int i = 0; i < jumpingPomohs.transform.childCount; i++) {
            jumpingPomohs.transform.GetChild(i).SendMessage("finalStage");
        }
        
        yield return new WaitForSeconds(3.0f);

        GameControl.control.gameStatus = 2;
    }

    /// <summary>
    /// Polls every 0.5 s until no slot is marked busy, then logs and stops.
    /// </summary>
    IEnumerator checkTargetSequence(float waitDelay) {
        yield return new WaitForSeconds(waitDelay);
        bool allDone = true;
        for(int i = 0; i < targetListActiveStatus.Length; i++) {
            if(targetListActiveStatus[i]) {
                allDone = false;
            }
        }
        if(!allDone) {
            StartCoroutine(checkTargetSequence(0.5f));
        }
        else {
            Debug.Log("FINISHED!");
        }
    }

    /// <summary>
    /// Fixed stage-1 timeline. createSwingTarget arguments are slot id, spawnTargets index, type,
    /// move and timer. The waits between waves add up to 2 + 5.5 + 8.5 + 9 + 6.5 + 4 × 1.5 + 6 =
    /// 43.5 s before stage 2 is started.
    /// </summary>
    IEnumerator initiateSwingTargetSequence(float delayStart) {
        yield return new WaitForSeconds(delayStart);

        createSwingTarget(0, 0, 0, 0, 4.0f);
        createSwingTarget(1, 1, 1, 0, 4.0f);
        createSwingTarget(2, 2, 0, 0, 4.0f);
        createSwingTarget(3, 3, 1, 0, 4.0f);

        yield return new WaitForSeconds(5.5f);
        clearSwingTargets();

        createSwingTarget(0, 0, 0, 2, 6.0f);
        createSwingTarget(1, 1, 1, 4, 6.0f);
        createSwingTarget(2, 2, 1, 2, 6.0f);
        createSwingTarget(3, 3, 0, 4, 6.0f);

        yield return new WaitForSeconds(8.5f);
        StartCoroutine(PomohS1Action());
        clearSwingTargets();

        createSwingTarget(0, 4, 1, 1, 7.0f);
        createSwingTarget(1, 5, 0, 1, 7.0f);
        createSwingTarget(2, 6, 1, 1, 7.0f);

        yield return new WaitForSeconds(9.0f);
        
        // Diagonal Set
        createSwingTarget(0, 7, 0, 0, 4.5f);
        // After 1.25 s, slides the target in slot 0 from spawnTargets[7] to spawnTargets[8] over 4
        // s.
        StartCoroutine(TargetMotion(0, 4.0f, 7, 8, 1.25f));
        createSwingTarget(1, 10, 1, 0, 4.5f);
        StartCoroutine(TargetMotion(1, 4.0f, 10, 9, 1.25f));
        createSwingTarget(2, 12, 1, 0, 4.5f);
        StartCoroutine(TargetMotion(2, 4.0f, 12, 11, 1.25f));

        yield return new WaitForSeconds(6.5f);
        clearSwingTargets();

        createSwingTarget(0, 7, 1, 2, 4.5f);
        StartCoroutine(TargetMotion(0, 4.0f, 7, 8, 1.25f));

        yield return new WaitForSeconds(1.5f);
        createSwingTarget(1, 7, 0, 2, 4.5f);
        StartCoroutine(TargetMotion(1, 4.0f, 7, 8, 1.25f));

        yield return new WaitForSeconds(1.5f);
        createSwingTarget(2, 7, 1, 2, 4.5f);
        StartCoroutine(TargetMotion(2, 4.0f, 7, 8, 1.25f));

        yield return new WaitForSeconds(1.5f);
        createSwingTarget(3, 7, 0, 2, 4.5f);
        StartCoroutine(TargetMotion(3, 4.0f, 7, 8, 1.25f));

        yield return new WaitForSeconds(1.5f);
        createSwingTarget(4, 7, 1, 2, 4.5f);
        StartCoroutine(TargetMotion(4, 4.0f, 7, 8, 1.25f));

        yield return new WaitForSeconds(6.0f);
        for(int i = 0; i < stage2Activate.Length; i++) {
            stage2Activate[i].SetActive(true);
        }
        // Turns the camera left and stores direction -1, which the animator and startButton both
        // read.
        CameraControl.Play("Left120");
        finalDirection = -1;
        CameraControl.SetInteger("direction", finalDirection);
        StartCoroutine(startStage2(5.0f));
    }


    /// <summary>
    /// Spawns the swing prefab at spawnTargets[pos] with that point's rotation, stores it in slot
    /// id, and forwards type, move and timer by SendMessage to the prefab's first child.
    /// </summary>
    void createSwingTarget(int id, int pos, int type, int move, float timer) {
        spawnedSwingTarget[id] = Instantiate(swingTargetPrefab, spawnTargets[pos].transform.position, spawnTargets[pos].transform.rotation);
        spawnedSwingTarget[id].transform.GetChild(0).SendMessage("updateType", type);
        spawnedSwingTarget[id].transform.GetChild(0).SendMessage("updateMove", move);
        spawnedSwingTarget[id].transform.GetChild(0).SendMessage("setTime", timer);
    }

    /// <summary>
    /// Linear move driven by elapsed time: with time 4 and 2 s elapsed, step is 0.5 and the target
    /// sits halfway. The loop exits without a final assignment, so the target ends at the last
    /// frame's position, not exactly at endPos.
    /// </summary>
    IEnumerator TargetMotion(int id, float time, int startPos, int endPos, float delay) {
        yield return new WaitForSeconds(delay);
        var totalTime = time; 
        var step = 0.0f;
        var startTime = Time.time;

        while(Time.time < startTime + totalTime) {
            step = (Time.time - startTime) / totalTime;

            spawnedSwingTarget[id].transform.position = Vector3.Lerp(spawnTargets[startPos].transform.position, spawnTargets[endPos].transform.position, step);
            yield return null;
        }
    }

    /// <summary>
    /// After 1 s, walks pomohS1 at half animation speed from z -30 to z -110 over 3 s, then
    /// destroys it.
    /// </summary>
    IEnumerator PomohS1Action() {
        yield return new WaitForSeconds(1.0f);
        pomohS1.GetComponentInChildren<Animator>().speed = 0.5f; 
        pomohS1.GetComponentInChildren<Animator>().Play("Walk");

        var totalTime = 3.0f; 
        var step = 0.0f;
        var startTime = Time.time;

        while(Time.time < startTime + totalTime) {
            step = (Time.time - startTime) / totalTime;

            pomohS1.transform.position = Vector3.Lerp(new Vector3(141.0f, 0.0f, -30.0f), new Vector3(141.0f, 0.0f, -110.0f), step);
            yield return null;
        }

        Destroy(pomohS1);
    }

    /// <summary>
    /// Destroys whatever each swing slot currently holds.
    /// </summary>
    void clearSwingTargets() {
        for(int i = 0; i < spawnedSwingTarget.Length; i++) {
            Destroy(spawnedSwingTarget[i]);
        }
    }

    /// <summary>
    /// Launch loop. Each pass either finishes the stage, launches one target into a random free
    /// slot, or retries later. With 8 slots and 3 busy, activeAvail has 5 entries and
    /// currentlyActive is 3, so a launch happens when maxSimultaneousTargets is above 3.
    /// </summary>
    IEnumerator initiateTargetSequence(float delayStart) {
        yield return new WaitForSeconds(delayStart);
        if(orderIndex == targetList.Length) {
            if(currentStage == 0) {
                // Only stage 0 advances to stage 1 here; later launch loops just wait for their
                // targets to clear.
                StartCoroutine(startStage1(2.0f));
            }

            // Lazy wait
            Debug.Log("We are done! Waiting for everybody to finish.");
            StartCoroutine(checkTargetSequence(0.5f));
        }
        else {
            List<int> activeAvail = new List<int>();
            // Get list of active spaces
            for(int i = 0; i < targetListActiveStatus.Length; i++) {
                if(!targetListActiveStatus[i]) {
                    activeAvail.Add(i);
                }
            }

            int currentlyActive = targetObjectList.Length - activeAvail.Count;

            // Get random index from active spaces list & trigger sequence
            if((activeAvail.Count > 0) && (currentlyActive < tParameter[currentStage].maxSimultaneousTargets)) {
                int randomize = Random.Range(0, activeAvail.Count);
                // The slot is marked busy before the next pass is scheduled, so that pass cannot
                // pick it again.
                targetListActiveStatus[activeAvail[randomize]] = true;

                StartCoroutine(startTarget(activeAvail[randomize], orderIndex));
                orderIndex++;

                // The next launch follows after a random wait between minWaitTime and maxWaitTime.
                StartCoroutine(initiateTargetSequence(Random.Range(tParameter[currentStage].minWaitTime, tParameter[currentStage].maxWaitTime)));
            }
            else {
                Debug.Log("All Targets are Busy");
                // Clamps the busy retry to at least 0.1 s so that a full board is not polled every
                // frame.
                if(tParameter[currentStage].busyWaitTime < 0.1f) {
                    tParameter[currentStage].busyWaitTime = 0.1f;
                }
                StartCoroutine(initiateTargetSequence(tParameter[currentStage].busyWaitTime));
            }
        }

    }

    /// <summary>
    /// Draws random slot indices recursively until it finds one not in activeTargetList. It only
    /// terminates while at least one index from 0 to length-1 is missing from that list.
    /// </summary>
    void createTargetList() {
        int randomVal = Random.Range(0, targetObjectList.Length);
        if (activeTargetList.Contains(randomVal) == true) {
            createTargetList();
        }
        else {
            activeTargetList.Add(randomVal);
        }
    }

    /// <summary>
    /// Dresses slot targetObjectIndex as targetList[orderIndex] (sprite, score id, slot and order
    /// index) and schedules its animations. With stayTimer 3 the target raises at 1.0 s, becomes
    /// hittable at 1.4 s, blinks fast at 4.5 s, starts lowering at 4.9 s and frees the slot at 5.4
    /// s.
    /// </summary>
    IEnumerator startTarget(int targetObjectIndex, int orderIndex) {
        
        float stayTimer = Random.Range(tParameter[currentStage].minTargetStayup, tParameter[currentStage].maxTargetStayup);
        targetObjectList[targetObjectIndex].transform.GetChild(0).GetChild(1).GetComponent<SpriteRenderer>().sprite = targetTypes[targetList[orderIndex].targetType].targetSprite;
        targetObjectList[targetObjectIndex].transform.GetChild(0).SendMessage("updateScoreId", targetTypes[targetList[orderIndex].targetType].targetName);
        targetObjectList[targetObjectIndex].transform.GetChild(0).SendMessage("updateTargetIndex", targetObjectIndex);
        targetObjectList[targetObjectIndex].transform.GetChild(0).SendMessage("updateTargetOrderIndex", orderIndex);

        StartCoroutine(activateTargetBlinkFast(targetObjectIndex, (stayTimer + 1.5f)));
        StartCoroutine(activateTarget(targetObjectIndex, "RaiseEx", 1.0f, 0.4f, 0.0f, stayTimer));

        yield return null;
    }

    /// <summary>
    /// Half-speed blink on the glow animator, shown only while the target is still tagged
    /// ActiveTarget.
    /// </summary>
    IEnumerator activateTargetBlink(int targetObjectIndex, float startDelay) {
        yield return new WaitForSeconds(startDelay);
        targetObjectList[targetObjectIndex].transform.GetChild(0).GetChild(2).GetComponent<Animator>().speed = 0.5f;
        if(targetObjectList[targetObjectIndex].transform.GetChild(0).gameObject.tag == "ActiveTarget") {
            targetObjectList[targetObjectIndex].transform.GetChild(0).GetChild(2).GetComponent<Animator>().Play("Blink");
        }
    }

    /// <summary>
    /// Same as activateTargetBlink at 1.25 speed; used as the warning shortly before the scheduled
    /// lower.
    /// </summary>
    IEnumerator activateTargetBlinkFast(int targetObjectIndex, float startDelay) {
        yield return new WaitForSeconds(startDelay);
        targetObjectList[targetObjectIndex].transform.GetChild(0).GetChild(2).GetComponent<Animator>().speed = 1.25f;
        if(targetObjectList[targetObjectIndex].transform.GetChild(0).gameObject.tag == "ActiveTarget") {
            targetObjectList[targetObjectIndex].transform.GetChild(0).GetChild(2).GetComponent<Animator>().Play("Blink");
        }
    }

 /// <summary>
 /// The anim string chooses the mode: "Raise"/"RaiseEx" raise the target and schedule its lower,
 /// "LowerExHit" lowers it after a hit, and any other name lowers it only if it is still active.
 /// </summary>
 IEnumerator activateTarget(int targetObjectIndex, string anim, float startDelay, float animDelay, float endDelay, float stayTimer) {
        yield return new WaitForSeconds(startDelay);

        // Animate Raise & Expand
        targetObjectList[targetObjectIndex].GetComponent<Animator>().enabled = true;
        
        if(anim == "Raise" || anim == "RaiseEx") {
            targetObjectList[targetObjectIndex].GetComponent<Animator>().Play(anim);
            targetObjectList[targetObjectIndex].transform.GetChild(0).GetChild(2).GetComponent<Animator>().Play("Glow");

            // Wait for Delay
            yield return new WaitForSeconds(animDelay);

            // Set Target as Active, Expand & Trigger Lower Sequence After Appropriate Wait
            targetObjectList[targetObjectIndex].GetComponent<Animator>().enabled = false;
            // A non-kinematic body lets physics act on the target, and this flag also serves as
            // the "not yet deactivated" marker checked by both lowering paths.
            targetObjectList[targetObjectIndex].transform.GetChild(0).GetComponent<Rigidbody>().isKinematic = false;
            targetObjectList[targetObjectIndex].transform.GetChild(0).gameObject.tag = "ActiveTarget";

            StartCoroutine(activateTargetBlink(targetObjectIndex, 0.0f));
            // Schedules the normal lower stayTimer + 0.5 s after activation. It is stored per slot
            // so a hit can cancel it.
            targetHitStatus[targetObjectIndex] = activateTarget(targetObjectIndex, "LowerEx", (stayTimer + 0.5f), 0.5f, 0.0f, stayTimer);

            StartCoroutine(targetHitStatus[targetObjectIndex]);
        }

        // Target was hit, stop expanded sequence
        else if(anim == "LowerExHit") {
            // Cancels the scheduled lower for this slot so that only the hit path lowers it.
            StopCoroutine(targetHitStatus[targetObjectIndex]);

            // Animate Lower
            targetObjectList[targetObjectIndex].GetComponent<Animator>().Play("LowerEx");

            // Wait for Delay
            yield return new WaitForSeconds(animDelay);

            //Deactivated Target
            if(!targetObjectList[targetObjectIndex].transform.GetChild(0).GetComponent<Rigidbody>().isKinematic) {
                // The isKinematic check lets counters drop and the slot free only once per raise,
                // even if the scheduled lower ran before StopCoroutine.
                targetObjectList[targetObjectIndex].transform.GetChild(0).GetComponent<Rigidbody>().isKinematic = true;
                targetObjectList[targetObjectIndex].transform.GetChild(0).gameObject.tag = "InactiveTarget";

                currentTargetsRemaining -= 1;
                totalTargetsCounter -= 1;
                targetListActiveStatus[targetObjectIndex] = false;
            }
        }
        else if(targetObjectList[targetObjectIndex].transform.GetChild(0).gameObject.tag == "ActiveTarget") {
            // Animate Lower
            targetObjectList[targetObjectIndex].GetComponent<Animator>().Play(anim);
            // Timed-out lower: plays the given lower animation and darkens the glow before
            // deactivating.
            targetObjectList[targetObjectIndex].transform.GetChild(0).GetChild(2).GetComponent<Animator>().Play("Dark");

            // Wait for Delay
            yield return new WaitForSeconds(animDelay);

            //Deactivated Target
            if(!targetObjectList[targetObjectIndex].transform.GetChild(0).GetComponent<Rigidbody>().isKinematic) {
                // Same guarded deactivation as the hit path, so a target already lowered by a hit
                // is not counted twice.
                targetObjectList[targetObjectIndex].transform.GetChild(0).GetComponent<Rigidbody>().isKinematic = true;
                targetObjectList[targetObjectIndex].transform.GetChild(0).gameObject.tag = "InactiveTarget";

                currentTargetsRemaining -= 1;
                totalTargetsCounter -= 1;
                targetListActiveStatus[targetObjectIndex] = false;
            }
        }

        //Wait for end delay outside regardless
        yield return new WaitForSeconds(endDelay);
    }

    /// <summary>
    /// Plays Expand on the glow animator, then after 1 s cancels the scheduled lower and lowers the
    /// target; the slot frees about 2 s after the call.
    /// </summary>
    public void reinitiateTargetRoutine(int index) {
        targetObjectList[index].transform.GetChild(0).GetChild(2).GetComponent<Animator>().Play("Expand");
        StartCoroutine(activateTarget(index, "LowerExHit", 1.0f, 1.0f, 0.0f, 0.5f));
    }


    /// <summary>
    /// Shows the main canvas HUD after time seconds.
    /// </summary>
    IEnumerator loadHUD(float time) {
        yield return new WaitForSeconds(time);
        mainCanvas.GetComponent<Animator>().Play("Show");
        mainCanvas.GetComponent<Animator>().Play("HealthShow");
    }
    
    /// <summary>
    /// Every loadOut value gives the same loadout: weapons 1 and 2, starting on index 0, then
    /// rebuilds and animates the weapon display.
    /// </summary>
    void wSwitch(int loadOut) {
        
        switch(loadOut) {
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

    /// <summary>
    /// Takes only direct children of the chosen set, in hierarchy order; the launch loop draws
    /// slots from them at random.
    /// </summary>
    void loadTargetSet(int setIndex) {
        int listLength = targetObjectSets[setIndex].transform.childCount;
        targetObjectList = new GameObject[listLength];
        for(int i = 0; i < listLength; i++) {
            targetObjectList[i] = targetObjectSets[setIndex].transform.GetChild(i).gameObject;
        }
    }

    /// <summary>
    /// Chooses the target set and list size by finalDirection: 1 uses set 2, -1 uses set 1,
    /// anything else uses set 0. Launch pacing still reads tParameter[currentStage].
    /// </summary>
    public void startButton() {
        StartCoroutine(pomohSequence());
        orderIndex = 0;
        switch(finalDirection) {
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

        StartCoroutine(initiateTargetSequence(0.0f));
    }

    /// <summary>
    /// Offsets the animator's current direction and clamps it: at 1, adding 1 gives 2, which is
    /// clamped back to 1.
    /// </summary>
    public void movecamera(int direction) {
        finalDirection = CameraControl.GetInteger("direction");
        finalDirection += direction;

        if(finalDirection < -1)
            finalDirection = -1;
        if(finalDirection > 1)
            finalDirection = 1;

        CameraControl.SetInteger("direction", finalDirection);
    }

    /// <summary>
    /// Spawns at points 0, 2 and 3 at once and again at 0 and 3 after 0.5 s; after 3 s turns the
    /// camera right and stores direction 1.
    /// </summary>
    IEnumerator pomohSequence() {
        StartCoroutine(spawnTarget(0, 0.0f));
        StartCoroutine(spawnTarget(2, 0.0f));
        StartCoroutine(spawnTarget(3, 0.0f));
        StartCoroutine(spawnTarget(0, 0.5f));
        StartCoroutine(spawnTarget(3, 0.5f));

        yield return new WaitForSeconds(3.0f);
        CameraControl.Play("Right120");
        finalDirection = 1;
        CameraControl.SetInteger("direction", finalDirection);
    }

    /// <summary>
    /// Calls spawnTarget on the cached spawnPoint after delayTime.
    /// </summary>
    IEnumerator spawnTarget(int targetSpawnPoint, float delayTime) {
        yield return new WaitForSeconds(delayTime);

        spawnInterface[targetSpawnPoint].spawnTarget();
    }

    /// <summary>
    /// targetIndex indexes targetList, which is in launch order, not the slot array.
    /// </summary>
    public void updateTargetList(int targetIndex) {
        targetList[targetIndex].hitStatus = true;
    }

    /// <summary>
    /// Uses &lt;= so that any further calls after the count reaches zero still leave gameStatus at
    /// 2.
    /// </summary>
    public void messagePomohHit(bool opt = true) {
        pomohTotal--;

        if(pomohTotal <= 0) {
            GameControl.control.gameStatus = 2;
        }
    } 
}
