using UnityEngine;

/// <summary>
/// Forwards the first launcher hit on the pot body to the owning RollingPot.
/// </summary>
public class RollingPot_Pot : MonoBehaviour
{
    public RollingPot RollingPot;

    bool potHit;

    // Start is called before the first frame update
    void Start()
    {
        // Needs the inspector reference assigned before Start, otherwise this throws.
        RollingPot = RollingPot.GetComponent<RollingPot>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (potHit == false
            && collision.gameObject.CompareTag("LauncherObject") == true)
        {
            potHit = true;

            RollingPot.PotColliderAction();
        }
    }
}
