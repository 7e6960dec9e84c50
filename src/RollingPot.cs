/*
 * Moves a pot carrying a figure (pomoh1Obj) along a NavMesh to potTargetPosition, then knocks both
 * over when a launched object hits the pot or the figure. Start caches components, starts the
 * animations and the rolling sound, and sets the agent's destination. Update removes the whole
 * object on arrival, but only while nothing has been hit. PotColliderAction and
 * PomohColliderAction are called by separate collider scripts; each stops the agent, detaches the
 * pot and figure, turns their physics on, pushes them and scores a hit. Both then start
 * PomohDisappear. The shared pomohHit flag lets only the first hit score.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class RollingPot : MonoBehaviour
{
    public float potSpeed = 1.0f;
    public GameObject potConObj;

    public GameObject potObj;
    private Rigidbody potRb;
    private Animator potAnimator;

    public GameObject pomoh1Obj;
    private Rigidbody pomoh1Rb;
    private Animator pomoh1Animator;

    public GameObject pomoh2Obj;
    private Animator pomoh2Animator;

    private NavMeshAgent potAgent;
    private CharacterController potCC;
    /// <summary>
    /// Read once, in Start, as the agent's destination, so changing it later does not redirect the
    /// pot.
    /// </summary>
    public Vector3 potTargetPosition;

    private AudioSource aSource;
    public AudioClip rollingFx;
    public AudioClip potHitFx;
    public AudioClip pomohHitFx;
    public AudioClip pomohScreamFx;

    public GameObject hitParticleFX1;
    public GameObject hitParticleFX2;


    /// <summary>
    /// potHit is set only by a pot hit, while pomohHit is set by either kind of hit; together they
    /// stop the arrival check in Update.
    /// </summary>
    bool potHit;
    bool pomohHit;

    Coroutine potIE;

    // Start is called before the first frame update
    void Start()
    {
        // Components on potObj and pomoh1Obj come from the assigned objects; if one lacks an
        // Animator or Rigidbody, GetComponent returns null and the calls below throw.
        aSource = GetComponent<AudioSource>();

        potAgent = GetComponent<NavMeshAgent>();
        potCC = GetComponent<CharacterController>();

        potAnimator = potObj.GetComponent<Animator>();
        potAnimator.Play("Pot_Rolling");
        potAnimator.speed = 1f;
        potRb = potObj.GetComponent<Rigidbody>();

        pomoh1Rb = pomoh1Obj.GetComponent<Rigidbody>();
        pomoh1Animator = pomoh1Obj.GetComponent<Animator>();
        pomoh1Animator.Play("RunR");
        pomoh1Animator.speed = 0.7f;

        pomoh2Animator = pomoh2Obj.GetComponent<Animator>();
        pomoh2Animator.Play("Climb1");
        pomoh2Animator.speed = 1f;

        potAgent.destination = potTargetPosition;

        aSource.clip = rollingFx;
        aSource.Play();
    }

    // Update is called once per frame
    void Update()
    {
        // Only an unhit pot is removed on arrival, freeing its target slot as a knocked-out rider
        // does; a knocked-over pot stays until its shrink coroutine finishes.
        if (pomohHit == false && potHit == false)
        {
            // pathPending skips the frames before a path exists, when remainingDistance does not
            // yet describe the route.
            if (!potAgent.pathPending && potAgent.remainingDistance < 1f)
            {
                GameControl.control.availableTargets--;
                Destroy(gameObject);
            }
        }
    }

    public void PotColliderAction()
    {
        // Any hit after the first only plays the pot sound, with no score and no physics.
        if (pomohHit == true)
        {
            aSource.PlayOneShot(potHitFx);
            return;
        }

        Debug.Log("Pot Hit");
        potHit = true;
        pomohHit = true;

        // The agent and controller are turned off so they stop driving the transform once the
        // rigidbodies take over.
        potAgent.enabled = false;
        potCC.enabled = false;

        aSource.Stop();
        aSource.PlayOneShot(potHitFx);

        potAnimator.enabled = false;
        pomoh1Animator.enabled = false;

        // Detaching before making the body dynamic lets the pot fly free of the root, which no
        // longer moves.
        potObj.transform.parent = null;
        potRb.isKinematic = false;
        potRb.AddForce(5000f, 1000f, 10000f);

        pomoh1Obj.transform.parent = null;
        // The figure is tilted 60 degrees about its right axis first, so the forward-and-up push
        // below uses the tilted axes.
        pomoh1Obj.transform.Rotate(Vector3.right * 60f);
        pomoh1Rb.isKinematic = false;
        pomoh1Rb.AddForce(pomoh1Obj.transform.forward * 1000f + pomoh1Obj.transform.up * 2000f);

        // Invoked by method name, so renaming playPomohScream silently stops the scream.
        Invoke("playPomohScream", 0.4f);

        GameControl.control.playerHits++;
        GameControl.control.playerHitType[0]++;
        GameControl.control.increaseScore("tomato_normal", true);

        // A pot hit waits 1 second and then shrinks over 2 seconds; a figure hit uses the reverse.
        StartCoroutine(PomohDisappear(1f, 2f));
    }

    void playPomohScream()
    {
        aSource.PlayOneShot(pomohScreamFx);
    }

    public void PomohColliderAction()
    {
        if (pomohHit == true)
        {
            return;
        }

        Debug.Log("Pomoh Hit");
        pomohHit = true;

        potAgent.enabled = false;
        potCC.enabled = false;

        aSource.Stop();
        aSource.PlayOneShot(pomohHitFx);

        hitParticleFX1.SetActive(true);

        potAnimator.enabled = false;
        pomoh1Animator.enabled = false;

        potObj.transform.parent = null;
        potRb.isKinematic = false;
        potRb.AddForce(5000f, 0f, 0f);
        potRb.AddTorque(Vector3.right * 100f);

        pomoh1Obj.transform.parent = null;
        pomoh1Rb.isKinematic = false;
        pomoh1Rb.AddForce(0f, 500f, 2000f);

        GameControl.control.playerHits++;
        GameControl.control.playerHitType[0]++;
        GameControl.control.increaseScore("tomato_normal", true);

        StartCoroutine(PomohDisappear(2f, 1f));
    }

    /// <summary>
    /// Waits time seconds, then shrinks pomoh1Obj uniformly from its x scale to a tenth over
    /// totalTime. For example, x = 1 and totalTime = 2 gives 0.55 after 1 second. The particle
    /// object is lerped from its current scale every frame, so it approaches its tenth faster than
    /// linearly.
    /// </summary>
    IEnumerator PomohDisappear(float totalTime, float time = 1f)
    {
        yield return new WaitForSeconds(time);

        Vector3 startScale = pomoh1Obj.transform.localScale;
        float endScale = startScale.x / 10f;

        float fxEndScale = hitParticleFX1.transform.localScale.x / 10f;

        float startTime = Time.time;

        while (Time.time < startTime + totalTime)
        {
            float scale = Mathf.Lerp(startScale.x, endScale, (Time.time - startTime) / totalTime);
            float fxScale = Mathf.Lerp(hitParticleFX1.transform.localScale.x, fxEndScale, (Time.time - startTime) / totalTime);

            pomoh1Obj.transform.localScale = new Vector3(scale, scale, scale);
            hitParticleFX1.transform.localScale = new Vector3(fxScale, fxScale, fxScale);

            yield return null;
        }

        pomoh1Obj.transform.localScale = new Vector3(endScale, endScale, endScale);
        // The figure frees its own target slot, separately from the arrival branch in Update.
        GameControl.control.availableTargets--;
        Destroy(pomoh1Obj.gameObject);
    }
}
