/*
 * Drives a cauliflower character with an integer state machine in rolliGo, which Update steps
 * every frame. State 1 walks it along x after a moving waypoint, states 2 and 3 roll it forward or
 * back by a set distance before returning to 1, and states 4 and 5 start and continue a long
 * forward roll. Clicking it fires forks from startPosition. The first hit by an object tagged
 * LauncherObject runs next_stage, which knocks the character away, resets it and starts the level
 * through Level13Control; later hits pause the walk for 3 seconds and add score. rollLock, set by
 * LockRolling and the coroutines, gates the backward roll, the return from a forward roll and hit
 * reactions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RolliCauli_Base: MonoBehaviour {

	// rolliCauli is a single component character ...
	// the cauliflower is the child of the main control object, which contains
	// the character controller element
	// the cauliflower contains the rolli object which moves forwards and
	// backwards, and controls the rolling

	private Animator rolliAnimator;
	/// <summary>
	/// The physics body, controller and agent are only used by next_stage, which turns physics on
	/// for the knock-back and then re-enables the agent and controller.
	/// </summary>
	private Rigidbody rolliRB;
	private CharacterController rolliCC;
	private UnityEngine.AI.NavMeshAgent rolliAgent;

	/// <summary>
	/// Set on a hit while walking; nothing in this class reads it or clears it.
	/// </summary>
	public bool rolliHit = false; 

	/// <summary>
	/// Both arrays are toggled once, on the first hit; disables run before enables, so an object
	/// listed in both ends up active.
	/// </summary>
	public GameObject[] OnHitEnable;
	public GameObject[] OnHitDisable;

	public string AnimationOnEnable;
	public string AnimationOnHit;

	public AudioClip onHitSoundFX;
	public AudioClip bounceSoundFX;
	public AudioClip rollSoundFX;

	/// <summary>
	/// Optional particle prefab, spawned at the contact point of each scoring hit and scaled by
	/// ChaosPointScale; pointValue is the key passed to increaseScore.
	/// </summary>
	public GameObject ChaosPointFX;
	public float ChaosPointScale ;
	public string pointValue ;

	private AudioSource aSource;


	public Transform positionTrack;
	public Transform waypoint;

	/// <summary>
	/// These are bounds on the character's x offset from positionTrack: going below rangeMinX
	/// starts a forward roll, and going above rangeMaxX starts a backward one.
	/// </summary>
	public float rangeMinX = -5f;
	public float rangeMaxX =  5f;

	/// <summary>
	/// Added to the waypoint's x as the walking target in state 1, and used as the roll distance in
	/// states 2, 3 and 5. Each roll overwrites it with 40, 35 or 100 and it is never reset, so
	/// after a forward roll the walk target becomes waypoint x + 40.
	/// </summary>
	public float positionOffset ;
	public float speedBase ;
	public float speedRoll ;

	public Vector3 rolliCauliTargetPosition;
	public Vector3 rolliCauliStartPosition;

	public int rolliGo = 1 ;
	//rolliGo == 0  : don't do anything
	//rolliGo == 1  : base control = belt speed = positionTrack speed = speedBase 
	//				  positionOffset = 0
	//rolliGo == 2  : rolling forward = local speed = speedRoll, max shift = positionOffset 
	//				 max shift is positionOffset
	//rolliGo == 3  : rolling back

	public int levelStage = 0;   // whether hit with first ball and waiting for second behaviour

	public GameObject[] objectShots;
	private Rigidbody currentShotRB;
	private Vector3 posForce;

	public Transform objectlauncher;
	public Vector3 startPosition;


	/// <summary>
	/// Applied once through AddForce with the default force mode, so it acts for a single physics
	/// step; gravity is turned off for the shot.
	/// </summary>
	public float shotSpeed = 30000f;

	// boolen timer , stops the ball rolling off immediately
	public bool rollLock = true;


	void Start ()
	{

		rolliAnimator = GetComponent<Animator>();
		rolliRB = GetComponent<Rigidbody>();
		rolliCC = GetComponent<CharacterController>();
		rolliAgent = GetComponent<UnityEngine.AI.NavMeshAgent>();
		rolliAnimator.Play(AnimationOnEnable);

		aSource = GetComponent<AudioSource> ();

		// Forcing state 0 keeps the character still until startgoing, updateRolliStatus or
		// next_stage sets another state.
		rolliGo = 0;

	}
	
	// Update is called once per frame
	void Update ()
	{

		//moving back and forth, should be enough to turn 360
		if (rolliGo == 1) {

			// Pins z to -21, the same depth next_stage resets to, so walking only changes x.
			transform.position = new Vector3 (transform.position.x, transform.position.y, -21);
			float step = speedBase * Time.deltaTime; 
			rolliCauliTargetPosition = new Vector3 (waypoint.position.x + positionOffset, transform.position.y, transform.position.z);
			transform.position = Vector3.MoveTowards (transform.position, rolliCauliTargetPosition, step);

			// Example: with positionTrack at x = 0 and rangeMinX = -5, reaching x = -5.1 starts a
			// forward roll at once. Unlike the backward branch, this one does not need rollLock to
			// be false.
			if ((transform.position.x - positionTrack.position.x) < rangeMinX ) {

				rolliGo = 2; 
				rolliAnimator.StopPlayback();
				rolliAnimator.speed =  1.2f;
				rolliAnimator.Play ("Roll Forward Loop");
				aSource.PlayOneShot (rollSoundFX);
				positionOffset = 40;
				rolliCauliStartPosition = transform.position ;

			} else if ((transform.position.x - positionTrack.position.x) > rangeMaxX & rollLock == false) {

				// Locks at once so the following frames, which stay in state 1 for 0.2 s, cannot
				// retrigger. changeRolliGo then enters state 3 and unlocks. The roll's start
				// position is captured now, at the trigger point.
				rollLock = true; 
				StartCoroutine (changeRolliGo (3));
				rolliAnimator.StopPlayback();
				rolliAnimator.speed =  1.2f;
				rolliAnimator.Play ("Roll Backward Loop");
				aSource.PlayOneShot (rollSoundFX);
				positionOffset = 35;
				rolliCauliStartPosition = transform.position ;

			}

		}  else if (rolliGo == 2) {
			
			// roll it forwards a bit such that it is for off screen 

			float step = speedRoll * Time.deltaTime; 

			rolliCauliTargetPosition = new Vector3 (rolliCauliStartPosition.x + positionOffset, transform.position.y, transform.position.z);

			transform.position = Vector3.MoveTowards (transform.position, rolliCauliTargetPosition, step);

			// Hands back to walking 2 units short of the target; for example, starting at x = 10
			// it returns once past x = 48. While rollLock is true it instead rests at the target.
			if ((transform.position.x > rolliCauliStartPosition.x + positionOffset - 2 ) && rollLock == false) {
				rolliGo = 1;
				rolliAnimator.StopPlayback();
				rolliAnimator.speed =  2f;
				rolliAnimator.Play ("Walk");
			}

		}  else if (rolliGo == 3) {

			// roll it in the other direction for on screen

			float step = speedRoll * Time.deltaTime; 

			rolliCauliTargetPosition = new Vector3 (rolliCauliStartPosition.x - positionOffset, transform.position.y, transform.position.z);

			transform.position = Vector3.MoveTowards (transform.position, rolliCauliTargetPosition, step);

			// Returns to walking whatever rollLock is; for example, from x = 20 it returns once x
			// < -13.
			if ((transform.position.x < rolliCauliStartPosition.x - positionOffset + 2 )) {
				rolliGo = 1;
				rolliAnimator.StopPlayback();
				rolliAnimator.speed =  2f;
				rolliAnimator.Play ("Walk");
			}

		} else if (rolliGo == 4) {


			// State 4 lasts one frame: it sets up the roll and hands over to state 5, which moves
			// toward start x + 100 and has no exit of its own.
			rolliGo = 5;
			rolliAnimator.StopPlayback();
			rolliAnimator.speed =  1f;
			rolliAnimator.Play ("Roll Forward Loop");
			aSource.PlayOneShot (rollSoundFX);
			positionOffset = 100;
			rolliCauliStartPosition = transform.position ;

		} else if (rolliGo == 5) {

			//last type in demo with hardcoded values, roll forward fast across the screen

			float step = speedRoll * Time.deltaTime; 
			rolliCauliTargetPosition = new Vector3 (rolliCauliStartPosition.x + positionOffset, transform.position.y, transform.position.z);
			transform.position = Vector3.MoveTowards (transform.position, rolliCauliTargetPosition, step);

		}	



	}

	private void OnMouseDown ()
	{


		// No shots while the game is paused with timeScale 0, and none after the first hit has
		// moved levelStage to 1.
		if (levelStage == 0 && Time.timeScale > 0 ) {

			launchRegularShot ();
		}

	}

	/// <summary>
	/// Resumes walking and unlocks; Invoke calls this three seconds after a hit while walking.
	/// </summary>
	public void startgoing ()
	{

		rolliGo = 1;
		rolliAnimator.StopPlayback();

		rolliAnimator.speed =  2f;
		rolliAnimator.Play ("Walk");
		rollLock = false;

	}


	void OnCollisionEnter(Collision collision) {


		if (collision.gameObject.CompareTag ("LauncherObject")) {
			if (levelStage == 0) {

				aSource.PlayOneShot (onHitSoundFX);

				rolliAnimator.Play ("Emote_Question");
				rolliAnimator.speed =  2f;
				rolliAnimator.Play (AnimationOnHit);

				StartCoroutine (Canvas_Mask.mask.IncreaseSizeNew (5.5f, 2f));

				StartCoroutine (next_stage ());
				// Set in the same call that starts next_stage, so this branch runs only once and
				// later hits fall to the branch below.
				levelStage = 1;

				for (int i = 0; i < OnHitDisable.Length; i++) {
					OnHitDisable [i].SetActive (false);
				}

				for (int i = 0; i < OnHitEnable.Length; i++) {
					OnHitEnable [i].SetActive (true);
				}

				GameControl.control.playerHitType[1]++;
				GameControl.control.increaseScore(pointValue, true);


				if (ChaosPointFX) {

					// The first contact point of the collision is the spawn spot for the effect,
					// which is destroyed after 1.5 s.
					ContactPoint contact = collision.contacts [0];
					Quaternion rot = Quaternion.Euler (0, 180, 0);
					Vector3 pos = contact.point;       

					GameObject chaosFX = Instantiate (ChaosPointFX, pos, rot);

					chaosFX.transform.localScale = chaosFX.transform.localScale * ChaosPointScale ;  

					Destroy (chaosFX, 1.5f);

				}

			} else if (rolliGo == 1 && rollLock == false) {
				// Reacts only while walking and unlocked; setting rolliGo to 0 keeps further hits
				// out of this branch until startgoing runs.
				rolliHit = true;

				aSource.PlayOneShot (onHitSoundFX);

				rolliAnimator.Play (AnimationOnHit);
				rolliGo = 0; 

				//delay which give the ball time to bounce off the screen

				Invoke ("startgoing", 3f); 

				GameControl.control.playerHitType [1]++;
				GameControl.control.increaseScore (pointValue, true);

				if (ChaosPointFX) {

					ContactPoint contact = collision.contacts [0];
					Quaternion rot = Quaternion.Euler (0, 180, 0);
					Vector3 pos = contact.point;       

					GameObject chaosFX = Instantiate (ChaosPointFX, pos, rot);

					chaosFX.transform.localScale = chaosFX.transform.localScale * ChaosPointScale ;  

					Destroy (chaosFX, 1.5f);


				}


			}

		}

	}

	/// <summary>
	/// Scripted sequence of about 4 s after the first hit. It waits 2 s, plays the backward roll,
	/// then pushes the body up and toward negative z with physics on and plays the bounce sound.
	/// Finally it freezes the body, moves it to x = -40 facing along +x, and returns it to state 1
	/// before starting the level.
	/// </summary>
	IEnumerator next_stage() {


		yield return new WaitForSeconds(2f);  

		// play anim
		rolliAnimator.speed =  1.1f;
		rolliAnimator.Play ("Emote_Idle");
		rolliAnimator.Play ("Roll Backward");
		yield return new WaitForSeconds(0.6f);

		rolliRB.isKinematic = false;
		rolliRB.AddForce (new Vector3(0f,1000f,-3000f));

		yield return new WaitForSeconds(1f);  

		rolliAnimator.StopPlayback();
		aSource.PlayOneShot (bounceSoundFX);

		yield return new WaitForSeconds(0.4f);  
		 
		// Kinematic again, so physics no longer moves the body while its transform is set
		// directly.
		rolliRB.isKinematic = true;
		transform.position = new Vector3 (-40, 0.5f, -21);
		transform.eulerAngles = new Vector3 (0, 90, 0);

		rolliGo = 1;
		rolliAgent.enabled = true;
		rolliCC.enabled = true;
		rollLock = false; 


		Level13Control.control.startLevel ();

	}



	/// <summary>
	/// Counts every shot, then fires a fork from startPosition toward whatever the mouse points at.
	/// </summary>
	public void launchRegularShot( ){ 

		//create a fork

		GameControl.control.playerShots ++ ;

		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);

		RaycastHit hit ;

		// Sphere cast of radius 0.5 from the mouse position; when it hits nothing, posForce keeps
		// the direction of the previous shot.
		if (Physics.SphereCast(ray, 0.5f, out hit)) {

			posForce = (hit.point - startPosition ).normalized;

		}

		GameObject fingerInstance = Instantiate (objectShots [0], startPosition, Quaternion.identity);

		fingerInstance.transform.parent = objectlauncher;


		// Faces the fork at the hit point, then applies fixed turns of 270 degrees about its local
		// up and 90 about its local right. These are multiplied on the right, so they act in the
		// fork's own frame.
		fingerInstance.transform.rotation = Quaternion.LookRotation ( hit.point - fingerInstance.transform.position );
		fingerInstance.transform.rotation = fingerInstance.transform.rotation * Quaternion.AngleAxis( 270, Vector3.up);
		fingerInstance.transform.rotation = fingerInstance.transform.rotation * Quaternion.AngleAxis( 90, Vector3.right);


		currentShotRB = fingerInstance.GetComponent<Rigidbody> ();
		currentShotRB.useGravity = false;
		currentShotRB.AddForce (posForce * shotSpeed );

		// Each fork is removed 1.5 s after firing, whether it hit anything or not.
		Destroy (fingerInstance, 1.5f);

	}

	/// <summary>
	/// Delays the state change by 0.2 s; the caller has already set rollLock, and this clears it.
	/// </summary>
	IEnumerator changeRolliGo(int rolliGoStatus) 
	{
		//cool it toggle 0.2 seconds 

		yield return new WaitForSeconds(0.2f); 
		rolliGo = rolliGoStatus;
		rollLock = false;
	}

	/// <summary>
	/// Any value can be set; values other than 1 to 5 match no branch in Update and leave the
	/// character still.
	/// </summary>
	public void updateRolliStatus(int rolliGoStatus)
	{
		rolliGo = rolliGoStatus;
	}

	/// <summary>
	/// True, the default, blocks backward rolls, the return from a forward roll and hit reactions
	/// while walking; false allows them.
	/// </summary>
	public void LockRolling (bool opt=true)
	{
		rollLock = opt;

	}


}
