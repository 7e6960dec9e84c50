using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The Pomoh by the table: walks its points with a NavMeshAgent until the table flips. am_i_hit,
/// set by TouchTrack (or by the PomohHit message on Level 11), knocks it over and scores it once.
/// </summary>
public class MoveToAlt6 : MonoBehaviour {

	private NavMeshAgent agent;
	private Rigidbody rb;
	private CharacterController cc;
	private AudioSource aSource;

	public AudioClip soundHit;
	public Transform[] points;
	private int destPoint = 0;

	public bool am_i_hit;
	/// <summary>
	/// Ensures the hit response in Update runs once.
	/// </summary>
	public bool runOnce;

	void Start () {
		agent = GetComponent<NavMeshAgent>();
		rb = GetComponent<Rigidbody>();
		cc = GetComponent<CharacterController>();
		aSource = GetComponent<AudioSource>();
	}

	void Update () {
		if (!am_i_hit) {
			if (!agent.pathPending && agent.remainingDistance < 0.1f) {
				GotoNextPoint ();
			}
		} else if (!runOnce) {
			// Physics takes over: agent and controller are switched off so the flip's push knocks
			// it over.
			runOnce = true;
			rb.isKinematic = false;
			agent.enabled = false;
			cc.enabled = false;
			aSource.PlayOneShot(soundHit);

			GameControl.control.playerHits++;
			GameControl.control.playerHitType[0]++;
			GameControl.control.increaseScore("tomato_normal", true);
		}
	}

	void GotoNextPoint() {
		// Returns if no points have been set up
		if (points.Length == 0)
			return;

		agent.destination = points[destPoint].position;
		// Cycles back to the first point after the last.
		destPoint = (destPoint + 1) % points.Length;
	}

	/// <summary>
	/// Sent by TouchTrack when the table flips on Level 11.
	/// </summary>
	public void PomohHit(bool opt) {
		am_i_hit = opt;
	}
}
