/*
 * Handles the settings menu buttons: it toggles the button container with its open and close
 * animation, shows or hides windows passed in from UI events, and applies the master volume. Each
 * button handler plays the shared click sound.
 */
using UnityEngine;
using TMPro;

public class Settings : MonoBehaviour {
    public GameObject SettingsButtonContainer;
    public Animator settingsAnimator;

    // Use this for initialization
    void Start() {
        // Replaces any Inspector-assigned Animator with the one on this object.
        settingsAnimator = GetComponent<Animator>();
    }

    public void Button_MainSettings() {
        GameControl.control.buttonClick();

        if (SettingsButtonContainer.activeSelf) {
            SettingsButtonContainer.SetActive(false);
            settingsAnimator.Play("CloseMenu");
        } else {
            SettingsButtonContainer.SetActive(true);
            settingsAnimator.Play("OpenMenu");
        }
    }

    public void Settings_OpenWindow(GameObject canvasObject) {
        GameControl.control.buttonClick();
        canvasObject.SetActive(true);
    }

    public void Settings_CloseWindow(GameObject canvasObject) {
        GameControl.control.buttonClick();
        canvasObject.SetActive(false);
    }

    public void Settings_AdjustMasterVolume(float value) {
        // The slider value is divided by 10 before it is stored and applied, so 7 becomes 0.7;
        // Settings_Volume multiplies it back when loading.
        float newValue = value / 10;
        PlayerPrefs.SetFloat("volumeMaster", newValue);
        AudioListener.volume = newValue;
    }
}
