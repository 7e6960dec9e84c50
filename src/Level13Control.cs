/*
 * Runs one level's scripted flow. Start marks the level as unlocked in the session data and the
 * save file, counts an attempt and starts the music. Once startLevel is called, it starts the
 * sideways camera scroll, the HUD and the weapon loadout. activateTrigger takes a trigger id and
 * either changes state at once or starts a timed coroutine. Id 4 runs the kitchen event: the
 * character dozes, the scroll stops, WallExplosion swaps scene objects and spawns six
 * physics-driven prefabs, and later the character walks and the scroll resumes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Level13Control : MonoBehaviour
{
	/// <summary>
	/// Assigned only in Start, so other scripts that reach the instance through it must run after
	/// this object's Start.
	/// </summary>
	public static Level13Control control;

	public GameObject mainCanvas;
	public GameObject levelCanvas;
	public Transform launcherObject;
	public Transform cameraObject;
	public Transform waypoint;

    public GameObject rolliCauli;
    private Animator rolliCauliAnimator;
    public GameObject rolliCauliSleepFX;
    public float cameraSpeed;
	private Vector3 launcherStartPosition;
    private Vector3 launcherTargetPosition;
	private Vector3 cameraStartPosition;
	private Vector3 cameraTargetPosition;
	private Vector3 rolliCauliStartPosition;
	private Vector3 rolliCauliTargetPosition;
	public GameObject[] eventMidKitchenObj;
    public GameObject[] eventMidKitchenObjWPSet;
    public GameObject cookingPotObj;
    public GameObject prefabPomoh;

    public GameObject tomObj3a;
    public GameObject tomObj11;

    /// <summary>
    /// Created once in Start. Calling StartCoroutine on this same enumerator after StopCoroutine
    /// continues it from where it stopped, which is how the kitchen event pauses and resumes the
    /// scroll.
    /// </summary>
    private IEnumerator sceneRoll;

    public bool eventFlag = false;

    public AudioClip[] spawnSoundFx;

    public bool exploded = false;
    public float exPower = 50.0f;
    public float exRadius = 3.0f;
    public float exUpforce = 1.0f;
    public bool exActivateExplosion = false;
    public Transform exSource;
    public AudioClip exFx;
    private AudioSource exASource;
    public Transform exNewParent;

    public Animator[] exAnim2deactivate;
    public MonoBehaviour[] exScript2deactivate;
    public GameObject[] exObject2deactivate;
    public GameObject[] exObject2activate;
    public List<GameObject> exEffectedObjects = new List<GameObject>();

    private void Start()
	{
        control = this;

        string levelName;
        // A negative currentLevel means the index is not known yet, so the active scene's name is
        // matched against the level list. If nothing matches, the index stays negative but
        // levelName is still the scene name.
        if (GameControl.control.currentLevel < 0)
        {
            levelName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

            for (int i = 0; i < ScreenManager.control.levelList.Count; i++)
            {
                if (ScreenManager.control.levelList[i].levelSceneName == levelName)
                {
                    GameControl.control.currentLevel = i;
                    GameControl.control.currentLevelName = levelName;
                    break;
                }
            }
        } else
        {
            levelName = ScreenManager.control.levelList[GameControl.control.currentLevel].levelSceneName;
        }

        bool exists = false;

        // There is no break, so every session entry with this scene name is unlocked; a new entry
        // is added only when none matched.
        for (int j = 0; j < GameControl.control.CurrentSessionData.Count; j++)
        {
            if (GameControl.control.CurrentSessionData[j].levelSceneName == levelName)
            {
                GameControl.control.CurrentSessionData[j].Unlocked = true;
                exists = true;
            }
        }

        if (!exists)
        {
            SaveData tempSaveData = new SaveData();
            tempSaveData.Level = GameControl.control.currentLevel;
            tempSaveData.levelSceneName = levelName;
            tempSaveData.Unlocked = true;
            GameControl.control.CurrentSessionData.Add(tempSaveData);
        }

        int currentSceneIndex = GameControl.control.getSceneIndex(levelName);
        int savedSceneIndex = 0;
        // SaveData is a class, since its fields are set through list indexers. The file list
        // therefore holds the same object as the session list, and the attempt increment below is
        // part of what Save writes.
        SaveFile fileTemp = SaveFile.Load(false);
        if (fileTemp.SaveDataList.Count > 0)
        {
            savedSceneIndex = fileTemp.getSceneIndex(levelName);
            if (savedSceneIndex >= 0)
            {
                fileTemp.SaveDataList[savedSceneIndex] = GameControl.control.CurrentSessionData[currentSceneIndex];
            } else
            {
                fileTemp.SaveDataList.Add(GameControl.control.CurrentSessionData[currentSceneIndex]);
            }
        } else
        {
            fileTemp.SaveDataList.Add(GameControl.control.CurrentSessionData[currentSceneIndex]);
        }
        GameControl.control.CurrentSessionData[currentSceneIndex].levelAttempts += 1;
        fileTemp.Save();

        // Selects bgm entry 5, fades the volume in through GameControl's audioVolumeUp coroutine
        // and resets the pitch to 1.
        GameControl.control.currentTrack = 5;
        GameControl.control.bgmSource.clip = GameControl.control.bgm[GameControl.control.currentTrack];
        GameControl.control.bgmSource.Play();
        StartCoroutine(GameControl.control.audioVolumeUp(0.75f, 4f));

        GameControl.control.bgmSource.pitch = 1.0f;

		rolliCauliAnimator = rolliCauli.GetComponent<Animator>();

		cameraStartPosition = cameraObject.position;
		// Only x comes from the waypoint, so camera and launcher slide sideways and keep their own
		// height and depth.
		cameraTargetPosition = new Vector3(waypoint.position.x, cameraStartPosition.y, cameraStartPosition.z);

		launcherStartPosition = launcherObject.position;
		launcherTargetPosition = new Vector3(waypoint.position.x, launcherStartPosition.y, launcherStartPosition.z);

        exASource = GetComponent<AudioSource>();
        sceneRoll = screenCameraScroll();
    }

	/// <summary>
	/// Uses rolliCauliAnimator and sceneRoll, so Start must have run first; it also writes the
	/// start time and gameStatus 5 to GameControl.
	/// </summary>
	public void startLevel()
	{
        rolliCauliStartPosition = rolliCauli.transform.position;
        rolliCauliTargetPosition = new Vector3(waypoint.position.x + 50, rolliCauliStartPosition.y, rolliCauliStartPosition.z);
        rolliCauliAnimator.Play("Walk");

        StartCoroutine(sceneRoll);
        StartCoroutine(loadHUD(0));        

        GameControl.control.startTime = Time.time;
        GameControl.control.gameStatus = 5;
        wSwitch(0);
    }

    /// <summary>
    /// Each frame moves launcher and camera toward their targets by cameraSpeed * deltaTime, e.g.
    /// speed 4 at 0.02 s per frame moves 0.08 units. The loop runs while the camera's x is at or
    /// below the target x.
    /// </summary>
    IEnumerator screenCameraScroll()
    {
        while (cameraObject.position.x <= cameraTargetPosition.x)
        {
            float step = cameraSpeed * Time.deltaTime; // calculate distance to move

            launcherObject.position = Vector3.MoveTowards(launcherObject.position, launcherTargetPosition, step);
            cameraObject.position = Vector3.MoveTowards(cameraObject.position, cameraTargetPosition, step);

            yield return null;
        }
    }

    /// <summary>
    /// Turns rolliCauli to an absolute yaw after a 0.1 s delay, over about one second; x and z
    /// rotation end at 0 because the target is built from the y angle alone.
    /// </summary>
    IEnumerator setupRolliCauliRotation(float rotationY)
    {
        yield return new WaitForSeconds(0.1f);
        float count = 0;
        float rotationTime = 1f;
        Quaternion initialRotation = rolliCauli.transform.rotation;
        Quaternion targetRotation = Quaternion.Euler(0f, rotationY, 0f);
        while (count <= rotationTime)
        {
            // count goes from 0 to 1 over rotationTime seconds and is used directly as the Slerp
            // fraction; the last frame can overshoot, so the rotation is set to targetRotation afterwards.
            count+=Time.deltaTime/rotationTime;
            rolliCauli.transform.rotation = Quaternion.Slerp(initialRotation, targetRotation, count);
            yield return null;
        }
        
        rolliCauli.transform.rotation = targetRotation;
    }


    IEnumerator loadHUD(float time)
    {
        yield return new WaitForSeconds(time);
        mainCanvas.GetComponent<Animator>().Play("Show");
    }

    /// <summary>
    /// Every loadOut value, 0 included, gives the same two-slot loadout of weapons 1 and 2 with
    /// slot 0 selected, which is then reapplied and animated.
    /// </summary>
    private void wSwitch(int loadOut)
    {
        switch(loadOut)
        {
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
    /// If rolliCauli is more than 20 units ahead of the camera on x, the scroll keeps running for 2
    /// s after the doze starts; otherwise it stops at once. Timings from the trigger in the near
    /// case: doze at 0.7 s, explosion at 2.7 s, walking at 16.7 s. In the far case: 0.2 s, 4.2 s
    /// and 18.2 s.
    /// </summary>
    IEnumerator eventMidKitchen()
    {
        bool extCam = false;
        yield return new WaitForSeconds(0.2f);
        if (rolliCauli.transform.position.x - (cameraObject.transform.position.x) > 20)
        {
            extCam = true;
        }
        if (!extCam)
        {
            StopCoroutine(sceneRoll);
            yield return new WaitForSeconds(0.5f);
        }

        int rolliGo = 0;
        // updateRolliStatus receives 0 here to stop the character and 1 below to restart it.
        rolliCauli.SendMessage("updateRolliStatus", rolliGo);
        rolliCauliAnimator.Play("Doze");
        rolliCauliSleepFX.SetActive(true);

        if (extCam)
        {
            yield return new WaitForSeconds(2f);
            StopCoroutine(sceneRoll);
        }

        yield return new WaitForSeconds(2f);

        WallExplosion();

        yield return new WaitForSeconds(14f);
        rolliCauliSleepFX.SetActive(false);
        rolliGo = 1;
        rolliCauli.SendMessage("updateRolliStatus", rolliGo);
        rolliCauliAnimator.Play("Walk");
        yield return new WaitForSeconds(0.2f);
        // Releases the rolling lock that trigger 4 set, just before the scroll resumes.
        rolliCauli.SendMessage("LockRolling", 0);
        StartCoroutine(sceneRoll);
    }

    /// <summary>
    /// After 0.5 s it hides exSource, then spawns six prefabs 0.5 s apart, about 3 s in all, each
    /// with a random spawn sound.
    /// </summary>
    IEnumerator eventMidKitchenPart2()
    {        
        yield return new WaitForSeconds(0.5f);
        exSource.gameObject.SetActive(false);
        int spawnCount = 6;
        GameObject[] currentModel = new GameObject[spawnCount];
        for (int i = 0; i < spawnCount; i++)
        {
            exASource.clip = spawnSoundFx[Random.Range(0, spawnSoundFx.Length)];
            exASource.Play();

            // Random.Range on ints excludes the upper bound, so only spawn points 0 to 2 are used
            // and the array needs at least three.
            Vector3 spawnPosition = eventMidKitchenObj[Random.Range(0, 3)].transform.position;
            currentModel[i] = Instantiate(prefabPomoh, spawnPosition, Quaternion.Euler(0, 180, 0));
            // Each spawn follows waypoint set 0 and is pushed with a random x force between -800
            // and 800, an upward force of 200 and a large negative z force.
            currentModel[i].GetComponent<MoveToAlt10>().AddWaypointSet(eventMidKitchenObjWPSet[0]);
            currentModel[i].GetComponent<Rigidbody>().AddForce(Random.Range(-800,800), 200, Random.Range(-1500, -2200));
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Ids without a case are logged and ignored. 99, 95 and 90 change state at once, 33 and 11
    /// start delayed door actions, 9 pops the pot lid, and 4 locks rolling and starts the kitchen
    /// event.
    /// </summary>
    public void activateTrigger(int triggerId)
    {
        Debug.Log("Trigger " + triggerId + " Activated");
        switch(triggerId)
        {
            case 99:
                GameControl.control.gameStatus = 2;
                break;
            case 95:
                rolliCauli.SendMessage("updateRolliStatus", 4);
                break;
            case 90:
                rolliCauli.SendMessage("LockRolling", 2);
                break;

            case 33:
                StartCoroutine(explodingDoors3a());
                break;
            case 11:
                StartCoroutine(explodingDoors11());
                break;
            case 9:
                cookingPotObj.GetComponent<CookingPot>().CookingPot_PopLid();
                break;
            case 4:
                rolliCauli.SendMessage("LockRolling", 1);
                StartCoroutine(eventMidKitchen());
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Both door coroutines wait 0.7 s, then fire the MoveToAlt trigger on their object.
    /// </summary>
    IEnumerator explodingDoors11()
    {
        yield return new WaitForSeconds(0.7f);
        tomObj11.GetComponent<MoveToAlt>().activateTrigger();
    }
    IEnumerator explodingDoors3a()
	{
        yield return new WaitForSeconds(0.7f);
        tomObj3a.GetComponent<MoveToAlt>().activateTrigger();
    }

    /// <summary>
    /// Disables the listed scripts and animators, plays exFx, hides one object list and shows the
    /// other, then starts the spawning.
    /// </summary>
    public void WallExplosion()
    {
        if (exScript2deactivate.Length > 0)
        {
            for (int i = 0; i < exScript2deactivate.Length; i++)
            {
                exScript2deactivate[i].enabled = false;
            }
        }
        if (exAnim2deactivate.Length > 0)
        {
            for (int i = 0; i < exAnim2deactivate.Length; i++)
            {
                exAnim2deactivate[i].enabled = false;
            }
        }
        exASource.PlayOneShot(exFx);
        if (exObject2deactivate.Length > 0)
        {
            for (int i = 0; i < exObject2deactivate.Length; i++)
            {
                exObject2deactivate[i].SetActive(false);
            }
        }
        if (exObject2activate.Length > 0)
        {
            for (int i = 0; i < exObject2activate.Length; i++)
            {
                exObject2activate[i].SetActive(true);
            }
        }
        StartCoroutine(eventMidKitchenPart2());
    }
}
