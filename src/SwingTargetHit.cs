/*
 * Detects the first collision from an object tagged LauncherObject and passes its first contact
 * point up the hierarchy as targetWasHit. For targetType 1, it also swaps this object for its
 * chunk pieces and blows them apart.
 */
using UnityEngine;

public class SwingTargetHit : MonoBehaviour
{
    public bool targetHit = false;
    public int targetType;
    private Vector3 collisionPoint;

    [Header("targetType 1")]
    public GameObject[] Chunks;
    public GameObject[] HidingObjs;
    public float ExplosionForce = 400;
    public float ChunksRotation = 20;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    void OnCollisionEnter(Collision collision)
    {
        // Because targetHit is set here, later hits do nothing.
        if (collision.gameObject.CompareTag("LauncherObject") && !targetHit)
        {
            targetHit = true;
            collisionPoint = collision.contacts[0].point;
            SendMessageUpwards("targetWasHit", collisionPoint);
            if (targetType == 1) { breakObject(); }
        }
    }

    private void breakObject()
    {
        if (HidingObjs.Length != 0){
            foreach (GameObject h in HidingObjs)
            {
                h.SetActive(false);
            }
        }

        if (GetComponent<Renderer>() != null) { GetComponent<Renderer>().enabled = false; }
        if (GetComponent<Collider>() != null) { GetComponent<Collider>().enabled = false; }
        // The whole object is hidden, made non-colliding and frozen in place, so only the chunks
        // remain in play.
        if (GetComponent<Rigidbody>() != null) { GetComponent<Rigidbody>().isKinematic = true; }

        foreach (GameObject chunk in Chunks)
        {
            chunk.SetActive(true);
            // Each chunk is pushed backward along its own forward axis; with ChunksRotation 20,
            // each torque axis gets a random amount between -100 and 100.
            chunk.GetComponent<Rigidbody>().AddRelativeForce(Vector3.forward * -ExplosionForce);
            chunk.GetComponent<Rigidbody>().AddRelativeTorque(Vector3.forward * -ChunksRotation * Random.Range(-5.0f,5.0f));
            chunk.GetComponent<Rigidbody>().AddRelativeTorque(Vector3.right * -ChunksRotation * Random.Range(-5.0f, 5.0f));
        }
    }
}
