/*
 * Runs a start window that lets the player continue with a power-up or skip without one, then
 * unpauses the game. It also hooks up the ad button and waits for the ad status before it shows
 * the reward panel. Both choice buttons hide and fade the window, set the loadout on
 * Level01Control and close the window after a realtime delay. Only continue also plays the
 * power-up animation and sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class StartCanvas : MonoBehaviour
{
    public GameObject canvas;
    public GameObject powerupObj;

    public AudioClip powerSound;

    public Image[] objectsToFade;
    public GameObject[] objectsToDisable;

    public TMP_Text textMessage;
    public GameObject setInitial;
    public GameObject setReward;

    public Button unityAdButton;

    void Start()
    {
        // This replaces any Button assigned in the Inspector with the one on this object; with no
        // Button here, no ad listener is added.
        unityAdButton = GetComponent<Button>();
        // The status is reset to 0, so checkUnityAdStatus waits for a fresh value.
        UnityAds.control.unityAdStatus = 0;
        if(unityAdButton){ unityAdButton.onClick.AddListener(UnityAds.control.ShowAd); }
    }

    public void buttonContinue()
    {
        for (int a = 0; a < objectsToDisable.Length; a++)
        {
            objectsToDisable[a].SetActive(false);
        }

        for (int a = 0; a < objectsToFade.Length; a++)
        {
            objectsToFade[a].CrossFadeAlpha(0.0f, 1.0f, true);
        }

        // Loadout 1 marks the power-up choice; buttonSkip_NoBonus sets 0.
        Level01Control.control.loadOut = 1;
        StartCoroutine(runPowerupAnim());
        StartCoroutine(closeStartWindow());
    }

    public void buttonSkip_NoBonus()
    {
        for (int a = 0; a < objectsToDisable.Length; a++)
        {
            objectsToDisable[a].SetActive(false);
        }

        for (int a = 0; a < objectsToFade.Length; a++)
        {
            objectsToFade[a].CrossFadeAlpha(0.0f, 1.0f, true);
        }

        Level01Control.control.loadOut = 0;
        StartCoroutine(closeStartWindow());
    }

    IEnumerator closeStartWindow() //Wait for animations; release game stuff.
    {
        // Realtime waits and unscaled time keep this running while Time.timeScale is 0; timeScale
        // is set back to 1 only here.
        yield return new WaitForSecondsRealtime(1.5f);
        GameControl.control.gameStatus = 6;
        Time.timeScale = 1.0f;
        canvas.SetActive(false);
    }

    IEnumerator runPowerupAnim()
    {
        float totalTime = 1.0f;
        float startTime = Time.unscaledTime;
        Vector3 newPos = powerupObj.transform.position;
        float startSize = powerupObj.transform.localScale.x;
        SoundControl.control.playSoundFX(powerSound, 1);

        while (Time.unscaledTime < startTime + totalTime)
        {
            // Scale grows to 1.3 times over one unscaled second, so 1 becomes 1.15 at half a
            // second, while the object drifts up 0.2 units per second; no final size is set after
            // the loop.
            float lerp = Mathf.Lerp(startSize, startSize*1.3f, (Time.unscaledTime - startTime) / totalTime);
            powerupObj.transform.Translate(Vector3.up * Time.unscaledDeltaTime*0.2f);
            powerupObj.transform.localScale = new Vector3(lerp, lerp, lerp);

            yield return null;
        }

        yield return null;
    }

    public void closeInitial()
    {
        setInitial.SetActive(false);
        StartCoroutine(checkUnityAdStatus());  //Once initial window is closed, wait for ad to load.
    }

    public void openReward()
    {
        textMessage.text = "Thanks! Tap the icon for a POWER UP for this level!";
        setReward.SetActive(true);
    }

    IEnumerator checkUnityAdStatus()
    {
        // Polls every half second of real time, as the game may be paused, until the ad status
        // reaches at least 1; if it never does, the reward never opens.
        while(UnityAds.control.unityAdStatus<1){
            yield return new WaitForSecondsRealtime(0.5f);
        }

        openReward();
    }
}
