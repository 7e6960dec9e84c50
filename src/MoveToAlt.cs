using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The Tom behind a door: a TomBaseScript that stands with its agent and controller off until
/// activateTrigger sends it running along its waypoints. A hit scores and counts as any Tom's does.
/// </summary>
public class MoveToAlt : TomBaseScript {
	bool triggered;

	/// <summary>
	/// Only the first call does anything, however often the door's script calls it.
	/// </summary>
	public void activateTrigger () {
		if (triggered) {
			return;
		}
		triggered = true;
		Debug.Log("Tom Triggered: " + name);
		tomActive = true;
		GetComponent<NavMeshAgent>().enabled = true;
		GetComponent<CharacterController>().enabled = true;
		GetComponent<Rigidbody>().isKinematic = true;
	}
}
