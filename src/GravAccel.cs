/*
 * When a body tagged Tom or RolliCauli enters this trigger, it is made light and high-drag and
 * pushed by xForce. A splash is then spawned under this object, a sound plays and pointValue is
 * scored. Level06Control's goal flags limit each tag to one handling.
 */
using UnityEngine;

public class GravAccel : MonoBehaviour {

	Rigidbody aObject;
	public AudioClip soundFx;
	public string pointValue;
	public Vector3 xForce;

	public GameObject splashFx;

	void Start () 
	{
	
	}
	
	void OnTriggerEnter (Collider collider) 
	{
        Debug.Log("Accelerating: " + collider.name);
        // The goal flag is set first, so later entries of the same tag do nothing.
        if (collider.CompareTag ("Tom") && !Level06Control.control.goalAchieved1) {
            Level06Control.control.goalAchieved1 = true;
            aObject = collider.GetComponent<Rigidbody> ();
            aObject.mass = 0.05f;
            aObject.drag = 12;
            aObject.ResetInertiaTensor ();
            aObject.AddForce (xForce);

            // Keeps the body's x and y but places the splash one unit lower in z than the trigger.
            Vector3 splashPosition = new Vector3 (collider.transform.position.x, collider.transform.position.y, transform.position.z - 1);
            GameObject splash = Instantiate (splashFx, splashPosition, Quaternion.identity);
            splash.transform.parent = transform;
			
            SoundControl.control.playSoundFX (soundFx, 2);
            // pointValue is used as an increaseScore key; a key it does not know scores 0.
            GameControl.control.increaseScore (pointValue);
		}

        if (collider.CompareTag("RolliCauli") && !Level06Control.control.goalAchieved2)
        {
            Level06Control.control.goalAchieved2 = true;
            aObject = collider.GetComponent<Rigidbody>();
            aObject.mass = 0.05f;
            aObject.drag = 12;
            aObject.ResetInertiaTensor();
            aObject.AddForce(xForce);

            Vector3 splashPosition = new Vector3(collider.transform.position.x, collider.transform.position.y, transform.position.z - 1);
            GameObject splash = Instantiate(splashFx, splashPosition, Quaternion.identity);
            splash.transform.parent = transform;
            
            SoundControl.control.playSoundFX(soundFx, 2);
            GameControl.control.increaseScore(pointValue);
        }
    }
}
