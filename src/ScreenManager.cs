/*
 * Keeps one scene manager alive across loads. It fills levelList from a text asset and runs every
 * scene change. Each change fades to black, shows a loading scene, loads the target additively
 * behind it for at least m_minDuration, and then swaps it in and starts that scene's music. The
 * to* methods set GameControl's currentLevel before starting the load, and toTargetLevel moves
 * relative to that value. GameControl reads levelList in its own Awake, so this Awake must run
 * first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Xml.Serialization;

public class ScreenManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance; GameControl reads levelList through it in its own Awake.
    /// </summary>
    public static ScreenManager control;

    [SerializeField]
    private FadeSprite m_blackScreenCover;

    [SerializeField]
    private float m_minDuration = 2.5f;

    public static int quoteCount = 1;

    private int sceneID;
    /// <summary>
    /// Holds the pending additive load so that activation can be released after the fade.
    /// </summary>
    private AsyncOperation async;

    public TextAsset sceneAsset;
    
    public List<SceneData> levelList;
    public List<EventData> eventList;

    void Awake ()
    {
        Debug.Log("ScreenManager Loaded");

        if (control == null)
        {
            DontDestroyOnLoad(gameObject);
            control = this;
        }
        else if (control != this)
        {
            Destroy(gameObject);
        }

        // Entries are appended after whatever levelList already holds from the inspector.
        SceneFile sceneGenerated = SceneFile.Load(sceneAsset);
        for(int i = 0; i < sceneGenerated.SceneDataList.Count; i++)
        {
            levelList.Add(sceneGenerated.SceneDataList[i]);
        }

        sceneID = SceneManager.GetActiveScene().buildIndex;
        Debug.Log("Current Scene Index: " + SceneManager.GetActiveScene().name + "(" + sceneID + ")");

        // Only a game started on TitleScreen moves itself on to the menu; other start scenes stay
        // as they are.
        if (SceneManager.GetActiveScene().name == "TitleScreen")
        {
            StartCoroutine(LoadFromTitle());
            Debug.Log("Loading From Title");
        }
    }

    public void toMenu()
    {
        // -1 marks no level; toTargetLevel counts from it, so a +1 step from here loads index 0.
        GameControl.control.currentLevel = -1;
        StartCoroutine(LoadSceneAsync("MenuScreen"));
    }
    public void toShowcase()
    {
        GameControl.control.currentLevel = -1;
        StartCoroutine(LoadSceneAsync("Showcase"));
    }
    public void toComingSoon()
    {
        GameControl.control.currentLevel = -1;
        StartCoroutine(LoadSceneAsync("ComingSoon"));
    }
    public void toLevelSelect ()
    {
        GameControl.control.currentLevel = -1;
        StartCoroutine(LoadSceneAsync("LevelSelect"));
    }
    public void toIntro ()
    {
        // Intro and Tutorial set 0, so a following +1 step in toTargetLevel loads index 1.
        GameControl.control.currentLevel = 0;
        StartCoroutine(LoadSceneAsync("Intro"));
    }
    public void toTutorial()
    {
        GameControl.control.currentLevel = 0;
        StartCoroutine(LoadSceneAsync("Tutorial"));
    }

    public void levelbutton (int level)
    {
        toTargetLevel(level);
    }

    public bool toTargetLevel (int levelChange, bool resetScore = true)
    {
        if (resetScore)
        {
            GameControl.control.resetScore();
        }
        int targetIndex = GameControl.control.currentLevel + levelChange;
        // Stepping back skips one entry of levelType 1. Example: currentLevel 3 with levelChange
        // -1 gives 2, and if levelList[2].levelType is 1 the target becomes 1. Only one such entry
        // is skipped.
        if (levelChange < 0 && targetIndex >= 0 && targetIndex < control.levelList.Count && control.levelList[targetIndex].levelType == 1)
        {
            targetIndex--;
        }
        Debug.Log("Change to Target:" + targetIndex);
        if (targetIndex >= 0 && targetIndex < levelList.Count)
        {
            GameControl.control.currentLevel = targetIndex;
            StartCoroutine(LoadSceneAsync(levelList[targetIndex].levelSceneName));
            return true;
        } else if (targetIndex < 0) {
            GameControl.control.currentLevel = -1;
            StartCoroutine(LoadSceneAsync("MenuScreen"));
            return true;
        }
        return false;
    }

    public bool toIndexLevel(int levelIndex, bool resetScore = true)
    {
        if (resetScore)
        {
            GameControl.control.resetScore();
        }
        
        if (levelIndex >= 0 && levelIndex < levelList.Count)
        {
            GameControl.control.currentLevel = levelIndex;
            StartCoroutine(LoadSceneAsync(levelList[levelIndex].levelSceneName));
            return true;
        }
        else if (levelIndex < 0)
        {
            GameControl.control.currentLevel = -1;
            StartCoroutine(LoadSceneAsync("MenuScreen"));
            return true;
        }
        else
        {
            return false;
        }
    }

    public void toLevelByName(string levelSceneName, bool resetScore = true)
    {
        if (resetScore)
        {
            GameControl.control.resetScore();
        }

        // The name is looked up in the session records and that level loads as toIndexLevel does.
        toIndexLevel(GameControl.control.getSceneIndex(levelSceneName), false);

    }

    public IEnumerator LoadSceneAsync (string scene)
    {
        // Covers the screen, replaces every open scene with the loading scene, then uncovers it.
        yield return StartCoroutine (m_blackScreenCover.FadeIn());
        Debug.Log("Loading LoadingScreen");
        yield return SceneManager.LoadSceneAsync("LoadingScreen", LoadSceneMode.Single);
        
        yield return StartCoroutine (m_blackScreenCover.FadeOut());
        // The minimum wait counts from after the loading scene shows, not from the call.
        float endTime = Time.time + m_minDuration;
        async = SceneManager.LoadSceneAsync(scene, LoadSceneMode.Additive);
        // Keeps the target scene loaded but inactive until the wait and the next fade-in finish,
        // so it never appears mid-fade.
        async.allowSceneActivation = false;
        while (Time.time < endTime)
        {
            yield return null;
        }
        yield return StartCoroutine (m_blackScreenCover.FadeIn());
        async.allowSceneActivation = true;
        yield return async;
        // Unloads the scene with build index 2 once the target is active.
        SceneManager.UnloadSceneAsync(2);

        GameControl.control.bgmIntroSource.Stop();
        GameControl.control.bgmSource.Stop();

        // Scenes not listed here, levels included, keep their music stopped after the Stop calls
        // above.
        switch (scene)
        {
            case "Showcase":
                GameControl.control.currentTrack = 2;
                GameControl.control.bgmSource.clip = GameControl.control.bgm[GameControl.control.currentTrack];
                GameControl.control.bgmSource.Play();
                StartCoroutine(GameControl.control.audioVolumeUp(0.5f, 4));
                GameControl.control.bgmSource.pitch = 1f;
                break;
            case "MenuScreen":
                GameControl.control.currentTrack = 0;
                GameControl.control.bgmSource.clip = GameControl.control.bgm[GameControl.control.currentTrack];
                GameControl.control.bgmSource.Play();
                StartCoroutine(GameControl.control.audioVolumeUp(1.0f, 4));
                GameControl.control.bgmSource.pitch = 1f;
                break;
            case "LevelSelect":
                GameControl.control.currentTrack = 2;
                GameControl.control.bgmSource.clip = GameControl.control.bgm[GameControl.control.currentTrack];
                GameControl.control.bgmSource.Play();
                StartCoroutine(GameControl.control.audioVolumeUp(1.0f, 4));
                GameControl.control.bgmSource.pitch = 1f;
                break;
        }

        // Input is released only after the new scene and its music are in place.
        GameControl.control.buttonLock = false;

        yield return StartCoroutine (m_blackScreenCover.FadeOut());
    }

    public IEnumerator LoadFromTitle()
    {
        // Shows the title for at least m_minDuration, then replaces it with the menu; the music
        // starts at bgmSource's current volume with no fade.
        float endTime = Time.time + m_minDuration;
        while (Time.time < endTime)
        {
            yield return null;
        }
        yield return StartCoroutine(m_blackScreenCover.FadeIn());
        yield return SceneManager.LoadSceneAsync("MenuScreen", LoadSceneMode.Single);
        GameControl.control.bgmSource.clip = GameControl.control.bgm[0];
        GameControl.control.bgmSource.Play();
        yield return StartCoroutine(m_blackScreenCover.FadeOut());
    }

}
