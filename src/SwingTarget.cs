/*
 * Drives one target that first lowers into view and then swings, springs or stays still, and that
 * flies off when it is struck. The first two children are alternative bodies: child 0 for a static
 * target and child 1 for a balloon, and the chosen one becomes targetObject. SwingTargetHit on a
 * child reports a hit by name through targetWasHit, which detaches and pushes the body and scores
 * it. Once the target is hit, or timed out by setTime, swingEvent plays the raise animation
 * instead of the swing sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SwingTarget : MonoBehaviour
{
    public int swingTargetType; //0 - Static Target, 1 - Balloon
    public int swingMoveType;   //0 - Static, 1 - Swing V, 2 - Swing H, 3 - Swing V alt, 4 - Swing H alt
    private Animator targetAnimator;

    private AudioSource aSource;
    public AudioClip soundSwing;
    public AudioClip[] soundHit;
    private float soundPitch;

    public GameObject impactFX;
    public Vector3 impactFXOffset;

    public bool targetHit = false;
    public GameObject targetObject;
    public Transform rootFolder;

    private bool activeTarget = true;

    public string scoreId;

    /// <summary>
    /// These are the bounds for the random animator speed: the default (1, 1) always gives speed 1,
    /// while (0.8, 1.2) gives any speed in that range.
    /// </summary>
    public Vector2 speedVariation = new Vector2(1.0f, 1.0f);
    public float animationSpeed;

    // Start is called before the first frame update
    void Start()
    {
        soundPitch = 1f;
        targetAnimator = GetComponent<Animator>();
        aSource = GetComponent<AudioSource>();

        // Types other than 0 and 1 leave both children as they are, and targetObject stays unset
        // unless it was assigned in the Inspector.
        switch (swingTargetType)
        {
            case 1: //Balloon
                transform.GetChild(0).gameObject.SetActive(false);
                transform.GetChild(1).gameObject.SetActive(true);
                targetObject = transform.GetChild(1).gameObject;
                break;
            case 0: //Static Target
                transform.GetChild(0).gameObject.SetActive(true);
                transform.GetChild(1).gameObject.SetActive(false);
                targetObject = transform.GetChild(0).gameObject;
                break;
        }
        StartCoroutine(initiateType(0.5f));
    }

    IEnumerator initiateType(float startDelay)
    {
        yield return new WaitForSeconds(startDelay);

        // Move types 2 and 4 spring, 1 and 3 swing, and 0 stays still; any other value leaves the
        // target idle.
        switch (swingMoveType)
        {
            case 2:
            case 4: StartCoroutine(startSpring()); break;
            case 1:
            case 3: StartCoroutine(startSwing()); break;
            case 0: StartCoroutine(startStatic()); break;
        }
    }

    IEnumerator startStatic()
    {
        targetAnimator.Play("Lower45");
        aSource.PlayOneShot(soundSwing, 0.8f);

        yield return new WaitForSeconds(0.8f);
        targetAnimator.Play("Static");
    }

    IEnumerator startSwing()
    {
        targetAnimator.Play("Lower40");
        aSource.PlayOneShot(soundSwing, 0.8f);

        yield return new WaitForSeconds(0.8f);
        animationSpeed = Random.Range(speedVariation.x, speedVariation.y);
        targetAnimator.speed = animationSpeed;
        if (swingMoveType == 3) { targetAnimator.Play("SwingR"); } else { targetAnimator.Play("Swing"); }
    }

    IEnumerator startSpring()
    {
        targetAnimator.Play("Lower45");
        aSource.PlayOneShot(soundSwing, 0.8f);

        yield return new WaitForSeconds(0.8f);
        animationSpeed = Random.Range(speedVariation.x, speedVariation.y);
        targetAnimator.speed = animationSpeed;
        if (swingMoveType == 4) { targetAnimator.Play("SpringR"); } else { targetAnimator.Play("Spring"); }
    }

    private void swingEvent()
    {
        // A hit or expired target gets the raise animation for its move type; a live moving target
        // replays the swing sound at soundPitch, and a live static one stays silent.
        if (targetHit || !activeTarget)
        {
            switch (swingMoveType)
            {
                case 2: //Return animation - Spring
                case 4: targetAnimator.Play("Raise45"); break;
                case 1: //Return animation - Swing
                case 3: targetAnimator.Play("Raise40"); break;
                case 0: targetAnimator.Play("Raise45"); break;
            }
        }
        else if (swingMoveType != 0)
        {
            aSource.pitch = soundPitch;
            aSource.PlayOneShot(soundSwing, 0.8f);
        }
    }

    private void swingEventPlaySound()
    {
        aSource.pitch = soundPitch;
        aSource.PlayOneShot(soundSwing, 0.8f);
    }

    private void targetWasHit(Vector3 collisionPoint)
    {
        targetHit = true;

        // Reparenting to rootFolder frees the body from the moving parent, and making the
        // Rigidbody non-kinematic lets physics take over.
        targetObject.transform.parent = rootFolder;
        targetObject.GetComponent<Rigidbody>().isKinematic = false;
        // The push is 3000 along both world X and Z, applied at the contact point so it also spins
        // the body.
        Vector3 forwardModifier = new Vector3(1, 0, 1) * 3000;
        
        targetObject.GetComponent<Rigidbody>().AddForceAtPosition(forwardModifier,collisionPoint);
        aSource.pitch = 1f;
        // soundHit is indexed by swingTargetType, so it needs one clip per type: index 0 for
        // static and 1 for balloon.
        aSource.PlayOneShot(soundHit[swingTargetType], 1f);

        if(impactFX != null)
        {
            Vector3 refPos = collisionPoint + impactFXOffset;
            // The effect takes only the parent's yaw, so it stays upright however the parent is
            // tilted.
            Quaternion refRot = Quaternion.Euler(0, transform.parent.rotation.eulerAngles.y, 0);
            Instantiate(impactFX, refPos, refRot);
        }

        GameControl.control.playerHitType[0]++; //Count of targets hit
        GameControl.control.increaseScore(scoreId, true);

    }

    private void updateType(int type)
    {
        // This is the same selection as in Start, for changing the body later; any type but 0 or 1
        // keeps the current child and targetObject.
        swingTargetType = type;

        switch (swingTargetType)
        {
            case 1: //Balloon
                transform.GetChild(0).gameObject.SetActive(false);
                transform.GetChild(1).gameObject.SetActive(true);
                targetObject = transform.GetChild(1).gameObject;
                break;
            case 0: //Static Target
                transform.GetChild(0).gameObject.SetActive(true);
                transform.GetChild(1).gameObject.SetActive(false);
                targetObject = transform.GetChild(0).gameObject;
                break;
        }
    }

    private void updateMove(int type)
    {
        swingMoveType = type;
    }

    private void setTime(float time)
    {
        StartCoroutine(timer(time));
    }

    IEnumerator timer(float time)
    {
        yield return new WaitForSeconds(time); //Wait 'x' seconds before object is no longer a target; used for balloons
        // After this, swingEvent raises the target instead of swinging it, even if it was never
        // hit.
        activeTarget = false;
    }
}
