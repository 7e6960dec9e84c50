using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// Cauliflower that walks with the belt, rolls forward or back when it drifts out of range, and
/// starts level 13's next stage on its first hit.
/// </summary>
public class RolliCauli : MonoBehaviour {

	// rolliCauli is a single component character ...
	// the cauliflower is the child of the main control object, which contains
	// the character controller element
	// the cauliflower contains the rolli object which moves forwards and
	// backwards, and controls the rolling

	private Animator rolliAnimator;
	private Rigidbody rolliRB;
	private CharacterController rolliCC;
	private UnityEngine.AI.NavMeshAgent rolliAgent;

	public bool rolliHit = false;

	public GameObject[] OnHitEnable;
	public GameObject[] OnHitDisable;

	public string AnimationOnEnable;
	public string AnimationOnHit;

	public AudioClip onHitSoundFX;
	public AudioClip bounceSoundFX;
	public AudioClip rollSoundFX;

	public GameObject ChaosPointFX;
	public float ChaosPointScale ;
	public string pointValue ;

	private AudioSource aSource;

	public Transform positionTrack;
	public Transform waypoint;

	public float rangeMinX = -5f;
	public float rangeMaxX =  5f;

	public float positionOffset ;
	public float speedBase ;
	public float speedRoll ;

	public Vector3 rolliCauliTargetPosition;
	public Vector3 rolliCauliStartPosition;

	/// <summary>
	/// Start sets this to 0, so nothing moves until startgoing or updateRolliStatus changes it.
	/// </summary>
	public int rolliGo = 1 ;
	//rolliGo == 0  : don't do anything
	//rolliGo == 1  : base control = belt speed = positionTrack speed = speedBase 
	//				  positionOffset = 0
	//rolliGo == 2  : rolling forward = local speed = speedRoll, max shift = positionOffset 
	//				 max shift is positionOffset
	//rolliGo == 3  : rolling back

	public int levelStage = 0;   

	//control values for firing forks off the object
	public GameObject[] objectShots;
	private Rigidbody currentShotRB;
	private Vector3 posForce;

	public Transform objectlauncher;
	public Vector3 startPosition;

	public float shotSpeed = 30000f;

	// boolen timer , stops the ball rolling off immediately
	public bool rollLock = true;
	/// <summary>
	/// When set, the forward roll may end even while rollLock is true; only LockRolling option 2
	/// sets it.
	/// </summary>
	public bool finalLock = false;


	void Start ()
	{

		rolliAnimator = GetComponent<Animator>();
		rolliRB = GetComponent<Rigidbody>();
		rolliCC = GetComponent<CharacterController>();
		rolliAgent = GetComponent<UnityEngine.AI.NavMeshAgent>();
		rolliAnimator.Play(AnimationOnEnable);

		aSource = GetComponent<AudioSource> ();

		rolliGo = 0;

	}
	
	// Update is called once per frame
	void Update ()
	{

		//moving back and forth, should be enough to turn 360
		if (rolliGo == 1) {

			// Pins z to the belt lane before moving, so drift from physics or the agent is dropped
			// each frame.
			transform.position = new Vector3 (transform.position.x, transform.position.y, -21);
			float step = speedBase * Time.deltaTime; 
			rolliCauliTargetPosition = new Vector3 (waypoint.position.x + positionOffset, transform.position.y, transform.position.z);
			transform.position = Vector3.MoveTowards (transform.position, rolliCauliTargetPosition, step);

			// Offset from the track below rangeMinX starts a 40-unit forward roll; this branch
			// ignores rollLock.
			if ((transform.position.x - positionTrack.position.x) < rangeMinX ) {

				rolliGo = 2; 
				rolliAnimator.StopPlayback();
				rolliAnimator.speed =  1.2f;
				rolliAnimator.Play ("Roll Forward Loop");
				aSource.PlayOneShot (rollSoundFX);
				// Target is start x + 40; with start x = -8 the roll aims at x = 32 and ends once
				// x passes 30.
				positionOffset = 40;
				rolliCauliStartPosition = transform.position ;

			} else if ((transform.position.x - positionTrack.position.x) > rangeMaxX & rollLock == false) {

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

			// Returns to walking 2 units short of the target; without the lock check a locked roll
			// would stay in state 2 unless finalLock is set.
			if ((transform.position.x > rolliCauliStartPosition.x + positionOffset - 2 ) && (!rollLock || finalLock)) {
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

			// Backward roll ends 2 units short of start x - 35 and needs no lock to return to
			// walking.
			if ((transform.position.x < rolliCauliStartPosition.x - positionOffset + 2 )) {
				rolliGo = 1;
				rolliAnimator.StopPlayback();
				rolliAnimator.speed =  2f;
				rolliAnimator.Play ("Walk");
			}

		} else if (rolliGo == 4) {


			// State 4 runs once: it sets up a 100-unit forward roll and hands over to state 5.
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
			// State 5 never ends by itself; it stops at the target and stays there.
			rolliCauliTargetPosition = new Vector3 (rolliCauliStartPosition.x + positionOffset, transform.position.y, transform.position.z);
			transform.position = Vector3.MoveTowards (transform.position, rolliCauliTargetPosition, step);

		}	



	}

	private void OnMouseDown ()
	{


		// Clicks only fire a fork before the first hit.
		if (levelStage == 0) {

			launchRegularShot ();
		}

	}

	/// <summary>
	/// Resumes walking and clears rollLock; also called through Invoke by name, so renaming it
	/// breaks the restart after a hit.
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

		//first part of the animation, plays if first item hit

		if (collision.gameObject.CompareTag ("LauncherObject")) {
			// First hit: plays the reaction, runs next_stage and moves to levelStage 1 so later
			// hits take the other branch.
			if (levelStage == 0) {

				aSource.PlayOneShot (onHitSoundFX);

				rolliAnimator.Play ("Emote_Question");
				rolliAnimator.speed =  2f;
				rolliAnimator.Play (AnimationOnHit);

				StartCoroutine (Canvas_Mask.mask.IncreaseSizeNew (5.5f, 2f));

				StartCoroutine (next_stage ());
				// Set right after starting the coroutine so a second collision in the same frame
				// cannot start a second stage.
				levelStage = 1;

				for (int i = 0; i < OnHitDisable.Length; i++) {
					OnHitDisable [i].SetActive (false);
				}

				for (int i = 0; i < OnHitEnable.Length; i++) {
					OnHitEnable [i].SetActive (true);
				}

				//update key parameters

				GameControl.control.playerHitType[1]++;
				GameControl.control.increaseScore(pointValue, true);

				if (ChaosPointFX) {

					// this produces a burst of particles at the position of the cauliflower

					ContactPoint contact = collision.contacts [0];
					Quaternion rot = Quaternion.Euler (0, 180, 0);
					Vector3 pos = contact.point;       

					GameObject chaosFX = Instantiate (ChaosPointFX, pos, rot);

					chaosFX.transform.localScale = chaosFX.transform.localScale * ChaosPointScale ;  

					Destroy (chaosFX, 1.5f);

				}

			} else if (rolliGo == 1 && rollLock == false) {

				// this version of the triggered when running a normal level with rolli going back and forth

				rolliHit = true; 

				aSource.PlayOneShot (onHitSoundFX);
				rolliAnimator.Play (AnimationOnHit);
				rolliGo = 0; 

				//delay which give the ball time to bounce off the screen

				Invoke ("startgoing", 3f);  // this starts the rolli going again after 3 seconds

				//update key parameters

				GameControl.control.playerHitType [1]++;
				GameControl.control.increaseScore (pointValue, true);

				if (ChaosPointFX) {

					// this produces a burst of particles at the position of the cauliflower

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
	/// Fixed sequence after the first hit: 2 s reaction, 0.6 s roll-back animation, physics launch,
	/// then reset at x = -40 and start level 13.
	/// </summary>
	IEnumerator next_stage() {

		//this handles special case as cauliflower becauses the eyes, run when trigger event
		// happens when first ball hits cauliflower

		yield return new WaitForSeconds(2f);  

		rolliAnimator.speed =  1.1f;
		rolliAnimator.Play ("Emote_Idle");
		rolliAnimator.Play ("Roll Backward");
		yield return new WaitForSeconds(0.6f);

		//roll the cauliflower into the distance

		rolliRB.isKinematic = false;
		// Physics is only on for 1.4 s; kinematic is restored before the position is reset so the
		// teleport is not fought by the rigidbody.
		rolliRB.AddForce (new Vector3(0f,1000f,-3000f));

		yield return new WaitForSeconds(1f);  
		rolliAnimator.StopPlayback();

		//bounce and wait a few seconds

		aSource.PlayOneShot (bounceSoundFX);  

		yield return new WaitForSeconds(0.4f);  
		 
		rolliRB.isKinematic = true;
		transform.position = new Vector3 (-40, 0.5f, -21);
		transform.eulerAngles = new Vector3 (0, 90, 0);

		//restart the cauliflower parameters

		rolliGo = 1;
		// Agent and controller are enabled after the move so they start from the reset position.
		rolliAgent.enabled = true;
		rolliCC.enabled = true;
		rollLock = false; 

		// Now run the new level

		Level13Control.control.startLevel ();

	}



	/// <summary>
	/// Fires one fork from startPosition towards the point under the cursor.
	/// </summary>
	public void launchRegularShot( ){ 

		//this launches normal shots, rather than the cool auto things during the tutorial
		//create a fork

		GameControl.control.playerShots ++ ;

		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);

		RaycastHit hit ;

		if (Physics.SphereCast(ray, 0.5f, out hit)) {

			// If the sphere cast misses, posForce keeps the previous shot's direction (zero before
			// any hit).
			posForce = (hit.point - startPosition ).normalized;

		}

		GameObject fingerInstance = Instantiate (objectShots [0], startPosition, Quaternion.identity);

		fingerInstance.transform.parent = objectlauncher;


		fingerInstance.transform.rotation = Quaternion.LookRotation ( hit.point - fingerInstance.transform.position );
		// The two extra turns line the fork model's axis up with the look direction; changing
		// either misaligns the mesh.
		fingerInstance.transform.rotation = fingerInstance.transform.rotation * Quaternion.AngleAxis( 270, Vector3.up);
		fingerInstance.transform.rotation = fingerInstance.transform.rotation * Quaternion.AngleAxis( 90, Vector3.right);


		currentShotRB = fingerInstance.GetComponent<Rigidbody> ();
		currentShotRB.useGravity = false;
		// Gravity is off, so the fork flies straight along posForce; it is destroyed after 1.5 s
		// either way.
		currentShotRB.AddForce (posForce * shotSpeed );

		Destroy (fingerInstance, 1.5f);

	}

	IEnumerator changeRolliGo(int rolliGoStatus) 
	{
		//cool it toggle 0.2 seconds 

		yield return new WaitForSeconds(0.2f); 
		rolliGo = rolliGoStatus;
		rollLock = false;
	}

	public void updateRolliStatus(int rolliGoStatus)
	{
		rolliGo = rolliGoStatus;
	}

	/// <summary>
	/// 0 clears both locks, 1 locks rolling but allows the forward roll to finish, 2 also sets
	/// finalLock.
	/// </summary>
	public void LockRolling (int opt=0)
	{

		switch (opt) {
		case 1:
			rollLock = true;
			finalLock = false;
			break;
		case 2:
			rollLock = true;
			finalLock = true;
			break;

		default:
			rollLock = false;
			finalLock = false;
			break;
		}

	}
}
