/*
 * Passes collisions with LauncherObject-tagged objects up to the parent's destruction component.
 */
using UnityEngine;

public class Obj_OnHit2 : MonoBehaviour
{

    private void OnCollisionEnter(Collision collision)
    {
        if(collision.gameObject.CompareTag("LauncherObject"))
        {
            // The parent must carry a destruction component, or this call throws.
            transform.parent.gameObject.GetComponent<destruction>().OnCollisionEnter(collision);
        }
    }
}
