using System.Collections;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// A Pomoh that bursts out of an exploding object: AddWaypointSet gives it the route of a set's
/// children, which it walks once the burst has carried it out; the first LauncherObject hit knocks
/// it out and scores.
/// </summary>
public class MoveToAlt10 : MonoBehaviour
{
    public Transform[] points;
    public int destPoint = 0;
    public float agentSpeed = 4f;
    /// <summary>
    /// Seconds the spawn push carries it before its agent takes over.
    /// </summary>
    public float landingTime = 1f;
    public Vector3 hitForce = new Vector3(0, 2000, 2000);
    public AudioClip soundHit;
    public bool am_i_hit;

    NavMeshAgent agent;
    Rigidbody rb;
    CharacterController cc;
    Animator anim;
    AudioSource aSource;

    void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        rb = GetComponent<Rigidbody>();
        cc = GetComponent<CharacterController>();
        anim = GetComponent<Animator>();
        aSource = GetComponent<AudioSource>();
        StartCoroutine(startWalking());
    }

    void Update()
    {
        // The next waypoint is set once the current one is within a unit; it stays at the last.
        if (!am_i_hit && agent.isActiveAndEnabled && !agent.pathPending && agent.remainingDistance < 1f && destPoint < points.Length)
        {
            GotoNextPoint();
        }
    }

    /// <summary>
    /// The route is the set's children in their order.
    /// </summary>
    public void AddWaypointSet(GameObject waypointSet)
    {
        points = new Transform[waypointSet.transform.childCount];
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = waypointSet.transform.GetChild(i);
        }
    }

    IEnumerator startWalking()
    {
        yield return new WaitForSeconds(landingTime);
        if (!am_i_hit)
        {
            rb.isKinematic = true;
            agent.enabled = true;
            cc.enabled = true;
            agent.speed = agentSpeed;
            anim.Play("Running");
            GotoNextPoint();
        }
    }

    void GotoNextPoint()
    {
        agent.destination = points[destPoint].position;
        destPoint++;
    }

    void OnCollisionEnter(Collision collision)
    {
        if (!am_i_hit && collision.gameObject.CompareTag("LauncherObject"))
        {
            am_i_hit = true;
            agent.enabled = false;
            cc.enabled = false;
            rb.isKinematic = false;
            rb.AddForce(hitForce);
            anim.Play("Hit");
            aSource.PlayOneShot(soundHit);

            GameControl.control.playerHits++;
            GameControl.control.playerHitType[0]++;
            GameControl.control.increaseScore("tomato_normal", true);

            Destroy(gameObject, 3f);
        }
    }
}
