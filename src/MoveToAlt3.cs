using System.Collections;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Level 2's walker: walks its lane's points in order (the level control lays them out in
/// targetDirection) at agentSpeed. A launcher hit knocks it out; knocked out, or through at the
/// lane's end, it frees its lane and counts itself out of the level, as PepperPup_Lvl5 does.
/// </summary>
public class MoveToAlt3 : MonoBehaviour
{
	public Transform[] points;
	public int destPoint = 0;
	public int targetID;
	public int targetLane;
	public int targetDirection;
	public float agentSpeed;
	public bool am_i_hit;
	public Vector3 hitForce = new Vector3(0, 2000, 2000);

	NavMeshAgent agent;
	CharacterController cc;
	Rigidbody rb;
	bool runonce;

	void Start ()
	{
		agent = GetComponent<NavMeshAgent>();
		cc = GetComponent<CharacterController>();
		rb = GetComponent<Rigidbody>();
		GetComponent<Animator>().Play("Walking");

		agent.speed = agentSpeed;
		GotoNextPoint();
	}

	void Update ()
	{
		if (!am_i_hit && !runonce && !agent.pathPending && agent.remainingDistance < 1f)
		{
			// Past the last point the walker is through the lane.
			if (destPoint < points.Length)
			{
				GotoNextPoint();
			}
			else
			{
				StartCoroutine(destroyme(0f));
			}
		}
	}

	void GotoNextPoint ()
	{
		agent.destination = points[destPoint].position;
		destPoint++;
	}

	void OnCollisionEnter (Collision collision)
	{
		if (collision.gameObject.CompareTag("LauncherObject") && !am_i_hit && !runonce)
		{
			am_i_hit = true;
			GameControl.control.playerHits++;
			GameControl.control.playerHitType[0]++;
			GameControl.control.increaseScore("tomato_normal", true);

			// Agent and controller off and the body dynamic, so the hit throws it off the lane.
			agent.enabled = false;
			cc.enabled = false;
			rb.isKinematic = false;
			rb.AddForce(hitForce);
			StartCoroutine(destroyme(2f));
		}
	}

	IEnumerator destroyme (float time)
	{
		runonce = true;
		yield return new WaitForSeconds(time);
		freeLane();
		Destroy(gameObject);
	}

	/// <summary>
	/// Frees the lane for the next wave and lowers the level's counts of targets.
	/// </summary>
	protected virtual void freeLane ()
	{
		Level02Control.control.navLanes[targetLane].laneInUse--;
		Level02Control.control.activeTargets--;
		Level02Control.control.totalTargetsRemaining--;
	}
}
