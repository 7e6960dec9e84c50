/*
 * Handles a reusable target for a level controller. Each launcher hit plays a sound, and if the
 * body is frozen it is blasted loose and reset flat three seconds later. A scoring hit spawns the
 * impact effect, may add a sideways push, retags and scores the target, and tells levelControl by
 * message which target and order slot were hit. The public setters let the controller reassign the
 * score id and both indices.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TargetScript12 : MonoBehaviour
{
    public GameObject levelControl;
    public AudioClip soundFX;
    private AudioSource aSource;
    private bool activeTarget = true;
    public GameObject impactFX;
    public Vector3 impactFXOffset;

    public int currentTargetIndex;
    public int currentTargetOrderIndex;

    public string scoreId = "targetsign";

    public Transform targetTransform;

    void Start()
    {
        aSource = GetComponentInParent<AudioSource>();
    }

    void OnCollisionEnter(Collision collision)
    {
        // horizontalContact is measured before the tag check, so any collision computes it.
        targetTransform = transform;

        //Instead of the direction of the forward surface,
        // get the distance from the center of the object to the surface.
        float horizontalContact = collision.contacts[0].point.x - targetTransform.position.x;

        if (collision.gameObject.CompareTag("LauncherObject"))
        {
            aSource.PlayOneShot(soundFX);

            if (GetComponent<Rigidbody>().constraints == RigidbodyConstraints.FreezeAll)
            {
                StartCoroutine(delayBlast(collision.contacts[0].point));
            }

            if (tag == "ActiveTarget" && activeTarget)
            {
                if (impactFX != null)
                {
                    Vector3 refPos = transform.position + impactFXOffset;
                    Quaternion refRot = Quaternion.Euler(0, transform.parent.rotation.eulerAngles.y, 0);
                    Instantiate(impactFX, refPos, refRot);
                }

                //If horizontalContact is 0, then the projectile hit closest to the middle of the object. Blast the object off.
                if (horizontalContact > -1.5 && horizontalContact < 1.5){
                    Vector3 explosionOffset;
                    if (horizontalContact > 0) {explosionOffset = new Vector3(1, 0, -1);}
                    else {explosionOffset = new Vector3(-1, 0, -1); }
                    GetComponent<Rigidbody>().AddExplosionForce(1000, collision.contacts[0].point + explosionOffset, 1000);
                }

                tag = "InactiveTarget";
                activeTarget = false;
                GameControl.control.playerHitType[0]++;
                GameControl.control.increaseScore(scoreId, true);

                //Run script to reinstate in random order.
                levelControl.SendMessage("reinitiateTargetRoutine", currentTargetIndex);
                levelControl.SendMessage("updateTargetList", currentTargetOrderIndex);

                // Only the flag returns after half a second; scoring again also needs the tag to
                // be ActiveTarget, which this script does not restore.
                Invoke("delayReactivation", 0.5f);
                
            }
        }
    }

    private void delayReactivation()
    {
        activeTarget = true;
    }

    IEnumerator delayBlast(Vector3 pos)
    {
        yield return new WaitForSeconds(0.2f);

        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        // The explosion is centred on the contact point itself, with ten times the force of the
        // sideways push.
        GetComponent<Rigidbody>().AddExplosionForce(10000, pos, 1000);
        Debug.Log("Boom@" + pos);

        yield return new WaitForSeconds(3f);

        // The rotation is reset and the body frozen whatever pose it landed in; its position is
        // left where it ended.
        transform.localEulerAngles = new Vector3(90, 0, 0);
        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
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
