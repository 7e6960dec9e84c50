/*
 * Fires one camera shake through EZCameraShake's shared CameraShaker, with magnitude, roughness,
 * fade-in and fade-out all set to 2.
 */
using UnityEngine;

public class TestShake : MonoBehaviour {

	public void startShake()
	{
		Debug.Log ("Shake");
		float magnitude=2f;
		float roughness = 2f;
		float fadeInTime = 2f;
		float fadeOutTime = 2f;
		EZCameraShake.CameraShaker.Instance.ShakeOnce(magnitude, roughness, fadeInTime, fadeOutTime);
	}
}
