using UnityEngine;

/// <summary>
/// Screen changes for a level's buttons, through the persistent ScreenManager.
/// </summary>
public class SceneManagerButton : MonoBehaviour
{
    public static SceneManagerButton control;

    void Awake()
    {
        control = this;
    }

    /// <summary>
    /// Goes on to the next level in the level list, as a level button does from the level select.
    /// </summary>
    public void toNextLevel()
    {
        toTargetLevel(1);
    }

    /// <summary>
    /// Plays the current level again (the results' Restart).
    /// </summary>
    public void toRestartLevel()
    {
        toTargetLevel(0);
    }

    void toTargetLevel(int levelChange)
    {
        if (!GameControl.control.buttonLock)
        {
            Time.timeScale = 1.0f;
            GameControl.control.buttonLock = true;
            GameControl.control.buttonClick();
            ScreenManager.control.toTargetLevel(levelChange);
        }
    }

    /// <summary>
    /// Starts the event level again in event mode, as the event button on the menu does.
    /// </summary>
    public void toRestartLevelEvent()
    {
        if (!GameControl.control.buttonLock)
        {
            int eventIndex = GameControl.control.EventSessionData[0].eventLevel;
            Time.timeScale = 1.0f;
            GameControl.control.buttonLock = true;
            GameControl.control.buttonClick();
            GameControl.control.eventIndex = eventIndex;
            GameControl.control.eventFlag = true;
            ScreenManager.control.toIndexLevel(eventIndex);
        }
    }
}
