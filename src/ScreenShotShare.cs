/*
 * Captures the screen to a PNG in persistent storage, waits until the file can be decoded, and
 * shows it on a result screen. It can then post the image with a message through the native
 * plugin's tweet composer. buttonScreenshot blocks repeat presses until the capture coroutine
 * finishes, and OnEnable and Start clear the lock and the message. Sharing reads the same file
 * again, so a screenshot must have been taken first.
 */
using System.Collections;
using System.IO;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using UnityEngine.SceneManagement;
using VoxelBusters.NativePlugins;
using TMPro;

public class ScreenShotShare : MonoBehaviour {
    public RawImage image;
    public TMP_Text messageText;
    string filename = "SaladHuntScreenshot.png";
    string url;
    /// <summary>
    /// Holds only the latest result, because AddNewResult clears it first.
    /// </summary>
    private List<string> m_results = new List<string>();
    bool buttonLock;

    [SerializeField]
    private Texture2D m_shareImage;

    [SerializeField]
    private string m_shareMessage = "#saladhunt";

    // Use this for initialization
    void Start() {
        buttonLock = false;
        messageText.text = string.Empty;
        // Full path that the capture coroutine polls and that sharing reads again.
        url = Application.persistentDataPath + "/" + filename;
    }

    private void OnEnable() {
        buttonLock = false;
        messageText.text = string.Empty;
    }

    public void buttonScreenshot() {
        if (!buttonLock) {
            buttonLock = true;
            StartCoroutine(screenShotShare(url));
        }
    }

    public void buttonShareTweet() {
        // Check for service availability
        if (!IsTwitterShareServiceAvailable()) {
            messageText.text = "Twitter is not available";
            return;
        }
        ShareImageOnTwitter();
    }

    IEnumerator screenShotShare(string url) {
        int count = 0;
        PauseController.control.Pause();

        // The old file is deleted and waited on first, so the existence check below cannot succeed
        // on a previous capture.
        if (File.Exists(url)) {
            Debug.Log("OLD-Deleting: " + url);
            File.Delete(url);

            while (File.Exists(url)) {
                Debug.Log("OLD-Deleting-Waiting...");
                yield return null;
            }
        }

        // The capture is requested by bare file name, while the waits below poll the full path
        // under persistentDataPath.
        Application.CaptureScreenshot(filename);
        GameControl.control.takeScreenshot(filename);

        while (!File.Exists(url)) {
            Debug.Log("Creating: " + (count++));
            yield return null;
        }

        // A file can exist before it is fully written; waiting until it decodes avoids loading a
        // partial image.
        while (!IsScreenshotSaved(url)) {
            Debug.Log("Creating-Waiting: " + (count++));
            yield return null;
        }

        count = 0;
        // Ten more frames pass before the screens are switched.
        while (count < 10) {
            count++;
            yield return null;
        }

        //Swap to resultscreen
        CanvasDirectory.control.switchToScreenshot();

        //Load the screenshot
        byte[] bytes = File.ReadAllBytes(url);
        Texture2D texture = new Texture2D(640, 380);

        texture.LoadImage(bytes);  //...this will auto-resize the texture dimensions.
        image.texture = texture;
        buttonLock = false;

        yield return null;
    }

    /// <summary>
    /// If initialisation fails, the message is shown but the composer is still requested.
    /// </summary>
    public void ShareImageOnTwitter() {
        // Initialise Twitter
        if (!NPBinding.Twitter.Initialise()) {
            messageText.text = "Twitter no initialised";
        }

        // Create image
        {
            // Replaces any Inspector image with the last capture read from disk.
            m_shareImage = new Texture2D(Screen.width, Screen.height);
            m_shareImage.LoadImage(File.ReadAllBytes(url));
        }

        // Show twitter sharesheet with image
        NPBinding.Twitter.ShowTweetComposerWithImage(m_shareMessage, m_shareImage, DismissedTweetComposer);
    }

    private void FinishedSharing(eShareResult _result) {
        AddNewResult("Finished sharing");
    }

    protected void AddNewResult(string _result) {
        m_results.Clear();
        m_results.Add(_result);
    }

    /// <summary>
    /// Returns true once the bytes decode as an image. The temporary texture is destroyed on every
    /// call, so polling each frame does not pile up textures.
    /// </summary>
    public bool IsScreenshotSaved(string imageurl) {
        Texture2D texture = new Texture2D(Screen.width, Screen.height);
        bool isLoaded = texture.LoadImage(File.ReadAllBytes(imageurl));
        Destroy(texture);
        return isLoaded;
    }

    private bool IsTwitterShareServiceAvailable() {
        return NPBinding.Sharing.IsTwitterShareServiceAvailable();
    }

    // Called when the user dismisses the tweet composer shown by ShowTweetComposerWithImage(...)
    private void DismissedTweetComposer(eTwitterComposerResult _result) {
        AddNewResult("Tweet composer is dismissed.");
        messageText.text = "Tweet: " + _result;
    }
}
