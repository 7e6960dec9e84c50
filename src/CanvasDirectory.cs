using UnityEngine;

/// <summary>
/// Switches a level's canvases. GameControl finds it by the object name "CanvasDirectory".
/// </summary>
public class CanvasDirectory : MonoBehaviour
{
    public static CanvasDirectory control;

    public GameObject levelCanvas;
    public GameObject finishCanvas;
    public GameObject screenshotCanvas;

    void Awake()
    {
        control = this;
    }

    /// <summary>
    /// Hides the in-level canvas and shows the finish canvas, whose ScoreTotaling component does its
    /// work in OnEnable. Once the finish canvas shows, a second call changes nothing.
    /// </summary>
    public void switchToFinish()
    {
        if (finishCanvas.activeSelf)
        {
            return;
        }
        levelCanvas.SetActive(false);
        finishCanvas.SetActive(true);
    }

    public void switchToScreenshot()
    {
        screenshotCanvas.SetActive(true);
    }
}
