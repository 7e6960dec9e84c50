/*
 * Same hit handling as the level-one target, but it reports to Level07Control and marks the hit on
 * a targetList entry. A launcher hit plays a sound, and if the Rigidbody is fully frozen it runs a
 * delayed blast that unfreezes, throws, resets and refreezes the target. While tagged ActiveTarget
 * and not cooling down, a hit spawns the impact effect turned to the parent's yaw, scores through
 * GameControl and retags the target InactiveTarget. The two indices, set through the update
 * methods, must be valid for the level's lists before a hit.
 */
using UnityEngine;
using System.Collections;

public class TargetScript7 : MonoBehaviour {
	
	public AudioClip  soundFX;
	AudioSource		  aSource;
	public GameObject impactFX;
	public Vector3	  impactFXOffset;
	private bool 	  activeTarget = true;
	public string 	  scoreId = "targetsign";
	public int         currentTargetIndex;
	public int 		  currentTargetOrderIndex;
	public Transform   targetTransform;

	void Start () {
		aSource = GetComponentInParent<AudioSource> ();
	}

	void OnCollisionEnter(Collision collision)
	{
		targetTransform = transform;
		// Signed x offset of the first contact from the target's centre, used below to pick the
		// push side.
		float horizontalContact = collision.contacts[0].point.x - targetTransform.position.x;
		
		if(collision.gameObject.tag == "LauncherObject")
		{	
			aSource.PlayOneShot (soundFX);
			// delayBlast clears these constraints right away, so further hits during its 3.2 s do
			// not stack blasts.
			if (GetComponent<Rigidbody>().constraints == (RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation)) {
				StartCoroutine(delayBlast (collision.contacts[0].point));
			}

			if (CompareTag ("ActiveTarget") && activeTarget == true) {
				if(impactFX != null)
				{
					Vector3 pos = transform.position + impactFXOffset;
					// Aligns the effect with the parent's heading only, so the target needs a
					// parent.
					Quaternion rot = Quaternion.Euler(0f,transform.parent.rotation.eulerAngles.y,0f);
					Instantiate (impactFX,pos,rot);
				}
				// Near-centre hits within 1.5 units get a push from beside the contact; an offset
				// of -0.4 uses contact + (-1, 0, -1).
				if(horizontalContact > -1.5 && horizontalContact < 1.5)
				{
					Vector3 explosionOffset; 
					if (horizontalContact > 0) {
						explosionOffset = new Vector3 (1f, 0, -1f);
					} else {
						explosionOffset = new Vector3 (-1f, 0, -1f);
					}
					GetComponent<Rigidbody> ().AddExplosionForce (1000f, collision.contacts [0].point + explosionOffset, 1000f);
				}
				// Retagging blocks rescoring past the 0.5 s flag reset until something sets the
				// tag back to ActiveTarget.
				tag = "InactiveTarget";
				activeTarget = false;
				GameControl.control.playerHitType[0]++;
				GameControl.control.increaseScore(scoreId,true);
				Level07Control.control.reinitiateTargetRoutine(currentTargetIndex);
				Level07Control.control.targetList[currentTargetOrderIndex].hitStatus = true;
				Invoke ("delayReactivation", 0.5f);
			}
		}
	}
	
	void delayReactivation()
	{
		activeTarget = true;
	}
	
	IEnumerator delayBlast(Vector3 pos)
	{
		yield return new WaitForSeconds(0.2f);
		GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.None;
		GetComponent<Rigidbody> ().AddExplosionForce (10000f, pos, 1000f);
		Debug.Log ("Boom@" + pos);
		yield return new WaitForSeconds (3f);
		// Resetting the angle and refreezing rearms the blast check above.
		transform.localEulerAngles = new Vector3 (90, 0, 0);
		GetComponent<Rigidbody> ().constraints = (RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation);
	}

	public void updateScoreId(string txt)
	{
		scoreId = txt;
	}

	public void updateTargetIndex(int index)
	{
		currentTargetIndex = index;
	}
	
	public void updateTargetOrderIndex(int index)
	{
		currentTargetOrderIndex = index;
	}
}
