/*
 * Passes its collisions to any MyCollisionEnter handler on this object or its ancestors.
 */
using UnityEngine;

public class TouchCollider : MonoBehaviour {
	void OnCollisionEnter(Collision collision){
		gameObject.SendMessageUpwards("MyCollisionEnter", collision);
	}
}
