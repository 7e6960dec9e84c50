/*
 * Drives one enemy pup in level 8. It spawns as a falling physics body, switches to NavMesh
 * walking once it lands, and follows one of several named waypoint sets that is picked at random.
 * A first launcher hit blends its skin, scores, and either throws it along a scripted arc onto
 * another path or briefly slows it, then speeds it up. A second hit knocks it away with physics,
 * shrinks it and destroys it. Sending it to the last waypoint counts as reaching the goal.
 * lifeTimerSet holds an absolute deadline that waypoint arrivals and hits push back, and runonce
 * together with am_i_hit stops Update.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using TMPro;

public class PepperPup_Lvl8 : MonoBehaviour
{
    public GameObject TargetContainer;
    public GameObject ppMesh;
    private Renderer rend;


    public Material skinA;
    public Material skinB;
    /// <summary>
    /// Blend factors passed to Material.Lerp between skinA and skinB: skinA_blend is the calm look
    /// and skinB_blend is the angry look that every colour coroutine settles on.
    /// </summary>
    public float skinA_blend = 0.1f;
    public float skinB_blend = 0.85f;

    /// <summary>
    /// Duration in seconds of the angry colour blend started by the first hit.
    /// </summary>
    public float timeChange = 2;
    public float angrySpeedMultiplier = 1.2f;
    /// <summary>
    /// This field is never read here; invulnerable is instead set only while the angry transition
    /// runs and once the goal is reached.
    /// </summary>
    public float invulerableTime = 3f;
    // Patrol path...
    private Animator anim;
    private AudioSource aSource;
    public AudioClip[] soundLand;
    public AudioClip[] soundHit;
    public AudioClip[] soundBark;
    public AudioClip[] soundCry;

    public Transform[] points;
    /// <summary>
    /// Index of the waypoint the agent is sent to next; GotoNextPoint advances it modulo
    /// points.Length.
    /// </summary>
    public int destPoint = 0;
    private NavMeshAgent agent;
    private Rigidbody rb;
    private CharacterController cc;
    public int targetID;
    public int targetLane;
    public int targetDirection;
    public float agentSpeed;
    /// <summary>
    /// Counts launcher hits: 0 before any hit, 1 after the angry hit, and 2 once the pup is knocked
    /// out.
    /// </summary>
    public int hitCounter = 0;
    /// <summary>
    /// Set on the knockout hit; it stops Update and blocks any further launcher hits.
    /// </summary>
    public bool am_i_hit = false;
    public bool invulnerable = false;
    /// <summary>
    /// Set by destroyme and endGameAct so that Update does nothing from then on.
    /// </summary>
    public bool runonce = false;
    //Stop agent when goal is reached
    public bool haveReachedGoal;

    // for throwing
    public bool jumpToNewLane = true;
    public bool foundNewLane = false;
    public float artificalGravity = 10f;

    // prefab specific 
    public Transform Projectile;
    public Transform ProjectileStart;
    public bool inReservedLane;
    /// <summary>
    /// Launch angle in degrees for SimulateProjectile; 60 gives sin(120°) ≈ 0.866 in the range
    /// formula.
    /// </summary>
    float launchAngle = 60f; //Angle to throw at

    /// <summary>
    /// Landing point for the lane-switch arc, taken from the new waypoint set by switchLanes.
    /// </summary>
    public Vector3 targetCoordinates;
    public float lifeTimer = 10.0f;
    /// <summary>
    /// Set in the Inspector as a lifetime in seconds; Start turns it into an absolute Time.time
    /// deadline, and later code keeps resetting it as a deadline.
    /// </summary>
    public float lifeTimerSet = 10.0f; //this is how long the enemy lives before being destroyed

    public GameObject onHitIdeogram;
    public GameObject hitParticleFX1; // bark -- is set to visible when knocked out of the game
    public GameObject hitParticleFX2; // ball of light
    public GameObject trailSmokeFX; // visible after upgrade to angry
    /// <summary>
    /// False while the pup is falling after it spawns; the first contact with the floor or a room
    /// object sets it to true.
    /// </summary>
    public bool isActive = false;
    private PepperPup_Lvl5 otherPup;
    private MoveToAlt5 walker;

    
    

    
    void Start()
    {
        // Turns the lifetime into an absolute deadline: at Time.time 5 with the default 10,
        // lifeTimerSet becomes 15.
        lifeTimerSet = Time.time + lifeTimerSet;
        lifeTimer = lifeTimerSet - Time.time;
        rend = ppMesh.GetComponent<Renderer>();
        anim = GetComponent<Animator>();
        aSource = GetComponent<AudioSource>();
		agent = GetComponent<NavMeshAgent> ();
        rb = GetComponent<Rigidbody>();
        cc = GetComponent<CharacterController>();
        // The pup moves itself during the lane-switch arc, so the projectile transform is its own.
        Projectile = this.transform;


        if (points.Length == 0)
        {
            // Random.Range with ints excludes the upper bound, so a spawn only ever gets one of
            // the three sets for values 0 to 2.
            AddWaypoints(0, 3);
        }

        // Speed scales with the stage: agentSpeed 10, stage 2, multiplier 0.1 and offset 1 give 10
        // + 10·2·0.1 + 1 = 13.
        agent.speed = agentSpeed + agentSpeed * Level08Control.control.currentStageLevel * Level08Control.control.stageLevelMultiplier + Level08Control.control.pupSpeedOffset;
        agent.destination = points[0].position;
        anim.Play("Running");
        aSource.PlayOneShot(soundLand[Random.Range(0, soundLand.Length)]);
    }


    void Update()
    {
        // Game status 2 or 3 ends the pup's active behaviour; endGameAct sets runonce, so this
        // branch runs just once.
        if (GameControl.control.gameStatus == 2 || GameControl.control.gameStatus == 3)
        {
            if (!runonce )
            {
                endGameAct();
                return;
            }
        }

        if (!am_i_hit && !runonce)
        { 
            if (points.Length > 0)
            {
                // Gives the seconds left before the deadline; GotoNextPoint and hits push that
                // deadline forward.
                lifeTimer = lifeTimerSet - Time.time; //keeps track of current lifeTimer
                if (lifeTimer <= 0)
                {
                    // A pup that reaches no waypoint before the deadline is removed, which keeps
                    // stuck pups from staying in the level.
                    StartCoroutine(destroyme(0.0f));
                }
                // Choose the next destination point when the agent gets
                // close to the current one.

                else if (agent.isActiveAndEnabled)
                {
                    // Faster agents get a larger arrival radius: at speed 20 the threshold is 4.
                    // This keeps a fast agent from overshooting a waypoint before it switches
                    // target.
                    float pupStopping = 2.0f;
                    if (agent.speed < 14.0f) { pupStopping = 2.0f; }
                    else if(agent.speed < 18.0f) { pupStopping = 3.0f; }
                    else if(agent.speed < 26.0f) { pupStopping = 4.0f; }
                    else if(agent.speed < 34.0f) { pupStopping = 5.0f; }
                    else { pupStopping = 6.0f; }
                    // pathPending guards against reading remainingDistance before a newly set path
                    // has been computed.
                    if (!agent.pathPending && agent.remainingDistance < pupStopping)
                    {
                        GotoNextPoint();

                        // The index wraps to 0 only when the agent has just been sent to the last
                        // waypoint, and this counts as reaching the goal.
                        if (destPoint == 0)
                        {
                            haveReachedGoal = true;
                            invulnerable = true;
                            Debug.Log("PP Goal Reached");
                            reachedGoal();
                        }
                    }
                }
            }
        }
    }

    void GotoNextPoint()
    {
        // Returns if no points have been set up
        if (points.Length == 0)
            return;

        // Set the agent to go to the currently selected destination.
        agent.destination = points[destPoint].position;

        // Choose the next point in the array as the destination,
        // cycling to the start if necessary.
        destPoint = (destPoint + 1) % points.Length;
        // Each waypoint change gives the pup 5 more seconds to make progress before Update
        // destroys it.
        lifeTimerSet = 5.0f + Time.time;
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Landing turns the pup from a falling rigidbody into a kinematic body driven by the
        // agent. The return keeps this landing contact from also counting as a hit.
        if (collision.gameObject.CompareTag("Floor") || collision.gameObject.CompareTag("RoomObject"))
        {
            if (!isActive)
            {
                isActive = true;
                rb.isKinematic = true;
                agent.enabled = true;
                cc.enabled = true;
                return;
            }
        }
        
        // Launcher contacts count only while the pup is not knocked out and not in its
        // invulnerable angry transition.
        if (collision.gameObject.CompareTag("LauncherObject") && !am_i_hit && !invulnerable)
        {
            if (hitCounter < 1)
            {
                // Pushes the deadline forward so the pup is not timed out while it reacts to the
                // hit.
                lifeTimerSet = Time.time + 10.0f; //reset lifeTimer so does not disappear
                hitCounter++;
                ContactPoint contact = collision.contacts[0];
                Quaternion rotation = Quaternion.FromToRotation(Vector3.up, contact.normal);
                Vector3 position = contact.point;
                GameObject hitParticle = Instantiate(hitParticleFX2, position, rotation);

                Destroy(hitParticle, 1.5f);
                aSource.clip = soundHit[Random.Range(0, soundHit.Length)];
                aSource.Play();
                onHitIdeogram.SetActive(true);
                StartCoroutine(ppGetsAngry(timeChange, skinA, skinB));
            }
            else
            {
                // Second hit: the knockout path hands the pup to physics through ppOutofGame.
                lifeTimerSet = Time.time + 10.0f;
                hitCounter++;
                am_i_hit = true;
                aSource.clip = soundCry[Random.Range(0, soundCry.Length)];
                aSource.Play();
                ContactPoint contact = collision.contacts[0];
                Quaternion rotation = Quaternion.FromToRotation(Vector3.up, contact.normal);
                Vector3 position = contact.point;
                GameObject hitParticle = Instantiate(hitParticleFX2, position, rotation);
                Destroy(hitParticle, 1.5f);
                hitParticleFX1.SetActive(true);
                trailSmokeFX.SetActive(false);
                StartCoroutine(ppOutofGame(1.5f, skinA, skinB));
            }
        }
    }

    /// <summary>
    /// Runs the first-hit reaction. The pup is invulnerable for the whole sequence, and it ends
    /// with the agent's speed, acceleration and angular speed scaled by angrySpeedMultiplier.
    /// </summary>
    IEnumerator ppGetsAngry(float totalTime, Material startSkin, Material endSkin)
    {
        invulnerable = true;
        StartCoroutine(PepperPupColorChange(0.0f, skinB_blend, startSkin, endSkin, totalTime));
            
        GameControl.control.playerHitType[1]++;
        GameControl.control.increaseScore("pepper_normal", true);
        // Saved so the slow-down branch can restore the speed before the angry multiplier is
        // applied.
        float originalSpeed = agent.speed;

        if (jumpToNewLane) // using this to jump to new lane
        {

            // The agent and controller are turned off so the scripted arc in SimulateProjectile
            // can move the transform directly. The coroutine waits until the arc finishes.
            switchLanes();
            agent.isStopped = true;
            agent.enabled = false;
            cc.enabled = false;
            yield return StartCoroutine(SimulateProjectile());
        }
        else //drop them speed down so that they are slower and then return to normal speed
        {
            agent.speed = 1.0f;
        }
        
        agent.radius = 0.01f;
        anim.Play("Bark");
        StartCoroutine(ppBark(0.5f));
        onHitIdeogram.GetComponent<SpriteIdeogram>().runFade(0.5f);

        yield return new WaitForSeconds(1.0f);
        if (jumpToNewLane)
        {
            agent.enabled = true;
            cc.enabled = true;
            agent.isStopped = false;
            
        }
        else //drop them speed down so that they are slower and then return to normal speed
        {
            yield return new WaitForSeconds(0.25f);
            agent.speed = originalSpeed;
        }

        anim.Play("Running");
        trailSmokeFX.SetActive(true);
        // With the default 1.2, a speed of 15 becomes 18, which also raises the arrival radius in
        // Update from 3 to 4.
        agent.speed = agent.speed * angrySpeedMultiplier;
        agent.acceleration = agent.acceleration * angrySpeedMultiplier;
        agent.angularSpeed = agent.angularSpeed * angrySpeedMultiplier;
        invulnerable = false;

    }
    /// <summary>
    /// Each frame it sets the renderer's material to an interpolation of the two skins. For
    /// example, from 0 to 0.85 over 2 seconds, the blend is 0.425 at 1 second.
    /// </summary>
    IEnumerator PepperPupColorChange(float startBlend,float endBlend, Material startSkin, Material endSkin, float totalTime)
    {
        float startTime = Time.time;

        // Blends from startBlend to endBlend over totalTime, then settles at skinB_blend, the endBlend it
        // is started with.
        while (Time.time < startTime + totalTime)
        {
            float lerp = Mathf.Lerp(startBlend, endBlend, (Time.time - startTime) / totalTime);
            rend.material.Lerp(startSkin, endSkin, lerp);
            yield return null;
        }
        rend.material.Lerp(startSkin, endSkin, skinB_blend);
    }
    /// <summary>
    /// Swaps in a new random waypoint set from all five (0 to 4) and aims the arc two indices back
    /// from the current progress. The index is clamped to the range 1 to 6, so progress 4 lands on
    /// points[2] and progress 0 lands on points[1].
    /// </summary>
    public void switchLanes()
    {
        AddWaypoints(0, 5);
        destPoint = destPoint -2;
        ProjectileStart = this.transform; //Capture to sim projectile
        if (destPoint >= points.Length)
        {
            destPoint = points.Length - 1;
        }
        if(destPoint < 1)
        {
            destPoint = 1;
        }
        targetCoordinates = points[destPoint].position;
    }

    IEnumerator reenableObstacleAvoidance(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        agent.radius = 0.05f;
        agent.obstacleAvoidanceType = ObstacleAvoidanceType.GoodQualityObstacleAvoidance;
    }

    IEnumerator ppBark(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        aSource.pitch = 1.0f;
        aSource.clip = soundBark[Random.Range(0, soundBark.Length)];
        aSource.Play();
    }

    IEnumerator ppCalmsDown(float totalTime, Material skinOrignal, Material skinTarget)
    {
        anim.Play("Calming");
        
        float startTime = Time.time;

        while (Time.time < startTime + totalTime)
        {
            float lerp = Mathf.Lerp(skinB_blend, skinA_blend, (Time.time - startTime) / totalTime);
            rend.material.Lerp(skinOrignal, skinTarget, lerp);
            yield return null;
        }
        rend.material.Lerp(skinOrignal, skinTarget, skinA_blend);
    }

    /// <summary>
    /// Knockout sequence: it hands the pup to the rigidbody, pushes it up and along z, records the
    /// hit and score, starts the shrink-and-destroy, and blends the skin back toward the calm look
    /// over totalTime.
    /// </summary>
    IEnumerator ppOutofGame(float totalTime, Material skinOrignal, Material skinTarget)
    {
        agent.isStopped = true;
        rb.isKinematic = false;
        agent.enabled = false;
        cc.enabled = false;
        rb.AddForce(0, 2000, 3000);
        GameControl.control.playerHits++;
        GameControl.control.playerHitType[2]++;
        GameControl.control.increaseScore("pepper_angry", true);
        StartCoroutine(PupDisappear(2.0f, 0.5f));
        float startTime = Time.time;

        while (Time.time < startTime + totalTime)
        {
            float lerp = Mathf.Lerp(skinB_blend, skinA_blend, (Time.time - startTime) / totalTime);
            rend.material.Lerp(skinOrignal, skinTarget, lerp);
            yield return null;
        }
        rend.material.Lerp(skinOrignal, skinTarget, skinA_blend);
    }

    /// <summary>
    /// Always builds seven waypoints from named scene objects found with GameObject.Find, so every
    /// name in the chosen set must exist in the scene.
    /// </summary>
    void AddWaypoints(int rangeMin = 0, int rangeMax = 3)
    {
        int chooseWayPoints;
        // Upper bound is exclusive. With the defaults the set is C, B or D; sets E and A are
        // reachable only through switchLanes, which passes 5.
        chooseWayPoints = Random.Range(rangeMin, rangeMax); //0..2
        points = new Transform[7];
        switch (chooseWayPoints)
        {
            case 4:
                points[0] = GameObject.Find("WPA1").transform;
                points[1] = GameObject.Find("WPA2").transform;
                points[2] = GameObject.Find("WPA3").transform;
                points[3] = GameObject.Find("WPA4").transform;
                points[4] = GameObject.Find("WPA5").transform;
                points[5] = GameObject.Find("WPA6").transform;
                points[6] = GameObject.Find("WPA7").transform;
                break;
            case 3:
                points[0] = GameObject.Find("WPE1").transform;
                points[1] = GameObject.Find("WPE2").transform;
                points[2] = GameObject.Find("WPE3").transform;
                points[3] = GameObject.Find("WPE4").transform;
                points[4] = GameObject.Find("WPE5").transform;
                points[5] = GameObject.Find("WPE6").transform;
                points[6] = GameObject.Find("WPE7").transform;
                break;
            case 2:
                points[0] = GameObject.Find("WPD1").transform;
                points[1] = GameObject.Find("WPD2").transform;
                points[2] = GameObject.Find("WPD3").transform;
                points[3] = GameObject.Find("WPD4").transform;
                points[4] = GameObject.Find("WPD5").transform;
                points[5] = GameObject.Find("WPD6").transform;
                points[6] = GameObject.Find("WPD7").transform;
                break;
            case 1:
                points[0] = GameObject.Find("WPB1").transform;
                points[1] = GameObject.Find("WPB2").transform;
                points[2] = GameObject.Find("WPB3").transform;
                points[3] = GameObject.Find("WPB4").transform;
                points[4] = GameObject.Find("WPB5").transform;
                points[5] = GameObject.Find("WPB6").transform;
                points[6] = GameObject.Find("WPB7").transform;
                break;
            default:
                points[0] = GameObject.Find("WPC1").transform;
                points[1] = GameObject.Find("WPC2").transform;
                points[2] = GameObject.Find("WPC3").transform;
                points[3] = GameObject.Find("WPC4").transform;
                points[4] = GameObject.Find("WPC5").transform;
                points[5] = GameObject.Find("WPC6").transform;
                points[6] = GameObject.Find("WPC7").transform;
                break;

        }

    }

    /// <summary>
    /// runonce is set at once and stops Update. The remaining-target count drops only when the
    /// object is actually destroyed.
    /// </summary>
    IEnumerator destroyme(float time)
    {
        // The 0.1 second wait comes before the caller's delay, so destroyme(0.5f) removes the pup
        // after about 0.6 seconds.
        runonce = true;
        yield return new WaitForSeconds(0.1f);
        yield return new WaitForSeconds(time);
        Level08Control.control.totalTargetsRemaining--;
        Destroy(gameObject);
    }

    /// <summary>
    /// After waiting time seconds, it shrinks the pup over totalTime to a tenth of its scale (1
    /// becomes 0.1), shrinks the bark effect the same way, and then destroys the pup.
    /// </summary>
    IEnumerator PupDisappear(float time, float totalTime)
    {
        yield return new WaitForSeconds(time);
        Vector3 startScale = transform.localScale;
        float endScale = startScale.x / 10;

        float fxEndScale = hitParticleFX1.transform.localScale.x / 10;

        float startTime = Time.time;

        while (Time.time < startTime + totalTime)
        {
            float scale = Mathf.Lerp(startScale.x, endScale, (Time.time - startTime) / totalTime);
            float fxScale = Mathf.Lerp(hitParticleFX1.transform.localScale.x, fxEndScale, (Time.time - startTime) / totalTime);
            this.transform.localScale = new Vector3(scale, scale, scale);
            hitParticleFX1.transform.localScale = new Vector3(fxScale, fxScale, fxScale);
            yield return null;
        }
        this.transform.localScale = new Vector3(endScale, endScale, endScale);
        StartCoroutine(destroyme(0.0f));
    }
    /// <summary>
    /// Moves the pup along a ballistic arc toward targetCoordinates using artificalGravity instead
    /// of physics. The range formula R = v²·sin(2θ)/g is solved for v², and its square root is then
    /// split into components.
    /// </summary>
    IEnumerator SimulateProjectile()
    {
          yield return new WaitForSeconds(0.1f);
          // Move projectile to the position of throwing object + add some offset if needed.
          Projectile.position = ProjectileStart.position;

        // Calculate distance to target
        float target_Distance = Vector3.Distance(Projectile.position, targetCoordinates);

        // Calculate the velocity needed to throw the object to the target at specified angle.
        float projectile_Velocity = target_Distance / (Mathf.Sin(2 * launchAngle * Mathf.Deg2Rad) / artificalGravity);

        // Extract the X  Y componenent of the velocity      
        float Vx = Mathf.Sqrt(projectile_Velocity) * Mathf.Cos(launchAngle * Mathf.Deg2Rad);
        // Worked example: distance 10, angle 60 and gravity 10 give v² ≈ 115.5, v ≈ 10.75, Vx ≈
        // 5.37, Vy ≈ 9.31 and a flight time of about 1.86 seconds.
        float Vy = Mathf.Sqrt(projectile_Velocity) * Mathf.Sin(launchAngle * Mathf.Deg2Rad);

        // Calculate flight time.
        float flightDuration = target_Distance / Vx;

        // Rotate projectile to face the target.
        Projectile.rotation = Quaternion.LookRotation(targetCoordinates - Projectile.position);

        float elapse_time = 0;

        while (elapse_time < flightDuration)
        {
            // Translate works in local space, so after LookRotation z is toward the target, while
            // the vertical speed drops by gravity times the elapsed time.
            Projectile.Translate(0, (Vy - (artificalGravity * elapse_time)) * Time.deltaTime, Vx * Time.deltaTime);

            elapse_time += Time.deltaTime;

            yield return null;
        }
        // Leaves the pup facing yaw 180 after landing.
        transform.eulerAngles = new Vector3(0, 180, 0);

        yield return null;
    }

    /// <summary>
    /// Counts a pup that got through: it updates the miss counter and its colour, shakes the
    /// camera, lights the next health icon, and throws the pup off with physics before destroying
    /// it.
    /// </summary>
    public void reachedGoal()
	{
        haveReachedGoal = true;
		// The count stops at targetReachedUntilOver, so the text never goes below 0.
		if (Level08Control.control.targetReachedUntilOver > Level08Control.control.targetReachedTheGoal) { Level08Control.control.targetReachedTheGoal++; }
        Level08Control.control.textTargetMissed_TMP.text = Level08Control.control.targetReachedUntilOver - Level08Control.control.targetReachedTheGoal + "";

		// Remaining-count colours: with a limit of 12, a remaining count of 3 is yellow (below
		// 12/3 = 4) and 2 is red.
		if (Level08Control.control.targetReachedUntilOver - Level08Control.control.targetReachedTheGoal < 3)
		{
            Level08Control.control.textTargetMissed_TMP.color = Color.red;
		}
		else if (Level08Control.control.targetReachedUntilOver - Level08Control.control.targetReachedTheGoal < Level08Control.control.targetReachedUntilOver /3)
		{
            Level08Control.control.textTargetMissed_TMP.color = Color.yellow;
        }
		startShake();
        // Uses the count after the increment, so the first pup through enables icon 0.
        Level08Control.control.healthPomoh[Level08Control.control.targetReachedTheGoal - 1].enabled = true;

        rb.isKinematic = false;
		agent.enabled = false;
		cc.enabled = false;
		//following chart is for speed based on difficulty level
		float maxForce = 600f + 1000*Level08Control.control.currentStageLevel*0.1f;
        if (maxForce > 1500f) { maxForce = 1500; }
		float forceX = 0f;
        float yaw = 180f;
		Vector3 launchForce = new Vector3(forceX+ Random.Range(-50, 50), Random.Range(400.00f, maxForce), Random.Range(-100, -300));
		transform.rotation = Quaternion.Euler(0, yaw, 0);
		rb.AddForce(launchForce);
        StartCoroutine(destroyme(0.5f));

	}
	public void startShake()
	{		
		// Fires one short camera shake through the EZCameraShake singleton.
		EZCameraShake.CameraShaker.Instance.ShakeOnce(1f, 1f, 0.5f, 0.5f);
	}

    /// <summary>
    /// End-of-game handling. A pup still under physics (falling, thrown or knocked out) is
    /// destroyed at once, while a walking pup is frozen in place playing Search. Neither path
    /// changes totalTargetsRemaining.
    /// </summary>
    void endGameAct()
    {
        runonce = true;
        if(!rb.isKinematic)
        {
            Destroy(this.gameObject);
            return;
        }
        rb.isKinematic = true;
        agent.enabled = false;
        cc.enabled = false;
        anim.speed = 1.0f;
        anim.Play("Search");
    }
}
