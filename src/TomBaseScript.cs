/*
 * A running target that adds itself to availableTargets on Start and removes itself when it dies.
 * Its first collision of any kind activates it: a live sound plays, the NavMeshAgent and
 * CharacterController turn on and the Rigidbody goes kinematic, after which Update cycles it
 * through wayPoints. A launcher hit reverses that, scores, spawns effects and knocks it away with
 * a force turned to the camera rig, then shrinks it to death over 3 s. Leaving the bounds box
 * while alive kills it at once. tomDead guards the death path so that it runs only once.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.AI;

public class TomBaseScript : MonoBehaviour {
	public Vector3 hitForce = new Vector3 (0, 2000, 2000);
	public Vector3 minBounds = new Vector3 (-60f, -10f, -60f);
	public Vector3 maxBounds = new Vector3 (60f, 100f, 50f);
	public Transform[] wayPoints;
	public bool tomHit;
	public bool tomDead;
	public bool tomActive;
	private int destPoint=0;
	private NavMeshAgent tomAgent;
	private Rigidbody tomRB;
	private CharacterController tomCC;
	private Animator myAnimator;
	private AudioSource myAudioSource;
	public AudioClip[] soundHit;
	public AudioClip[] soundLive;
	public GameObject hitParticleFX1;
	public GameObject hitParticleFX2;
	private Vector3 relativeForce;

	void Start () {
		GameControl.control.availableTargets++;
		myAnimator = GetComponent<Animator>();
		myAudioSource = GetComponent<AudioSource>();
		tomAgent = GetComponent<NavMeshAgent> ();
		tomRB = GetComponent<Rigidbody>();
		tomCC = GetComponent<CharacterController>();
		myAnimator.Play("TomRun");
		// Only x and z follow the camera parent's orientation; y keeps hitForce.y. With the rig
		// yawed 90 degrees and no tilt, (0, 2000, 2000) becomes about (2000, 2000, 0).
		Vector3 relativeForceV = Camera.main.transform.parent.transform.TransformDirection (hitForce);
		relativeForce = new Vector3 (relativeForceV.x,hitForce.y,relativeForceV.z);
	}

	void Update(){
		checkBounds ();
		// The agent is enabled only after activation, so Tom stands still until first touched;
		// within 2 units it heads for the next waypoint.
		if (tomAgent.isActiveAndEnabled && !tomAgent.pathPending && tomAgent.remainingDistance < 2){
			GotoNextPoint();
		}
	}

	//-- Tomato activation on impact
	void OnCollisionEnter(Collision collision){
		//-- One time individual activation
		if (tomActive != true) {
			tomActive = true;
			myAudioSource.PlayOneShot (soundLive [Random.Range (0, soundLive.Length)]);
			tomAgent.enabled = true;
			tomCC.enabled = true;
			tomRB.isKinematic = true;
		}

		// Activation above runs first in the same call, so a launcher object that is Tom's first
		// contact both activates and scores him; tomHit keeps the score to one.
		if (collision.gameObject.tag == "LauncherObject" && tomHit == false && tomActive == true) {
			tomHit = true;
			myAnimator.StopPlayback ();
			GameControl.control.playerHits++;
			GameControl.control.playerHitType [0]++;
			GameControl.control.increaseScore ("tomato_normal", true);
			tomAgent.enabled = false;
			tomCC.enabled = false;
			tomRB.isKinematic = false;
			myAudioSource.PlayOneShot (soundHit [Random.Range (0, soundHit.Length)]);
			hitParticleFX1.SetActive (true);

			// Explosion at the contact point, facing its normal
			ContactPoint contactPoint = collision.contacts[0];
			// Points the effect's up axis along the contact normal.
			Quaternion explosionRotation = Quaternion.FromToRotation(Vector3.up, contactPoint.normal);
			Vector3 explosionPosition = contactPoint.point;
			GameObject explosion = Instantiate(hitParticleFX2, explosionPosition, explosionRotation);

			Destroy (explosion, 1.5f);
			tomRB.AddForce(relativeForce);
			// Set before TomDies starts, so checkBounds cannot start a second death while Tom
			// flies out of the box.
			tomDead = true;
			StartCoroutine(TomDies(3));
		}
	}

	//-- Tom start runnning after frozen/ilumination time is over
	void GotoNextPoint() {
		if (wayPoints.Length == 0) {
			return;
		}
		tomAgent.destination = wayPoints[destPoint].position;
		// Cycles through the waypoints; with three waypoints the order is 0, 1, 2, 0 and so on.
		destPoint = (destPoint + 1) % wayPoints.Length;
	}

	//-- Tom outbounds
	void checkBounds() {
		if (tomDead == false) {
			// Any axis outside the box kills Tom with no shrink; TomDies sets tomDead before its
			// first yield, so later frames do not restart it.
			if (tomRB.position.z > maxBounds.z || tomRB.position.z < minBounds.z || tomRB.position.y > maxBounds.y || tomRB.position.y < minBounds.y || tomRB.position.x > maxBounds.x || tomRB.position.x < minBounds.x) {
				StartCoroutine(TomDies(0));
			}
		}
	}
	//-- Tom dead
	IEnumerator TomDies(float totalTime){
		tomDead = true;
		Vector3 startScale = transform.localScale;
		float endScale = startScale.x / 10;
		float fxEndScale = hitParticleFX1.transform.localScale.x / 10;
		float startTime = Time.time;
		// With totalTime 0 the loop is skipped and Tom is set to a tenth of his scale and
		// destroyed in the same frame.
		while (Time.time < startTime + totalTime) {
			float scale = Mathf.Lerp (startScale.x, endScale, (Time.time - startTime) / totalTime);
			// The effect lerps from its current scale each frame rather than its starting scale,
			// so it nears fxEndScale faster than Tom shrinks.
			float fxScale = Mathf.Lerp (hitParticleFX1.transform.localScale.x, fxEndScale, (Time.time - startTime) / totalTime);
			transform.localScale = new Vector3(scale, scale , scale);
			hitParticleFX1.transform.localScale = new Vector3(fxScale, fxScale , fxScale);
			yield return null;
		}
		transform.localScale = new Vector3 (endScale, endScale, endScale);
		// Balances the increment in Start; any path that skips this coroutine leaves the count
		// raised.
		GameControl.control.availableTargets--;
		Destroy (gameObject);
	}
}
