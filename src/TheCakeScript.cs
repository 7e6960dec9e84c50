/*
 * On the first launcher-object collision, scores a hit, plays the hit clip, hides the cake and
 * plate, shows the explosion and destroys this object 1.5 s later. imHit stops further contacts
 * during that delay from scoring again.
 */
using UnityEngine;
using System.Collections;

public class TheCakeScript : MonoBehaviour {

	public AudioSource aSource;
	public AudioClip soundHit;
	public GameObject objCake;
	public GameObject objPlate;
	public GameObject objExplosion;
	private bool imHit;

	//-- Hit by tomato or draco
	void OnCollisionEnter(Collision collision){
		if (collision.gameObject.tag == "LauncherObject" && imHit == false) {
			imHit = true;
			GameControl.control.increaseScore ("tomato_normal", true);
			aSource.clip = soundHit;
			aSource.Play();
			objCake.SetActive (false);
			objPlate.SetActive (false);
			objExplosion.SetActive (true);
			StartCoroutine (destroyme (1.5f));
		}
	}

	//-- Cleaning up
	IEnumerator destroyme(float time){
		yield return new WaitForSeconds (time);
		Debug.Log ("(" + this.name + ") I'm dead");
		Destroy (this.gameObject);
	}

}
