/*
 * A clickable bowl that fires a shot toward the cursor and spawns a chain of pop-out targets, then
 * bursts when struck. The first click starts popSequence, which rattles the bowl, runs the mask
 * and audio ramps after 2.5 seconds, and starts popTarget. popTarget spawns prefabModel1 with a
 * random force and starts itself again every popInterval until runTimes spawns have happened. With
 * additionalPop off, the last spawn arms the bowl, retags it after 1 second and sets up the
 * weapons through wSwitch. With additionalPop on, each later click fires and pops one more target
 * while availableTargets is below maxPop. A launcher hit on an armed bowl bursts it;
 * UseAltSettings ignores clicks and bursts on the first collision of any kind.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SaladBowl_Explosion : MonoBehaviour
{
    [Header("Alt Settings")]
    public bool UseAltSettings = false;
    /// <summary>
    /// On a normal burst this shows powerupObj and writes weapon slot 2, which exists once wSwitch
    /// has built the three-slot array.
    /// </summary>
    public bool bonusSettings = false;
    public GameObject powerupObj;
    public AudioClip powerSound;

    public GameObject mainCanvas;
    /// <summary>
    /// True keeps extra pops available and never arms the bowl; false ends popping after runTimes
    /// spawns and arms it.
    /// </summary>
    public bool additionalPop = true;
    /// <summary>
    /// Set by popSequence, so every later click takes the extra-pop branch instead of starting the
    /// sequence again.
    /// </summary>
    public bool popState = false;
    /// <summary>
    /// Compared with GameControl.control.availableTargets, not with how many targets this bowl has
    /// spawned.
    /// </summary>
    public int maxPop = 40;
    public float popInterval = 0.4f;
    /// <summary>
    /// Becomes true only after the last spawn with additionalPop off, and is cleared by the burst,
    /// so a bowl bursts at most once.
    /// </summary>
    public bool bowlActive = false;
    public string pointType = "target01";
    Rigidbody bowlBody;
    public GameObject bowlParent;
    /// <summary>
    /// GetComponentsInChildren also returns bowlParent's own Rigidbody; all of them turn dynamic on
    /// a burst.
    /// </summary>
    Component[] lettuceRB;

    public GameObject prefabModel1;
    Rigidbody currentModelRB;
    public float shakeMagnitude = 0.5f;
    public float shakeRoughness = 0.5f;
    public float shakeLength = 0.5f;
    /// <summary>
    /// Each vector holds a min and a max for a float Random.Range, so one pop force lies between
    /// (-1100, 1000, -500) and (1100, 1800, 1200).
    /// </summary>
    public Vector2 popForceXrange = new Vector2(-1100f, 1100f);
    public Vector2 popForceYrange = new Vector2(1000f, 1800f);
    public Vector2 popForceZrange = new Vector2(-500f, 1200f);
    Vector3 popForce;
    /// <summary>
    /// Counts spawns for the names and for comparison with runTimes; it is never reset.
    /// </summary>
    int runCount;

    public AudioClip soundlid;
    public AudioClip[] soundclip;
    AudioSource currentModelAS;
    public float maskTime = 4.5f;

    ParticleSystem[] pSystem;
    AudioSource source;

    /// <summary>
    /// Length of the popTarget chain. With the default of 1, only one target pops.
    /// </summary>
    public int runTimes = 1;

    //shake the dish
    public Quaternion originalPosition;
    public float speed = 0.3f;
    public float tiltAngle = 15f;
    public int numberOfRattle = 4;
    /// <summary>
    /// Indexed by the number of rattles still to come, so it needs at least numberOfRattle entries;
    /// four rattles use indices 3, 2 and 1.
    /// </summary>
    public float[] delayBetweenRattle;

    public AudioClip soundrattle;
    public AudioClip soundhit;

    //shot the target with a rotten throw
    public GameObject[] objectShots;
    Rigidbody currentShotRB;
    /// <summary>
    /// Multiplies a unit direction, so it alone sets the force magnitude on the shot.
    /// </summary>
    public float shotSpeed = 30000f;
    /// <summary>
    /// Keeps its last value when the sphere cast misses, and starts as zero, so a first-shot miss
    /// gets no push.
    /// </summary>
    Vector3 posForce;
    
    public Transform objectlauncher;//where the object to be launched is located - default is this

    /// <summary>
    /// Copied once in Start, so moving objectlauncher later does not move the spawn point.
    /// </summary>
    public Vector3 startPosition;//starting position of the object to be launched (this location)

    void Start()
    {
        bowlBody = GetComponent<Rigidbody>();
        lettuceRB = bowlParent.GetComponentsInChildren(typeof(Rigidbody));

        pSystem = GetComponentsInChildren<ParticleSystem>();

        source = GetComponent<AudioSource>();
        // The rest rotation that rattle restores after each tilt.
        originalPosition = transform.rotation;//shake the dish

        startPosition = objectlauncher.position;

        StartCoroutine(loadHUD(0.5f));
    }

    void OnMouseDown()
    {
        if (UseAltSettings == false)
        {
            // Clicks do nothing while the game is paused with a time scale of zero.
            if (Time.timeScale > 0)
            {
                if (popState == true)
                {
                    if (GameControl.control.availableTargets < maxPop
                        && additionalPop == true)
                    {
                        launchRegularShot();
                        StartCoroutine(popTarget(0.1f));
                    }
                }
                else
                {
                    launchRegularShot();
                    // The first click fires a shot and starts the whole sequence; popState then
                    // blocks a second start.
                    StartCoroutine(popSequence());
                }
            }
        }
    }

    /// <summary>
    /// Builds a new three-slot weapon array with slots 0 and 1 set to 1 and 2; slot 2 stays 0 until
    /// a bonus burst sets it. Also sets gameStatus to 1 and selects slot 0.
    /// </summary>
    private void wSwitch()
    {
        WeaponSwitch.Instance.weapon = new int[3];
        WeaponSwitch.Instance.weapon[0] = 1;
        WeaponSwitch.Instance.weapon[1] = 2;
        GameControl.control.gameStatus = 1;

        WeaponSwitch.Instance.weaponIndex = 0;
        WeaponSwitch.Instance.Animate();
    }

    /// <summary>
    /// Timeline: the rattle begins after 0.1 seconds, and the mask, the audio ramps, the first pop
    /// and startTime all come 2.5 seconds after the click.
    /// </summary>
    IEnumerator popSequence()
    {
        popState = true;
        StartCoroutine(rattle(numberOfRattle, 0.1f));

        yield return new WaitForSeconds(2.5f);

        StartCoroutine(Canvas_Mask.mask.IncreaseSizeNew(5.5f, maskTime));
        StartCoroutine(GameControl.control.audioPitchUp(1f, 0.2f));
        StartCoroutine(GameControl.control.audioVolumeUp(1f, 0.3f));

        StartCoroutine(popTarget(0.1f));

        GameControl.control.startTime = Time.time;
        ChefPortrait.Instance.Ahh();
        ChefPortrait2.Instance.Ahh();
    }

    IEnumerator popTarget(float time)
    {
        yield return new WaitForSeconds(time);

        // Spawns 5 units above the bowl with no yaw; the yaw is set after the force.
        Vector3 potPosition = transform.position + new Vector3(0f, 5f, 0f);
        GameObject currentModel = Instantiate(prefabModel1, potPosition, Quaternion.identity);
        // pSystem follows hierarchy order from GetComponentsInChildren and needs at least two
        // entries: index 0 for the rattle and index 1 for the pop.
        pSystem[1].Play();

        popForce = new Vector3(
            Random.Range(popForceXrange.x, popForceXrange.y),
            Random.Range(popForceYrange.x, popForceYrange.y),
            Random.Range(popForceZrange.x, popForceZrange.y)
            );

        currentModel.transform.rotation = Quaternion.Euler(0f, 180, 0);
        currentModelRB = currentModel.GetComponentInChildren<Rigidbody>();
        currentModelRB.AddForce(popForce);
        currentModelRB.AddTorque(transform.right * -500f);

        // Uses the count before the increment, so the names are Tom(0), Tom(1) and so on.
        currentModel.name = "Tom(" + runCount + ")";
        startShake();

        currentModelAS = currentModel.GetComponentInChildren<AudioSource>();
        // The integer Random.Range excludes its maximum, so any clip in soundclip may be picked.
        currentModelAS.clip = soundclip[Random.Range(0, soundclip.Length)];
        currentModelAS.Play();

        runCount++;
        // For example, runTimes 3 with popInterval 0.4 spawns at 0.1, 0.5 and 0.9 seconds after
        // the call. Extra pops with additionalPop on end with neither branch taken.
        if (runCount < runTimes)
        {
            StartCoroutine(popTarget(popInterval));
        }else if (runCount >= runTimes && additionalPop == false)
        {
            // The tag change is delayed 1 second, while bowlActive and the weapon setup take
            // effect at once.
            Invoke("updateTag", 1f);
            bowlActive = true;
            wSwitch();
        }
    }

    void updateTag()
    {
        tag = "RoomObject";
    }
    void OnCollisionEnter(Collision collision)
    {
        // In alt mode the first collision breaks the bowl (the burst turns its box collider off);
        // normally it must be active and hit by a launcher object, and a burst makes it inactive.
        if (UseAltSettings == false)
        {
             if (bowlActive == true && collision.gameObject.CompareTag("LauncherObject") == true)
        {
            // Cleared before anything else so that later launcher contacts skip this branch.
            bowlActive = false;
            // The box collider is swapped for the sphere collider, which updateColliderSize later
            // shrinks.
            GetComponent<BoxCollider>().enabled = false;
            GetComponent<SphereCollider>().enabled = true;

            bowlBody.isKinematic = false;
            bowlBody.constraints = RigidbodyConstraints.None;

            foreach (Rigidbody r in lettuceRB)
            {
                r.isKinematic = false;
            }

            // Pushes the bowl from the first contact point, with a 1000-unit radius.
            GetComponent<Rigidbody>().AddExplosionForce(15000f, collision.contacts[0].point, 1000f);

            // Each direct child goes after a random 2 to 5 seconds, so all are gone before
            // bowlParent at 6 seconds.
            foreach (Transform r in bowlParent.transform)
            {
                StartCoroutine(destroyThis(r.gameObject, Random.Range(2f, 5f)));
            }

            source.clip = soundhit;
            source.pitch = 1.5f;
            source.Play();

            StartCoroutine(updateColliderSize(1f));

            GameControl.control.playerHitType[1]++;
            GameControl.control.increaseScore(pointType, true);

            //destroy the bowl
            StartCoroutine(destroyThis(bowlParent, 6f));
            
            if (bonusSettings == true)
            {
                powerupObj.SetActive(true);
                // The power-up is moved under this object's parent before its rise-and-fade
                // animation.
                powerupObj.transform.parent = transform.parent.transform;
                StartCoroutine(runPowerupAnim());
               

                //add in temp upgraded weapon feature
                WeaponSwitch.Instance.weapon[2] = 3;
                WeaponSwitch.Instance.weaponIndex = 2;
                WeaponSwitch.Instance.Animate();
            }
        }
        }else if (GetComponent<BoxCollider>().enabled)
        {
            GetComponent<BoxCollider>().enabled = false;
            GetComponent<SphereCollider>().enabled = true;

            bowlBody.isKinematic = false;
            bowlBody.constraints = RigidbodyConstraints.None;

            foreach (Rigidbody r in lettuceRB)
            {
                r.isKinematic = false;
            }

            GetComponent<Rigidbody>().AddExplosionForce(15000f, collision.contacts[0].point, 1000f);

            foreach (Transform r in bowlParent.transform)
            {
                StartCoroutine(destroyThis(r.gameObject, Random.Range(2f, 5f)));
            }

            source.clip = soundhit;
            source.pitch = 1.5f;
            source.Play();

            StartCoroutine(updateColliderSize(1f));

            GameControl.control.playerHitType[1]++;
            GameControl.control.increaseScore(pointType, true);

            //destroy the bowl
            StartCoroutine(destroyThis(bowlParent, 6f));
        }
    }

    public void startShake()
    {
        // shakeLength is passed for both of the last two timing arguments.
        EZCameraShake.CameraShaker.Instance.ShakeOnce(shakeMagnitude, shakeRoughness, shakeLength, shakeLength);
    }

    /// <summary>
    /// One rattle tilts forward then back over speed seconds, restores the rest rotation, and
    /// repeats rattlesLeft times.
    /// </summary>
    IEnumerator rattle(int rattlesLeft, float startDelay)
    {
        yield return new WaitForSeconds(startDelay);

        float elapsedTime = 0f;

        Quaternion target = Quaternion.Euler(tiltAngle, 0f, 0f);

        source.clip = soundrattle;
        source.Play();

        pSystem[0].Play();

        // The lerp factor is elapsedTime divided by twice speed, and it lerps from the current
        // rotation. So each half only eases toward the tilt; with speed 0.3 the half lasts about
        // 0.15 seconds and the factor ends near 0.25.
        while (elapsedTime < speed / 2)
        {
            transform.rotation = Quaternion.Lerp(transform.rotation, target, elapsedTime / speed / 2);
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        target = Quaternion.Euler(-tiltAngle, 0f, 0);
        elapsedTime = 0f;

        while (elapsedTime < speed / 2)
        {
            transform.rotation = Quaternion.Lerp(transform.rotation, target, elapsedTime / speed / 2);
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        // Snapping back to the stored rotation removes whatever tilt the partial lerps left.
        transform.rotation = originalPosition;

        rattlesLeft -= 1;

        if (rattlesLeft > 0)
        {
            StartCoroutine(rattle(rattlesLeft, delayBetweenRattle[rattlesLeft]));
        }
    }

    IEnumerator updateColliderSize(float time)
    {
        yield return new WaitForSeconds(time);

        // One second after the burst the sphere collider gets radius 0.33, centred 0.25 up.
        GetComponent<SphereCollider>().radius = 0.33f;
        GetComponent<SphereCollider>().center = new Vector3(0f, 0.25f, 0f);

    }

    /// <summary>
    /// For 1 second the power-up moves 10 units per second along its local up and grows to 2.5
    /// times its x scale. It then fades after a 0.5-second delay.
    /// </summary>
    IEnumerator runPowerupAnim()
    {
        float totalTime = 1f;
        float startTime = Time.time;

        Vector3 newPos = powerupObj.transform.position;
        float startSize = powerupObj.transform.localScale.x;

        SoundControl.control.playSoundFX(powerSound, 1);

        while (Time.time < startTime + totalTime)
        {

            float lerp = Mathf.Lerp(startSize, startSize * 2.5f, (Time.time - startTime) / totalTime);

            powerupObj.transform.Translate(Vector3.up * Time.deltaTime * 10f);
            powerupObj.transform.localScale = new Vector3(lerp, lerp, lerp);

            yield return null;
        }

        StartCoroutine(fadethis(powerupObj, 0.5f));

        yield return null;
    }

    /// <summary>
    /// Fades the alpha of powerupObj's SpriteRenderer from 1 to 0 over 1 second after the delay,
    /// then destroys obj. The colour is read before the delay, so only alpha changes.
    /// </summary>
    IEnumerator fadethis(GameObject obj, float time)
    {
        Color spriteAlpha = powerupObj.GetComponent<SpriteRenderer>().color;

        yield return new WaitForSeconds(time);

        float totalTime = 1f;
        float startTime = Time.time;

        while (Time.time < startTime + totalTime)
        {
            float lerp = Mathf.Lerp(1f, 0f, (Time.time - startTime) / totalTime);
            spriteAlpha.a = lerp;

            powerupObj.GetComponent<SpriteRenderer>().color = spriteAlpha;
            yield return null;
        }

        Destroy(obj);
    }

    IEnumerator destroyThis(GameObject obj, float time)
    {
        yield return new WaitForSeconds(time);
        Destroy(obj);
    }

    /// <summary>
    /// Plays the canvas animator's "Show" state after the delay.
    /// </summary>
    IEnumerator loadHUD(float time)
    {
        yield return new WaitForSeconds(time);
        mainCanvas.GetComponent<Animator>().Play("Show");
    }

    /// <summary>
    /// Counts the shot, then sphere-casts with radius 0.5 along the mouse ray to aim from
    /// startPosition. The shot is parented to objectlauncher and turned toward the hit, then by 270
    /// degrees of yaw and 90 degrees of pitch. It flies with gravity off and is destroyed after 1.5
    /// seconds.
    /// </summary>
    public void launchRegularShot()
    {
        GameControl.control.playerShots++;

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;

        if (Physics.SphereCast(ray, 0.5f, out hit))
        {
            posForce = (hit.point - startPosition).normalized;
        }

        GameObject currentModel = Instantiate(objectShots[0], startPosition, Quaternion.identity);
        currentModel.transform.parent = objectlauncher;

        currentModel.transform.rotation = Quaternion.LookRotation(hit.point - currentModel.transform.position);
        currentModel.transform.rotation = currentModel.transform.rotation * Quaternion.AngleAxis(270f, Vector3.up);
        currentModel.transform.rotation = currentModel.transform.rotation * Quaternion.AngleAxis(90f, Vector3.right);

        currentShotRB = currentModel.GetComponent<Rigidbody>();
        currentShotRB.useGravity = false;
        currentShotRB.AddForce(posForce * shotSpeed);

        Destroy(currentModel, 1.5f);
    }

    private void MyCollisionEnter(Collision collision)
    {
        
    }

}
