/*
 * A Unity enemy that follows a NavMeshAgent waypoint route with a lifetime deadline and reacts to
 * collisions with objects tagged LauncherObject. The first hit makes it angry: switchLanes picks a
 * new route using the lane occupancy counts shared through Level05Control.control,
 * SimulateProjectile can arc it across, and it then barks and speeds up. A later hit switches it
 * to rigidbody physics, fades its skin, shrinks it and removes it. Every removal path ends in
 * destroyme, which releases the lane count and decrements the level's target counters. Score and
 * hit tallies go to GameControl.control.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using TMPro;

public class PepperPup_Lvl5 : MonoBehaviour
{
	/// <summary>
	/// Scratch references, overwritten for each child of TargetContainer that switchLanes scans.
	/// </summary>
	PepperPup_Lvl5 otherPup;
	MoveToAlt5 walker;

	//level manager object
	public GameObject TargetContainer;

	public GameObject ppMesh;
	Renderer rend;
	public Material skinA;
	public Material skinB;
	public float skinA_blend = 0.1f;
	public float skinB_blend = 0.85f;

	/// <summary>
	/// lifeTimerSet is an absolute Time.time deadline and lifeTimer is the seconds left before it;
	/// Start overwrites both inspector values.
	/// </summary>
	public float lifeTimer = 10.0f;
	public float lifeTimerSet = 10.0f;
	Animator anim;
	AudioSource aSource;
	public AudioClip[] soundHit;
	public AudioClip[] soundBark;
	public AudioClip[] soundCry;
	/// <summary>
	/// Set on the knockout hit; from then on Update does nothing.
	/// </summary>
	public bool am_i_hit;
	public float timeChange = 2f;
	public float angrySpeedMultiplier = 2.0f;
	public float invulerableTime = 3.0f;

	//navagent stuff
	public Transform[] points;
	/// <summary>
	/// Index of the next waypoint GotoNextPoint sends the agent to; it wraps modulo points.Length.
	/// </summary>
	public int destPoint = 0;

    NavMeshAgent agent;
	Rigidbody rb;
	CharacterController cc;
	/// <summary>
	/// Units in a lane compare targetID in switchLanes; a unit may only turn around if no other
	/// unit in its lane has a higher targetID.
	/// </summary>
	public int targetID;
	/// <summary>
	/// Index into navLanes, or 0 while inReservedLane, when it refers to reservedLanes[0].
	/// </summary>
	public int targetLane;
	/// <summary>
	/// Either 0 or 1, flipped on each lane switch; 1 means the lane's waypoints are copied in
	/// reverse order, 0 in stored order.
	/// </summary>
	public int targetDirection;
    public float agentSpeed;
	/// <summary>
	/// With 0, a hit makes the pup angry; any later hit that lands while it is not invulnerable
	/// knocks it out.
	/// </summary>
	public int hitCounter;
	//consts
	public bool jumpToNewLane = true;
	//simulated projectile physics
	public float artificalGravity = 10f;
	/// <summary>
	/// Used in degrees, converted with Deg2Rad in SimulateProjectile.
	/// </summary>
	private float launchAngle = 60f; //degrees angle to horizontal axis
	public Transform Projectile;
	public Transform ProjectileStart;
	public Vector3 targetCoordinates;
	/// <summary>
	/// Blocks hits during the angry sequence and after the goal is reached.
	/// </summary>
	public bool invulnerable;
	/// <summary>
	/// Set by destroyme so Update cannot start a second removal.
	/// </summary>
	public bool runonce;
	public bool reachedGoal;
	public bool foundNewLane;
	public bool inReservedLane;
	public GameObject onHitIdeogram;
	public GameObject hitParticleFX1;
	public GameObject hitParticleFX2;
	public GameObject trailSmokeFX;

	/// <summary>
	/// False until the first contact with Floor or RoomObject, which hands control from physics to
	/// the agent.
	/// </summary>
	public bool isActive;

	// Use this for initialization
	void Start ()
	{
		//get agents and lists ready
		lifeTimerSet = Time.time + 5.0f;
		// So the pup starts with 5 seconds to live.
		lifeTimer = lifeTimerSet - Time.time;

        rend = ppMesh.GetComponent<Renderer>();
        anim = GetComponent<Animator>();
		aSource = GetComponent<AudioSource>();

		agent = GetComponent<NavMeshAgent>();
		rb = GetComponent<Rigidbody>();
		cc = GetComponent<CharacterController>();
		
		// The arc moves this transform itself, so the pup is its own projectile.
		Projectile = transform;

		// An empty route gets its waypoints here, before points[0] is read below.
		if(points.Length == 0)
		{
			AddWaypoints();
		}

		agent.speed = agentSpeed;
		// destPoint is still 0 here, so the first arrival makes GotoNextPoint target points[0]
		// again before moving on.
		agent.destination = points[0].position;
		anim.Play("Running");
	}

	void Update()
	{
		// Skipped once knocked out or once destroyme has begun.
		if (!am_i_hit && !runonce)
		{
			lifeTimer = lifeTimerSet - Time.time;
			if (lifeTimer <= 0)
			{
				// destroyme sets runonce at once, so this starts only one removal.
				StartCoroutine(destroyme(0f));
			}
			else if (agent.isActiveAndEnabled && !agent.pathPending && agent.remainingDistance < 1f)
			{
				// Reached only while the agent is enabled, which it is not before landing or
				// during a jump.
				GotoNextPoint();
				// A wrap back to 0 means the route is done; with two points, the call that targets
				// points[1] sets destPoint to (1 + 1) % 2 = 0.
				if (destPoint == 0)
				{
					reachedGoal = true;
					invulnerable = true;
					StartCoroutine(destroyme(0.5f));
				}
			}
		}
	}

	//routes will move through triggers.
	void GotoNextPoint()
	{
		// Returns if no points have been set up
		if (points.Length == 0)
			return;

			// The destination is set before the increment, so destPoint names the waypoint being
			// sent, then the one after it.
			agent.destination = points[destPoint].position;
			//point index and looping
			destPoint = (destPoint + 1) % points.Length;
			// Each waypoint reached moves the deadline to 4 seconds from now.
			lifeTimerSet = Time.time + 4.0f;
	}

	void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.CompareTag("Floor") || collision.gameObject.CompareTag("RoomObject"))
		{
			if (!isActive)
			{
				isActive = true;
				// Kinematic so the rigidbody stops moving the pup once the agent and controller
				// take over; the return keeps a landing from counting as a hit.
				rb.isKinematic = true;
				agent.enabled = true;
				cc.enabled = true;
				return;
			}
		}

		if (collision.gameObject.CompareTag("LauncherObject"))
		{
			//get out of jail card!
			if (!am_i_hit && !invulnerable)
			{
				// First hit: the pup survives and turns angry.
				if (hitCounter < 1)
				{
                    lifeTimerSet = Time.time + 5.0f;
                    hitCounter++;
					//This is an easy way of placing a GameObject at a contact point of another GameObject:
					ContactPoint contact = collision.contacts[0];
					// Rotates the effect so its up axis follows the surface normal at the contact.
					Quaternion rot = Quaternion.FromToRotation(Vector3.up, contact.normal);
					Vector3 pos = contact.point;
					GameObject hitParticle = Instantiate(hitParticleFX2, pos, rot);
					Destroy(hitParticle, 1.5f);
					// Random.Range with ints excludes the maximum, so any clip in the array can be
					// picked.
					aSource.clip = soundHit[Random.Range(0, soundHit.Length)];
					aSource.Play();
					onHitIdeogram.SetActive(true);
					StartCoroutine(ppGetsAngry(timeChange, skinA, skinB));
				}
                else
                {
                    // Any further hit knocks the pup out.
                    lifeTimerSet = Time.time + 5.0f;
                    hitCounter++;
					///play game
					am_i_hit = true;
					aSource.clip = soundCry[Random.Range(0, soundCry.Length)];
					aSource.Play();
					//hit reaction
					ContactPoint contact = collision.contacts[0];
					Quaternion rot = Quaternion.FromToRotation(Vector3.up, contact.normal);
					Vector3 pos = contact.point;
					GameObject hitParticle = Instantiate(hitParticleFX2, pos, rot);
					Destroy(hitParticle, 1.5f);
					// hitParticleFX1 is shrunk along with the pup in PupDisappear.
					hitParticleFX1.SetActive(true);
					trailSmokeFX.SetActive(false);
					StartCoroutine(ppOutofGame(1.5f, skinA, skinB));
                }
			}
		}
	}

	/// <summary>
	/// Runs the angry sequence: lane switch, optional jump, bark, then a speed boost, with the pup
	/// invulnerable throughout.
	/// </summary>
	IEnumerator ppGetsAngry(float totalTime, Material startSkin, Material endSkin)
    {
        invulnerable = true;

		// Must come before the jump, because it sets targetCoordinates and ProjectileStart and may
		// clear jumpToNewLane.
		switchLanes();
		// The colour blend runs alongside the rest of this sequence.
		StartCoroutine(PepperPupColorChange(0f, skinB_blend, startSkin, endSkin, totalTime));

		GameControl.control.playerHitType[1]++;
		GameControl.control.increaseScore("pepper_normal", true);
		if (jumpToNewLane)
		{
			// The agent and controller are turned off so SimulateProjectile can move the transform
			// directly; the yield waits for the landing.
			agent.isStopped = true;
			agent.enabled = false;
			cc.enabled = false;

			yield return StartCoroutine(SimulateProjectile());
		}

		agent.radius = 0.01f;
		
		anim.Play("Bark");
		StartCoroutine(ppBark(0.5f));
		onHitIdeogram.GetComponent<SpriteIdeogram>().runFade(0.5f);
		// Pauses in place for the bark before running again.
		yield return new WaitForSeconds(1f);

		if (jumpToNewLane)
		{
			// Mirrors the earlier disable, so this only runs if a jump took place.
			agent.enabled = true;
			cc.enabled = true;
			agent.isStopped = false;
        }
		
		anim.Play("Running");
		trailSmokeFX.SetActive(true);
		// Multiplies the current values; for example, speed 3 with the default multiplier 2
		// becomes 6.
		agent.speed = agent.speed * angrySpeedMultiplier;
		agent.acceleration = agent.acceleration * angrySpeedMultiplier;
		agent.angularSpeed = agent.angularSpeed * angrySpeedMultiplier;

		//finished
		invulnerable = false;
	}

    /// <summary>
    /// Blends the renderer's material between the two skins from startBlend to endBlend over
    /// totalTime seconds.
    /// </summary>
    IEnumerator PepperPupColorChange(float startBlend, float endBlend, Material startSkin, Material endSkin, float totalTime)
    {
        float startTime = Time.time;
        while (Time.time < startTime + totalTime)
        {
            // For example, with totalTime 2 and 1 second gone, the fraction is 0.5 and the blend
            // from 0 to 0.85 is 0.425.
            float lerp = Mathf.Lerp(startBlend, endBlend, (Time.time - startTime) / totalTime);
            rend.material.Lerp(startSkin, endSkin, lerp);
            yield return null;
        }
        // The loop ends just short of endBlend, the resting blend, so the blend is set to it exactly.
        rend.material.Lerp(startSkin, endSkin, skinB_blend);

    }

	/// <summary>
	/// Preference order: the first nav lane with no units, then a turn in the current lane, then
	/// reservedLanes[0]; failing all, the pup stays put without jumping or speeding up. It ends by
	/// clamping destPoint and setting the jump target.
	/// </summary>
	public void switchLanes()
    {
		int i = 0;
		int n = Level05Control.control.navLanes.Length;

		while (i < n)
        {
			if (Level05Control.control.navLanes[i].laneInUse == 0)
            {
				foundNewLane = true;
				Level05Control.control.navLanes[i].laneInUse++;
				// The old lane's count is released as the new one is claimed.
				Level05Control.control.navLanes[targetLane].laneInUse--;
				targetLane = i;

				int edge = Level05Control.control.navLanes[i].waypoints.Length;
				points = new Transform[edge];

				if (targetDirection == 0)
                {
					targetDirection = 1;
					for (int k = 0; k < edge; k++)
					{
						// Reversed copy, so points[0] is the lane's last waypoint.
						points[k] = Level05Control.control.navLanes[i].waypoints[(edge - 1) - k].transform;
					}
				}
				else
                {
					targetDirection = 0;
					for (int k = 0; k < edge; k++)
					{
						points[k] = Level05Control.control.navLanes[i].waypoints[k].transform;
					}
				}
				Level05Control.control.navLanes[i].laneDirection = targetDirection;
				// Mirrors the progress index; for example, with 5 waypoints, destPoint 2 becomes
				// 3, and 0 becomes 5, which the clamp below lowers to 4.
				destPoint = edge - destPoint;
				break;
			}
			i++;
		}

        if (!foundNewLane)
       	{
       		//if only one, dont move
			if (Level05Control.control.navLanes[targetLane].laneInUse == 1)
			{
				int edge =  Level05Control.control.navLanes[targetLane].waypoints.Length;
				points = new Transform[edge];
                
				if (targetDirection == 0)
				{
                   	targetDirection = 1;
					for (int j = 0; j < edge; j++)
					{
						points[j] = Level05Control.control.navLanes[targetLane].waypoints[(edge-1)-j].transform;
					}
				}
				else
				{
					targetDirection = 0;
					for (int j = 0; j < edge; j++)
					{
						points[j] = Level05Control.control.navLanes[targetLane].waypoints[j].transform;
					}
				}

				destPoint = edge - destPoint;
            	foundNewLane = true;
			}
			else
			{
				int units = Level05Control.control.navLanes[targetLane].laneInUse;
				bool lookforalt = true;
				//see if the target is last in line and can be cleared for change to another lane.
				i = 0;
				while (i < units)
				{
					//loop through all units and find one in the current lane that has a higher id.
					for (int m = 0; m < TargetContainer.transform.childCount; m++)
					{
						Transform child;
						child = TargetContainer.transform.GetChild(m);
						// Children tagged PepperPup are read as PepperPup_Lvl5 and all others as
						// MoveToAlt5; any unit in the same lane with a higher targetID stops the
						// turn.
						if (child.tag == "PepperPup")
                        {
							otherPup = child.GetComponent<PepperPup_Lvl5>();
							if (otherPup.targetLane == targetLane)
							{
								//check we're in line
								if (otherPup.targetID > targetID)
								{
									lookforalt = false;
								}
							}
						}
						else
                        {
							walker = child.GetComponent<MoveToAlt5>();
							if (walker.targetLane == targetLane)
							{
								//check we're in line
								if (walker.targetID > targetID)
								{
									lookforalt = false;
								}
							}
						}
					}
					i++;
				}

                if (lookforalt)
                {
					//count the waypoints
					int edge = Level05Control.control.navLanes[targetLane].waypoints.Length;
					points = new Transform[edge];
                	//int i to edge iterate correctly so there's a new point for each waypoint
					if (targetDirection == 0)
					{
                       	targetDirection = 1;
						for (int j = 0; j < edge; j++)
						{
							points[j] = Level05Control.control.navLanes[targetLane].waypoints[(edge-1)-j].transform;
						}
					}
					else
					{
						targetDirection = 0;
						for (int j = 0; j < edge; j++)
						{
							points[j] = Level05Control.control.navLanes[targetLane].waypoints[j].transform;
						}
					}
                	destPoint = edge - destPoint;
					foundNewLane = true;
				}
			}
        }

		//if empty or not same direction, use reserve lanes
		if (foundNewLane == false)
       	{
			// Taken when the reserved lane is empty or runs opposite to the current
			// targetDirection, checked before the flip below.
			if (Level05Control.control.reservedLanes[0].laneInUse == 0 || Level05Control.control.reservedLanes[0].laneDirection != targetDirection)
			{
                foundNewLane = true;
				Level05Control.control.reservedLanes[0].laneInUse++;
				Level05Control.control.navLanes[targetLane].laneInUse--;
				// With inReservedLane set, destroyme releases reservedLanes[0] instead of a nav
				// lane.
				targetLane = 0;
				inReservedLane = true;
				
				int edge = Level05Control.control.reservedLanes[0].waypoints.Length;
				points = new Transform[edge];

				if (targetDirection == 0)
				{
					targetDirection = 1;
					for (int j = 0; j < edge; j++)
					{
						points[j] = Level05Control.control.reservedLanes[0].waypoints[(edge - 1) - j].transform;
					}
				}
				else
				{
					targetDirection = 0;
					for (int j = 0; j < edge; j++)
					{
						points[j] = Level05Control.control.reservedLanes[0].waypoints[j].transform;
					}
				}
				Level05Control.control.reservedLanes[0].laneDirection = targetDirection;
				destPoint = edge - destPoint;
			}
		}

		if (foundNewLane == false)
		{
			// With no new lane there is no jump, and a multiplier of 1 leaves the speed unchanged.
			jumpToNewLane = false;
			angrySpeedMultiplier = 1f;
		}

		// The arc starts from the pup's current position.
		ProjectileStart = transform;

		//if new lane is less than or equal to destpoint	
		if (destPoint >=  points.Length)
        {
			// Keeps the index inside the new route; for example, 4 waypoints and destPoint 4 give
			// 3.
			destPoint = points.Length - 1;
		}

		if (destPoint < 0)
        {
			destPoint = 0;
		}

		// The jump lands on the waypoint that GotoNextPoint will target next.
		targetCoordinates = points[destPoint].position;
	}

    /// <summary>
    /// After a delay, restores a larger agent radius and medium-quality obstacle avoidance.
    /// </summary>
    IEnumerator reenableObstacleAvoidance(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        //medium quality obstacle avoidance
        agent.radius = 0.05f;
        agent.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
    }

    IEnumerator ppBark(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        // Pitch is reset to 1 before each bark.
        aSource.pitch = 1f;
        aSource.clip = soundBark[Random.Range(0, soundBark.Length)];
        aSource.Play();
    }

    //timefunctions
    IEnumerator ppCalmsDown(float totalTime, Material skinOrignal, Material skinTarget)
	{
		// Blends from skinB_blend back to skinA_blend over totalTime while playing the calming
		// animation.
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

    IEnumerator ppOutofGame(float totalTime, Material skinOrignal, Material skinTarget)
    {
		//no longer alive
		agent.isStopped = true;
		// Physics takes over so the force below can launch the pup.
		rb.isKinematic = false;
		agent.enabled = false;
		cc.enabled = false;

		// Force in world space, 2000 up and 3000 along z; PupDisappear starts 2 seconds later
		// while this blend runs.
		rb.AddForce(0f, 2000f, 3000f);
		// Knockouts also count toward playerHits; angry hits count only in playerHitType.
		GameControl.control.playerHits++;
		GameControl.control.playerHitType[2]++;
		GameControl.control.increaseScore("pepper_angry", true);

		//destroy it
		StartCoroutine(PupDisappear(2, 0.5f));

		float startTime = Time.time;
        while (Time.time < startTime + totalTime)
        {
            float lerp = Mathf.Lerp(skinB_blend, skinA_blend, (Time.time - startTime) / totalTime);
            rend.material.Lerp(skinOrignal, skinTarget, lerp);
            yield return null;
        }
        rend.material.Lerp(skinOrignal, skinTarget, skinA_blend);
	}

	//Function to Add and Create Waypoints
	void AddWaypoints()
	{
		//Assign the Waypoints and store them within the array
		points = new Transform[2];
		// GameObject.Find returns null for a missing name, so .transform then throws.
		points[0] = GameObject.Find("WP4A").transform;
		points[1] = GameObject.Find("WP4B").transform;
	}

	IEnumerator destroyme(float time)
	{
		// Set before any wait, so Update cannot start another removal meanwhile.
		runonce = true;
		yield return new WaitForSeconds(0.1f);
		if (inReservedLane)
        {
			Level05Control.control.reservedLanes[0].laneInUse--;
        }
        else
        {
			// Frees the lane slot this pup held, so switchLanes can see the lane as empty.
			Level05Control.control.navLanes[targetLane].laneInUse--;
		}
		yield return new WaitForSeconds(time);
		// The level counters drop only after the given delay, just before the object is destroyed.
		Level05Control.control.activeTargets--;
		Level05Control.control.totalTargetsRemaining--;
		Destroy(this.gameObject);
	}

    /// <summary>
    /// After time seconds, shrinks the pup to a tenth of its x scale over totalTime; for example, 1
    /// becomes 0.1 over 0.5 seconds.
    /// </summary>
    IEnumerator PupDisappear(float time, float totalTime)
    {
        yield return new WaitForSeconds(time);

        Vector3 startScale = this.transform.localScale;
        float endScale = startScale.x / 10.0f;
        float fxEndScale = hitParticleFX1.transform.localScale.x / 10.0f;
        float startTime = Time.time;

        while (Time.time < startTime + totalTime)
        {
            float scale = Mathf.Lerp(startScale.x, endScale, (Time.time - startTime) / totalTime);
            // Starts each frame from the effect's current scale, so it shrinks faster than the
            // pup's linear scale.
            float fxScale = Mathf.Lerp(hitParticleFX1.transform.localScale.x, fxEndScale, (Time.time - startTime) / totalTime);
            this.transform.localScale =  new Vector3(scale, scale, scale);
            hitParticleFX1.transform.localScale = new Vector3(fxScale, fxScale, fxScale);
            yield return null;
        }

        this.transform.localScale = new Vector3(endScale, endScale, endScale);
        StartCoroutine(destroyme(0.0f)); //in case
    }

	//use some projectile physics to jump enemies between lanes
	IEnumerator SimulateProjectile()
	{
		yield return new WaitForSeconds(0.1f); //wait for delayTime

		Projectile.position = ProjectileStart.position;


		// Calculate distance to target
		float target_Distance = Vector3.Distance(Projectile.position, targetCoordinates);

		// Calculate the velocity needed to throw the object to the target at specified angle.
		float projectile_Velocity = target_Distance / (Mathf.Sin(2 * launchAngle * Mathf.Deg2Rad) / artificalGravity);

		// Extract the X  Y componenent of the velocity
		float Vx = Mathf.Sqrt(projectile_Velocity) * Mathf.Cos(launchAngle * Mathf.Deg2Rad);
		// projectile_Velocity holds the squared launch speed, d·g/sin(2θ); for example, d = 10, g
		// = 10 and θ = 60 give about 115.5, a speed of about 10.75, Vx ≈ 5.37 and Vy ≈ 9.31.
		float Vy = Mathf.Sqrt(projectile_Velocity) * Mathf.Sin(launchAngle * Mathf.Deg2Rad);

		// Calculate flight time.
		float flightDuration = target_Distance / Vx;

		// Rotate projectile to face the target.
		Projectile.rotation = Quaternion.LookRotation(targetCoordinates - Projectile.position);

		// Flight lasts d / Vx; about 1.86 seconds in the example, the same as 2·Vy/g, so the climb
		// and the fall balance.
		float elapse_time = 0;

		while (elapse_time < flightDuration)
		{
			// Translate uses local axes, so z, set by LookRotation, moves toward the target while
			// y takes the falling vertical speed.
			Projectile.Translate(0, (Vy - (artificalGravity * elapse_time)) * Time.deltaTime, Vx * Time.deltaTime);

			elapse_time += Time.deltaTime;

			yield return null;
		}

		if (targetDirection == 0)
        {
			// Direction 0 faces yaw 90 and direction 1 faces yaw 270.
			transform.eulerAngles = new Vector3(0.0f, 90.0f, 0.0f);
		}
        else
        {
			transform.eulerAngles = new Vector3(0.0f, 270.0f, 0.0f);
		}

		yield return null;
	}
}
