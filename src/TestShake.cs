using UnityEngine;

public class TestShake : MonoBehaviour {

	/// <summary>
	/// Fixed shake strength for testing, with 2 for every parameter.
	/// </summary>
	public void startShake()
	{
		Debug.Log ("Shake");
		float fSpeed=2f;
		float vExtent = 2f;
		float hExtent = 2f;
		float rotationExtent = 2f;
		EZCameraShake.CameraShaker.Instance.ShakeOnce(fSpeed, vExtent, hExtent, rotationExtent);
	}
}
