/*
 * Handles a tutorial target that is hit by an object tagged LauncherObject. Every such hit plays a
 * sound, and if the body is fully frozen it is knocked over shortly after. The first hit while the
 * target is tagged ActiveTarget also counts down the tutorial's total and adds to the hit count
 * and score. When the tutorial's count reaches zero, the tutorial's next sequence starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TargetScript : MonoBehaviour
{
    public TutorialScript tutorial;
    public AudioClip soundFX;
    private AudioSource aSource;
    private bool activeTarget = true;

    // Start is called before the first frame update
    void Start()
    {
        aSource = GetComponentInParent<AudioSource>();
    }


    void OnCollisionEnter(Collision collision)
    {
        if(collision.gameObject.CompareTag("LauncherObject"))
        {
            aSource.PlayOneShot(soundFX);

            if(GetComponent<Rigidbody>().constraints == RigidbodyConstraints.FreezeAll)
            {
                StartCoroutine(delayBlast(collision.contacts[0].point));
            }

            if(tag == "ActiveTarget" && activeTarget)
            {
                tag = "InactiveTarget";
                activeTarget = false;
                tutorial.waitingForActionTotal--;
                GameControl.control.playerHitType[0]++;
                GameControl.control.increaseScore("targetsign", true);

                // For example, with waitingForActionTotal 3, the third distinct target hit brings
                // it to 0 and starts the next sequence.
                if(tutorial.waitingForActionTotal <= 0)
                {
                    tutorial.waitingForAction = false;
                    StartCoroutine(tutorial.showSequence(tutorial.nextSequence,false));
                }

            }
        }
    }

    IEnumerator delayBlast(Vector3 pos)
    {
        yield return new WaitForSeconds(0.1f);
        Vector3 localpos = transform.InverseTransformPoint(pos);

        // The blast origin is placed on the local X side opposite the contact, at -0.2 on local Z,
        // with force 5000 and radius 1.
        if(localpos.x > 0)
        {
            Vector3 blastOffset = new Vector3(-0.5f,0,-0.2f);
            GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
            GetComponent<Rigidbody>().AddExplosionForce(5000, transform.TransformPoint(blastOffset), 1f);
        }
        else
        {
            Vector3 blastOffset = new Vector3(0.5f,0,-0.2f);
            GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
            GetComponent<Rigidbody>().AddExplosionForce(5000, transform.TransformPoint(blastOffset), 1f);
        }

        yield return new WaitForSeconds(3f);

        // Only a target that settled with its local X angle strictly between 85 and 95 is snapped
        // to 90° and frozen again; any other pose stays free.
        if(transform.localEulerAngles.x > 85f)
        {
            if(transform.localEulerAngles.x < 95f)
            {
                transform.localEulerAngles = new Vector3(90,0,0);
                GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
            }
        }
    }
}
