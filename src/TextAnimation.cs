/*
 * Reads animationMode on Start, but the switch has only a default case, so no mode has any effect.
 */
using UnityEngine;

public class TextAnimation : MonoBehaviour {

	public int animationMode;
	void Start () {
		switch (animationMode) 
		{
		default:
			break;
		}
	}
}
