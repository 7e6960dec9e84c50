/*
 * Moves a character along a scripted path with its Rigidbody. status picks the motion applied each
 * physics step, and trigger colliders named Trigger01 to Trigger05 advance status, play
 * animations, teleport or rotate it, and swap the visible model. The object destroys itself below
 * z -40 or y -10.
 */
using UnityEngine;

public class Lvl1Finish : MonoBehaviour
{
    public GameObject TomMain;
    public GameObject TomAlt;
    private Rigidbody rb;
    private Animator anim;
    private Animator anim2;
    public float speed;

    public int status = 0; // 1=Walk 2=Moving Up(0) 3=Horizontal Up 4=Horizontal 5=Tom Fall 6=AltTom 0=End

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        anim = TomMain.GetComponent<Animator>();
        anim2 = TomAlt.GetComponent<Animator>();
        status = 1;
        anim.Play("Run");
    }

    /// <summary>
    /// Inside FixedUpdate, deltaTime is the fixed step, e.g. speed 10 at 0.02 s gives 0.2 units, so
    /// status 3 moves 0.2 up and 0.4 forward. Motion follows the object's own axes, so the
    /// rotations in OnTriggerEnter change its direction.
    /// </summary>
    void FixedUpdate()
    {
        switch(status)
        {
            case 6: //AltTom
                rb.MovePosition(transform.position + transform.forward * Time.deltaTime * speed);
                break;
            case 5: // Tom Fall
                rb.MovePosition(transform.position + transform.forward * Time.deltaTime * speed + transform.up * Time.deltaTime * speed * -1);
                break;
            case 4: // Horizontal
                rb.MovePosition(transform.position + transform.forward * Time.deltaTime * speed);
                break;
            case 3: // Horizontal Up
                rb.MovePosition(transform.position + transform.up * Time.deltaTime * speed + transform.forward * Time.deltaTime * speed * 2f);
                break;
            case 2: // Moving up
                rb.MovePosition(transform.position + transform.up * Time.deltaTime * speed * 0.75f);
                break;
            case 1: //Go Horizontal
                rb.MovePosition(transform.position + transform.forward * Time.deltaTime * speed);
                break;
            case 0: // End
            default:
                break;
        }

        if (transform.position.z < -40)
        {
            Destroy(gameObject);
        } else if (transform.position.y < -10)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Matches on the other object's name and ignores all others. Triggers 03 and 04 place the
    /// object at fixed world positions; 04 and 05 enable gravity and swap models.
    /// </summary>
    void OnTriggerEnter(Collider collider)
    {
        switch (collider.name)
        {
            case "Trigger01":
                anim.Play("Climb0");
                Debug.Log("Trigger: " + collider.name);
                status = 2;
                break;
            case "Trigger02":
                anim.Play("Climb2");
                status = 3;
                break;
            case "Trigger03":
                transform.eulerAngles = new Vector3(0, 90, 0);
                transform.position = new Vector3(-40, 32, 28);
                anim.Play("Run");
                status = 4;
                break;
            case "Trigger04":
                transform.eulerAngles = new Vector3(0, 180f, 0);
                transform.position = new Vector3(40, 32, 25);
                rb.useGravity = true;
                TomMain.SetActive(false);
                TomAlt.SetActive(true);
                anim2.Play("Cannonball");
                status = 5;
                break;
            case "Trigger05":
                transform.eulerAngles = new Vector3(0, 180f, 0);
                transform.position = new Vector3(transform.position.x, 0, transform.position.z);
                rb.useGravity = true;
                TomAlt.SetActive(false);
                TomMain.SetActive(true);
                anim.Play("Run");
                status = 6;
                break;
            default:
                break;
        }
    }
}
