using UnityEngine;

/// <summary>
/// Pauses play: time stops, the music pauses and the pause canvas shows.
/// </summary>
public class PauseController : MonoBehaviour
{
    public static PauseController control;

    public GameObject pauseCanvas;

    void Awake()
    {
        control = this;
    }

    public void Pause()
    {
        Time.timeScale = 0f;
        GameControl.control.runBGM(false);
        pauseCanvas.SetActive(true);
    }
}
