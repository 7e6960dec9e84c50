using UnityEngine;

/// <summary>
/// Forwards the first launcher hit on a rider to the owning RollingPot.
/// </summary>
public class RollingPot_Pomoh : MonoBehaviour
{
    public RollingPot RollingPot;

    bool pomohHit;

    // Start is called before the first frame update
    void Start()
    {
        // The inspector reference must already be set; this only re-reads the RollingPot component
        // from it.
        RollingPot = RollingPot.GetComponent<RollingPot>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (pomohHit == false
            && collision.gameObject.CompareTag("LauncherObject") == true)
        {
            pomohHit = true;

            RollingPot.PomohColliderAction();
        }
    }
}
