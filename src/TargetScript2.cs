/*
 * Reacts to launcher-object hits on a target. Each such hit plays a sound, and if the Rigidbody is
 * fully frozen it starts delayBlast, which unfreezes it, blasts it, then resets and refreezes it
 * three seconds later. While tagged ActiveTarget and outside its half-second cooldown, a hit also
 * spawns the impact effect, nudges near-centre hits sideways, retags the target and reports the
 * hit to GameControl and Level01Control. currentTargetIndex and currentTargetOrderIndex come from
 * the update methods and must be set before a hit, since they index level data.
 */
using UnityEngine;
using System.Collections;

public class TargetScript2 : MonoBehaviour {
	
	public AudioClip  soundFX;
	AudioSource		  aSource;
	public GameObject impactFX;
	public Vector3	  impactFXOffset;
	private bool 	  activeTarget = true;
	public string 	  scoreId = "targetsign";
	public int        currentTargetIndex;
	public int        currentTargetOrderIndex;
	public Transform  targetTransform;

	
	void Start () {
		aSource = GetComponentInParent<AudioSource> ();
	}

	void OnCollisionEnter(Collision collision)
	{
		targetTransform = transform;
		// Signed x distance from the target's centre to the first contact; a contact at x 3.2 on a
		// target at x 2.5 gives 0.7.
		float horizontalContact = collision.contacts[0].point.x - targetTransform.position.x;
		
		if(collision.gameObject.tag == "LauncherObject")
		{	
			aSource.PlayOneShot (soundFX);
			// Only a fully frozen body starts a blast, and delayBlast clears the constraints, so
			// hits during the 3.2 s sequence start no second blast.
			if (GetComponent<Rigidbody>().constraints == (RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation)) {
				StartCoroutine(delayBlast (collision.contacts[0].point));
			}
				
			if (CompareTag ("ActiveTarget") && activeTarget == true) {
				if(impactFX != null)
				{
					Vector3 pos = transform.position + impactFXOffset;
					Quaternion rot = Quaternion.identity;
					Instantiate (impactFX,pos,rot);
				}
				// Only hits within 1.5 units of centre get this push, from an origin one unit out
				// on the contact's side and one unit toward -z; 0.7 uses contact + (1, 0, -1).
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
				// The tag and flag together keep this block from running twice; delayReactivation
				// resets only the flag, so scoring resumes once the tag is back to ActiveTarget.
				tag = "InactiveTarget";
				activeTarget = false;
				GameControl.control.playerHitType[0]++;
				GameControl.control.increaseScore(scoreId,true);
				Level01Control.control.reinitiateTargetRoutine(currentTargetIndex);
				Level01Control.control.targetHit++;
				Level01Control.control.targetTypeHitStatusF[currentTargetOrderIndex] = true;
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
		// Lays the target back at 90 degrees and refreezes it, which again allows a blast on the
		// next hit.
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
