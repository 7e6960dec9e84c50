/*
 * Runs one level's scripted sequence. On load, Start marks the level unlocked in the session list
 * and writes that entry into the save file. It then counts an attempt, starts the background
 * track, and works out the scroll targets for the camera, launcher and character. startLevel,
 * called from elsewhere, enables and turns the character, shows the HUD and starts the shared
 * sceneRoll coroutine. Trigger volumes pass an id to activateTrigger, which can set the game
 * status, pop a pot lid, fire a door after a delay, or run the mid-kitchen event. That event
 * pauses sceneRoll, spawns enemies on a fixed timeline, then resumes it. Start must run before
 * startLevel, because startLevel relies on qqKittyAnimator and sceneRoll being set there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Level10Control : MonoBehaviour
{
    /// <summary>
    /// Set to whichever instance ran Start last, so other scripts can reach the level controller
    /// without a reference.
    /// </summary>
    public static Level10Control control;
    public GameObject mainCanvas, levelCanvas;
    public Transform launcherObject, cameraObject, waypoint;
    public GameObject qqKitty;
    private Animator qqKittyAnimator;
    public float cameraSpeed;

    // Camera settings
    private Vector3 launcherStartPosition, launcherTargetPosition;
    private Vector3 cameraStartPosition, cameraTargetPosition;
    private Vector3 qqKittyStartPosition, qqKittyTargetPosition;

    //Events Section
    public GameObject[] eventMidKitchenObj;
    public GameObject[] eventMidKitchenObjWPSet;
    public GameObject cookingPotObj, prefabPomoh;
    public GameObject tomObj3a, tomObj11;
    /// <summary>
    /// One enumerator is created in Start and reused. Stopping it and starting it again continues
    /// the same loop from its current state instead of starting a fresh scroll.
    /// </summary>
    private IEnumerator sceneRoll;

    
    public bool eventFlag;

    void Start()
    {
        control = this;
        string lvlName;
        // A negative currentLevel means the scene was opened directly. The level index is then
        // found by matching the active scene name in levelList. If no entry matches, currentLevel
        // stays negative.
        if (GameControl.control.currentLevel < 0)
        {
            lvlName = SceneManager.GetActiveScene().name;
            for (int i = 0; i < ScreenManager.control.levelList.Count; i++)
            {
                if (ScreenManager.control.levelList[i].levelSceneName == lvlName)
                {
                    GameControl.control.currentLevel = i;
                    GameControl.control.currentLevelName = lvlName;
                    break;
                }
            }
        }

        else
        {
            lvlName = ScreenManager.control.levelList[GameControl.control.currentLevel].levelSceneName;
        }

        bool exists = false;

        // The loop does not break, so every session entry with this scene name is marked unlocked.
        for (int i = 0; i < GameControl.control.CurrentSessionData.Count; i++)
        {
            if (GameControl.control.CurrentSessionData[i].levelSceneName == lvlName)
            {
                GameControl.control.CurrentSessionData[i].Unlocked = true;
                exists = true;
            }
        }

        if (exists == false)
        {
            SaveData tempSaveData = new SaveData();
            tempSaveData.Level = GameControl.control.currentLevel;
            tempSaveData.levelSceneName = lvlName;
            tempSaveData.Unlocked = true;
            GameControl.control.CurrentSessionData.Add(tempSaveData);
        }

        int currentSceneIndex = GameControl.control.getSceneIndex(lvlName);
        int savedSceneIndex = 0;

        SaveFile loadSaveFile = SaveFile.Load(false, false);

        // The save file gets this level's session entry either in place of its existing entry or
        // appended when the name is not found or the list is empty.
        if (loadSaveFile.SaveDataList.Count > 0)
        {
            savedSceneIndex = loadSaveFile.getSceneIndex(lvlName);
            if (savedSceneIndex >= 0)
            {
                loadSaveFile.SaveDataList[savedSceneIndex] = GameControl.control.CurrentSessionData[currentSceneIndex];
            }

            else
            {
                loadSaveFile.SaveDataList.Add(GameControl.control.CurrentSessionData[currentSceneIndex]);
            }
        }

        else
        {
            loadSaveFile.SaveDataList.Add(GameControl.control.CurrentSessionData[currentSceneIndex]);
        }

        // The attempt counter is raised after the entry is placed in the save list and before Save
        // is called.
        GameControl.control.CurrentSessionData[currentSceneIndex].levelAttempts += 1;

        loadSaveFile.Save();

        GameControl.control.currentTrack = 5;
        GameControl.control.bgmSource.clip = GameControl.control.bgm[GameControl.control.currentTrack];
        GameControl.control.bgmSource.Play();
        StartCoroutine(GameControl.control.audioVolumeUp(0.75f, 4f));
        GameControl.control.bgmSource.pitch = 1;
        
        qqKittyAnimator = qqKitty.GetComponent<Animator>();

        cameraStartPosition = cameraObject.position;
        // Only x moves, to the waypoint's x. The launcher target below keeps its own y and z the
        // same way.
        cameraTargetPosition = new Vector3(waypoint.position.x, cameraStartPosition.y, cameraStartPosition.z);

        launcherStartPosition = launcherObject.position;
        launcherTargetPosition = new Vector3(waypoint.position.x, launcherStartPosition.y, launcherStartPosition.z);

        sceneRoll = screenCameraScroll();

        // The level canvas is removed 2.5 seconds after the scene starts, whether or not
        // startLevel has been called.
        Destroy(levelCanvas, 2.5f);
    }

    public void startLevel(){
        qqKittyStartPosition = qqKitty.transform.position;
        // The character's target lies 50 units past the waypoint in x, so it keeps walking after
        // the camera has reached its own target.
        qqKittyTargetPosition = new Vector3(waypoint.position.x + 50, qqKittyStartPosition.y, qqKittyStartPosition.z);

        qqKittyAnimator.Play("Walk");
        qqKitty.GetComponent<CharacterController>().enabled = true;
        qqKitty.GetComponent<CapsuleCollider>().enabled = true;
        qqKitty.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
        StartCoroutine(setupQQKittyRotation(90));


        StartCoroutine(sceneRoll);
        StartCoroutine(loadHUD(0));

        GameControl.control.startTime = Time.time;
        GameControl.control.gameStatus = 5;

        wSwitch(0);
    }

    private IEnumerator screenCameraScroll()
    {
        // MoveTowards lands exactly on the target. Once the camera's x equals the target x, the
        // condition still holds and the loop keeps running each frame, so the launcher and
        // character go on toward their targets. If the camera starts past the waypoint, nothing
        // moves.
        while (cameraObject.position.x <= cameraTargetPosition.x)
        {
            // One shared step for all three objects. With cameraSpeed 10 at 50 frames per second,
            // each moves up to 0.2 units per frame.
            float step = cameraSpeed * Time.deltaTime;

            launcherObject.position = Vector3.MoveTowards(launcherObject.position, launcherTargetPosition, step);
            cameraObject.position = Vector3.MoveTowards(cameraObject.position, cameraTargetPosition, step);
            qqKitty.transform.position = Vector3.MoveTowards(qqKitty.transform.position, qqKittyTargetPosition, step);
            yield return null;
        }
    }

    /// <summary>
    /// Turns the character to the given yaw over about one second after a 0.1 second pause,
    /// resetting x and z rotation to 0. Slerp clamps t at 1, and the final assignment snaps exactly
    /// onto the target once the loop ends.
    /// </summary>
    private IEnumerator setupQQKittyRotation(float rotationY){
        yield return new WaitForSeconds(0.1f);
        float speed = 1;
        float timeScale = 0f;
        Quaternion initialRotation = qqKitty.transform.rotation;
        Quaternion targetRotation = Quaternion.Euler(0, rotationY, 0);

        while (timeScale <= speed){
            timeScale += Time.deltaTime / speed;
            qqKitty.transform.rotation = Quaternion.Slerp(initialRotation, targetRotation, timeScale);
            yield return null;
        }
        qqKitty.transform.rotation = targetRotation;
    }

    private IEnumerator loadHUD(float time){

        yield return new WaitForSeconds(time);
        mainCanvas.GetComponent<Animator>().Play("Show");
    }

    private void wSwitch(int loadOut){
        // Both branches build the same loadout: weapon ids 1 and 2, with slot 0 selected.
        if (loadOut == 0)
        {
            WeaponSwitch.Instance.weapon = new int[2];
            WeaponSwitch.Instance.weapon[0] = 1;
            WeaponSwitch.Instance.weapon[1] = 2;
            WeaponSwitch.Instance.weaponIndex = 0;
        }

        else
        {
            WeaponSwitch.Instance.weapon = new int[2];
            WeaponSwitch.Instance.weapon[0] = 1;
            WeaponSwitch.Instance.weapon[1] = 2;
            WeaponSwitch.Instance.weaponIndex = 0;
        }

        // Runs after the array and index are replaced, so the weapon switcher picks up the new
        // loadout.
        WeaponSwitch.Instance.reinitializeWeaponLoadout();

        WeaponSwitch.Instance.Animate();
    }

    /// <summary>
    /// Timeline: the turn to face 0 begins, the scroll stops 0.2 s later, and the idle animation
    /// starts 0.5 s after that. Part 2 runs alongside while this waits 17 s. Then the character
    /// walks, turns back to 90 and, after 0.2 s, the paused scroll resumes.
    /// </summary>
    private IEnumerator eventMidKitchen(){
        StartCoroutine(setupQQKittyRotation(0));
        yield return new WaitForSeconds(0.2f);
        StopCoroutine(sceneRoll);  
        yield return new WaitForSeconds(0.5f);
        qqKittyAnimator.Play("Idle");
        StartCoroutine(eventMidKitchenPart2());
        yield return new WaitForSeconds(17f);  
        qqKittyAnimator.Play("Walk");
        StartCoroutine(setupQQKittyRotation(90));
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(sceneRoll);
    }

    private IEnumerator eventMidKitchenPart2(){
        // Ignis Pomoh Event 
        // 1-4-2-3-5-6
        yield return new WaitForSeconds(1f);
        // Each spawn follows the same pattern: set the explosive off, wait 0.4 s, spawn at that
        // object's position, hand over a waypoint set, then push along x. The first four spawns
        // all use waypoint set 0 and alternate push direction. The whole part-2 sequence lasts
        // about 11.4 s, well inside the 17 s wait.
        eventMidKitchenObj[0].GetComponent<ExplosiveScript>().activateExplosion = true;
        yield return new WaitForSeconds(0.4f);
        Vector3 spawnPosition = eventMidKitchenObj[0].transform.position;
        Debug.Log(spawnPosition);
        GameObject currentModel0 = Instantiate(prefabPomoh, spawnPosition, Quaternion.identity);
        currentModel0.GetComponent<MoveToAlt10>().AddWaypointSet(eventMidKitchenObjWPSet[0]);
        currentModel0.GetComponent<Rigidbody>().AddForce(3000, 0, 0);

        yield return new WaitForSeconds(0.5f);
        eventMidKitchenObj[3].GetComponent<ExplosiveScript>().activateExplosion = true;
        yield return new WaitForSeconds(0.4f);
        spawnPosition = eventMidKitchenObj[3].transform.position;
        GameObject currentModel3 = Instantiate(prefabPomoh, spawnPosition, Quaternion.identity);
        currentModel3.GetComponent<MoveToAlt10>().AddWaypointSet(eventMidKitchenObjWPSet[0]);
        currentModel3.GetComponent<Rigidbody>().AddForce(-2500, 0, 0);

        yield return new WaitForSeconds(1.5f);
        eventMidKitchenObj[1].GetComponent<ExplosiveScript>().activateExplosion = true;
        yield return new WaitForSeconds(0.4f);
        spawnPosition = eventMidKitchenObj[1].transform.position;
        GameObject currentModel1 = Instantiate(prefabPomoh, spawnPosition, Quaternion.identity);
        currentModel1.GetComponent<MoveToAlt10>().AddWaypointSet(eventMidKitchenObjWPSet[0]);
        currentModel1.GetComponent<Rigidbody>().AddForce(2500, 0, 0);

        yield return new WaitForSeconds(0.5f);
        eventMidKitchenObj[2].GetComponent<ExplosiveScript>().activateExplosion = true;
        yield return new WaitForSeconds(0.4f);
        spawnPosition = eventMidKitchenObj[2].transform.position;
        GameObject currentModel2 = Instantiate(prefabPomoh, spawnPosition, Quaternion.identity);
        currentModel2.GetComponent<MoveToAlt10>().AddWaypointSet(eventMidKitchenObjWPSet[0]);
        currentModel2.GetComponent<Rigidbody>().AddForce(-2000, 0, 0);

        yield return new WaitForSeconds(6f);
        eventMidKitchenObj[4].GetComponent<ExplosiveScript>().activateExplosion = true;
        eventMidKitchenObj[5].GetComponent<ExplosiveScript>().activateExplosion = true;
        yield return new WaitForSeconds(0.3f);
        // The last two spawns appear 3 units below their explosives, get waypoint sets 1 and 2,
        // and are pushed along negative z instead of x.
        spawnPosition = eventMidKitchenObj[4].transform.position - Vector3.up*3;
        GameObject currentModel4 = Instantiate(prefabPomoh, spawnPosition, Quaternion.identity);
        currentModel4.GetComponent<MoveToAlt10>().AddWaypointSet(eventMidKitchenObjWPSet[1]);
        currentModel4.GetComponent<Rigidbody>().AddForce(0, 0, -1000);

        spawnPosition = eventMidKitchenObj[5].transform.position - Vector3.up*3;
        GameObject currentModel5 = Instantiate(prefabPomoh, spawnPosition, Quaternion.identity);
        currentModel5.GetComponent<MoveToAlt10>().AddWaypointSet(eventMidKitchenObjWPSet[2]);
        currentModel5.GetComponent<Rigidbody>().AddForce(0, 0, -1000);
    }

    /// <summary>
    /// Only ids 99, 33, 11, 9 and 4 do anything, and other ids are ignored. Each Level10Trigger
    /// calls this at most once, because it sets its own activated flag first.
    /// </summary>
    public void activateTrigger(int triggerId){
        
        Debug.Log("Trigger "+triggerId+" Activated");
        switch(triggerId){
            case 99:
                // Replaces the status value 5 that startLevel sets.
                GameControl.control.gameStatus = 2;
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
                StartCoroutine(eventMidKitchen());
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The door object's trigger fires 0.7 s after the player enters the volume. explodingDoors3a
    /// below does the same for its own object.
    /// </summary>
    private IEnumerator explodingDoors11(){
        yield return new WaitForSeconds(0.7f);
        tomObj11.GetComponent<MoveToAlt>().activateTrigger();
    }

    private IEnumerator explodingDoors3a(){
        yield return new WaitForSeconds(0.7f);
        tomObj3a.GetComponent<MoveToAlt>().activateTrigger();
    }
}
