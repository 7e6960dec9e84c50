/*
 * Shows the slider value rounded to a whole number, times ten, e.g. 7.6 shows 80.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Menu_Slider : MonoBehaviour
{
    public TMP_Text sliderTextDisplay;

    public void updateSliderTextDisplay(float value)
    {
        sliderTextDisplay.text = (Mathf.RoundToInt(value) * 10).ToString();
    }
}
