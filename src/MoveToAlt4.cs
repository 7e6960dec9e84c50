using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Level 4's walking Pomoh. A spawn point puts it down as a walker (isLaunched false), a sky drop
/// throws it in (isLaunched true) and it walks once it lands on the floor. Its route is picked from
/// wpr1 to wpr2: the scene object "WPR" + route, whose children are the waypoints in order. A hit
/// knocks it out and scores; reaching the last waypoint costs a life.
/// </summary>
public class MoveToAlt4 : MonoBehaviour
{
    public bool isLaunched;
    public int wpr1;
    public int wpr2;
    public float agentSpeed = 10f;
    public Vector3 hitForce = new Vector3(0, 2000, 2000);

    Transform[] points;
    int destPoint;
    bool isHit;
    NavMeshAgent agent;
    Rigidbody rb;
    Animator anim;

    void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        rb = GetComponent<Rigidbody>();
        anim = GetComponent<Animator>();

        // The int Random.Range excludes its maximum, so the +1 lets wpr2 itself be picked.
        Transform route = GameObject.Find("WPR" + Random.Range(wpr1, wpr2 + 1)).transform;
        points = new Transform[route.childCount];
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = route.GetChild(i);
        }

        if (isLaunched)
        {
            agent.enabled = false;
        }
        else
        {
            land();
        }
    }

    void Update()
    {
        if (agent.isActiveAndEnabled && !agent.pathPending && agent.remainingDistance < 1f)
        {
            if (destPoint < points.Length)
            {
                agent.destination = points[destPoint].position;
                destPoint++;
            }
            else
            {
                agent.enabled = false;
                reachedGoal();
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// The walk starts at the speed of the current stage.
    /// </summary>
    protected void land()
    {
        rb.isKinematic = true;
        agent.enabled = true;
        agent.speed = stageSpeed();
        anim.Play("Run");
    }

    void OnCollisionEnter(Collision collision)
    {
        if (isHit)
        {
            return;
        }

        if (collision.gameObject.CompareTag("LauncherObject"))
        {
            isHit = true;
            GameControl.control.playerHits++;
            GameControl.control.playerHitType[0]++;
            GameControl.control.increaseScore("tomato_normal", true);
            wasHit();

            agent.enabled = false;
            rb.isKinematic = false;
            rb.AddForce(hitForce);
            anim.Play("Hit");
            Destroy(gameObject, 2f);
        }
        else if (!agent.enabled && (collision.gameObject.CompareTag("Floor") || collision.gameObject.CompareTag("RoomObject")))
        {
            land();
        }
    }

    /// <summary>
    /// The speed grows with the stage and gets the event's offset, e.g. agentSpeed 10 at stage 2
    /// with multiplier 0.22 and offset 1 gives 10 + 4.4 + 1.
    /// </summary>
    protected virtual float stageSpeed()
    {
        return agentSpeed + agentSpeed * Level04Control.control.currentStageLevel * Level04Control.control.stageLevelMultiplier + Level04Control.control.pomohSpeedOffset;
    }

    /// <summary>
    /// After the hit has scored; the Pomohs of other levels report it here.
    /// </summary>
    protected virtual void wasHit()
    {
    }

    protected virtual void reachedGoal()
    {
        countMiss(ref Level04Control.control.targetReachedTheGoal, Level04Control.control.targetReachedUntilOver, Level04Control.control.textTargetMissed_TMP, Level04Control.control.healthPomoh);
    }

    /// <summary>
    /// Counts a miss up to the limit, shows the lives left (red under 3, yellow under a third) and
    /// turns on the next health icon.
    /// </summary>
    protected void countMiss(ref int reached, int limit, TMP_Text missText, Image[] healthIcons)
    {
        if (limit > reached)
        {
            reached++;
        }
        missText.text = limit - reached + "";

        if (limit - reached < 3)
        {
            missText.color = Color.red;
        }
        else if (limit - reached < limit / 3)
        {
            missText.color = Color.yellow;
        }
        healthIcons[reached - 1].enabled = true;
    }
}
