/*
 * Restores the volume slider from the saved value times 10, so 0.7 becomes 7, and only when a
 * value was saved.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class Settings_Volume : MonoBehaviour {
    public Slider slider;
    public TMP_Text sliderTextDisplay;
	
	void Awake () {
		if(PlayerPrefs.HasKey("volumeMaster"))
		{
			slider.value = (Mathf.RoundToInt(PlayerPrefs.GetFloat("volumeMaster") * 10));
		}
	}
}
