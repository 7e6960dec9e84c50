/*
 * Runs a rolling character that patrols a list of points with a NavMeshAgent until something
 * reports a hit through messageRolliIsHit. The hit switches it once to physics and scores it.
 * After 2.5 s, CheckBounds either removes it, if it has left a box of positions, or turns it
 * around and sends it to points2, where Update destroys it on arrival. After the hit, bounces on
 * tagged surfaces add a shrinking upward push.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



public class RolliCauli_Bonus : MonoBehaviour {

	private Animator rolliAnimator;
	private Rigidbody rolliRB;
	private CharacterController rolliCC;
	private UnityEngine.AI.NavMeshAgent rolliAgent;
	private AudioSource aSource;

	public bool allowBounce = true; 

	public GameObject hitFx;
	public AudioClip soundRolling;
	public AudioClip soundBounce;
	public AudioClip soundHit;
	public List<string> bounceTagList;

	public Transform[] points;
	public Transform points2;

	/// <summary>
	/// Index of the next patrol point to assign; it wraps with the array length.
	/// </summary>
	private int destPoint = 0;
	public bool rolliHit = false; 
	/// <summary>
	/// Guards the one-time switch to physics in Update, so frames that follow with rolliHit still
	/// set do not score again.
	/// </summary>
	public bool runeOnce = false; 
	/// <summary>
	/// 0 while patrolling or falling, 1 once CheckBounds sends it to points2, and 2 just before it
	/// is destroyed.
	/// </summary>
	public int rolliState = 0;

	/// <summary>
	/// Upward force per bounce. Each bounce first subtracts 100, so starting from 500 the pushes
	/// are 400, 300, 200, 100, then 0.
	/// </summary>
	public float bounceBoost = 500;

	void Start ()
	{

		rolliAnimator = GetComponent<Animator>();
		rolliRB = GetComponent<Rigidbody>();
		rolliCC = GetComponent<CharacterController>();
		rolliAgent = GetComponent<UnityEngine.AI.NavMeshAgent>();

		aSource = GetComponent<AudioSource>();


		rolliAnimator.Play("Roll Forward Loop");
		aSource.clip = soundRolling;
		aSource.Play();
		aSource.loop = true ;
	}


	void Update () {
		if (!rolliHit) {
			// Picks the next point once the agent has a computed path and is within 0.1 of its
			// destination.
			if (!rolliAgent.pathPending && rolliAgent.remainingDistance < 0.1f) {
				GotoNextPoint ();

			}
		} else if (rolliHit && !runeOnce) {

			rolliRB.isKinematic = false;
			rolliAgent.enabled = false ;
			rolliCC.enabled = false ;
			runeOnce = true;
			rolliAnimator.Play("Walk");

			aSource.loop = false ;
			aSource.PlayOneShot(soundHit);

			GameControl.control.playerHits++;
			GameControl.control.playerHitType[3]++;
			GameControl.control.increaseScore("tomato_normal", true);

			StartCoroutine (CheckBounds (2.5f));


		} else if (rolliState == 1 && !rolliAgent.pathPending && rolliAgent.remainingDistance < 0.05f) {

			// Reached only after the hit has been handled, since rolliHit stays true; removes the
			// object once the agent is within 0.05 of points2.
			rolliState = 2;
			Destroy (transform.gameObject);

		}
	}


	void OnCollisionEnter (Collision collision)
	{
		// Only after the hit switch, and only when the other object's tag is in bounceTagList.
		if (runeOnce && bounceTagList.Contains(collision.gameObject.tag) && allowBounce) {

			bounceBoost -= 100; 

			if (bounceBoost < 0) {
				bounceBoost = 0 ;
			}

			aSource.PlayOneShot(soundBounce);

			rolliRB.AddForce ( 0, bounceBoost, 0);  


		}

	}


	void GotoNextPoint() {
		// Returns if no points have been set up
		if (points.Length == 0)
			return;

		// Set the agent to go to the currently selected destination.
		rolliAgent.destination = points[destPoint].position;

		// Choose the next point in the array as the destination,
		// cycling to the start if necessary.
		destPoint = (destPoint + 1) % points.Length;
	}


	/// <summary>
	/// Only the first true starts the hit sequence, because runeOnce is never cleared.
	/// </summary>
	public void messageRolliIsHit(bool opt=true)
	{
		if (opt)
		{
			rolliHit = true;
		} else {
			rolliHit = false;
		}

	}

	IEnumerator CheckBounds (float time)
	{
		yield return new WaitForSeconds(time); 

		// After the delay, a position outside z < 2.75 or -0.5 < y < 2.5 counts as lost and is
		// removed.
		if (transform.position.z >= 2.75f || transform.position.y <= -0.5f || transform.position.y >= 2.5f) {

			Destroy(transform.gameObject);

		} else {

			// progress starts at 0.6, so the turn toward a 180 degree yaw begins 60% of the way
			// there and takes about 0.4 s at speed 1. The loop can end slightly past 1, and the
			// line after it sets the exact angle.
			float speed = 1.0F;
			float progress = 0.6f ;

			Quaternion initialRotation = transform.rotation ;
			Quaternion targetRotation = Quaternion.Euler( 0f, 180f, 0f );


			while (progress <= speed) {
				progress += Time.deltaTime / speed;
				transform.rotation = Quaternion.Slerp (initialRotation, targetRotation, progress);
				yield return null;
			}

			transform.eulerAngles = new Vector3 (0, 180, 0);

			rolliAnimator.Play("Emote_Question");

			yield return new WaitForSeconds(1f); 

			rolliAnimator.Play("Roll Forward Loop");

			// The patrol list is replaced by the single exit point, and the agent is sent there
			// directly.
			points = new Transform[1];
			points [0] = points2;

			// Back to agent-driven movement: kinematic again, agent and controller on, at the
			// slower speed of 2.
			rolliRB.isKinematic = true;
			rolliAgent.enabled = true;
			rolliAgent.speed = 2f;
			rolliCC.enabled = true;

			rolliAgent.destination = points[0].position;

			aSource.clip = soundRolling;
			aSource.Play(0);
			aSource.loop = true ;

			rolliState = 1 ;

			// Resets the bounce push, although AddForce does not move a kinematic body.
			bounceBoost = 200f;

		}

	}

	/// <summary>
	/// Plays the rolling clip as a one-shot the given number of times, waiting one clip length
	/// between plays; a count of zero or less plays nothing.
	/// </summary>
	IEnumerator PlayAudio (int times) 
	{
		int i = 0;
		while (i < times)
		{
			aSource.PlayOneShot(soundRolling);
			yield return new WaitForSeconds(soundRolling.length);
			i= i + 1;



		}
	}

}
