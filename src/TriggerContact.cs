/*
 * Passes collisions with objects tagged TouchObject to any MyCollisionEnterX handler on this
 * object or its ancestors, which records the contact's x.
 */
using UnityEngine;

public class TriggerContact : MonoBehaviour {
	void OnCollisionEnter(Collision collision){
		if(collision.gameObject.tag == "TouchObject"){
			gameObject.SendMessageUpwards("MyCollisionEnterX", collision);
		}
	}
}
