/*
 * Builds the level grid on Start, with one button per entry in ScreenManager's level list. Each
 * button uses the prefab for its level type, shows the short name and rating, and gets a click
 * handler only if unlocked or first. Buttons rely on a fixed child layout, and session entries are
 * read by the same index, so CurrentSessionData needs at least as many entries as the list.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LevelSelect : MonoBehaviour
{
    public Button[] levelButtonPrefab;
    private Button levelButton;
    public int levelCount;

    private SceneData levelData;
    private SaveData sessionData;

    private void Start()
    {
        levelCount = ScreenManager.control.levelList.Count;

        for (int i = 0; i < levelCount; i++)
        {
            // Copied each iteration because the lambda would otherwise capture the single loop
            // variable, and every button would pass levelCount + 1. j is the 1-based level number.
            int j = i + 1;

            levelData = ScreenManager.control.levelList[i];
            sessionData = GameControl.control.CurrentSessionData[i];

            int tLevelType = 0;
            // Types 1 and 2 pick prefabs 1 and 2; any other value uses prefab 0.
            switch (levelData.levelType)
            {
                case 2:
                    tLevelType = 2;
                    break;
                case 1:
                    tLevelType = 1;
                    break;
                case 0:
                    tLevelType = 0;
                    break;
                default:
                    tLevelType = 0;
                    break;
            }

            levelButton = Instantiate(levelButtonPrefab[tLevelType], gameObject.transform);

            // Setup Level Number
            levelButton.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<TMP_Text>().text = levelData.levelDisplayNameShort;
            if (levelData.levelDisplayNameShort.Length > 2)
            {
                levelButton.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<TMP_Text>().fontSize = 20;
            }

            // Setup Baskets on Each Button
            Image tRatingImage = levelButton.transform.GetChild(1).GetChild(0).GetComponent<Image>();
            // Rating out of 3 sets the fill, e.g. 2 gives about 0.67.
            tRatingImage.fillAmount = GameControl.control.CurrentSessionData[i].Rating / 3.0f;

            // Level 0 is always playable; locked buttons get no listener and keep the prefab's
            // look.
            if (sessionData.Unlocked || i == 0)
            {
                levelButton.GetComponent<Button>().onClick.AddListener(() => levelButtonOnClick(j));

                levelButton.transform.GetChild(0).GetComponent<Image>().color = new Color(0.78f, 1.00f, 1.00f, 0.78f);

                // Activate basket images
                levelButton.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);

                if (GameControl.control.CurrentSessionData[i].Rating > 0 || levelData.levelType > 0)
                {
                    levelButton.transform.GetChild(1).GetComponent<Image>().color = new Color(1.00f, 1.00f, 1.00f, 0f);
                }

                // Hide "Locked" icon
                levelButton.transform.GetChild(0).GetChild(1).GetComponent<Image>().enabled = false;
                // Enable button
                levelButton.transform.GetComponent<Button>().enabled = true;

                // Change next locked button to normal
                if (i != (levelCount - 1) )
                {
                    // An unlocked button whose next level is still locked is tinted green instead
                    // of cyan. The last level has no next entry and is skipped.
                    if ( !GameControl.control.CurrentSessionData[i + 1].Unlocked )
                    {
                        levelButton.transform.GetChild(0).GetComponent<Image>().color = new Color(0.78f, 1.00f, 0.78f, 0.78f);
                    }
                }
                
            }

        }
    }

    /// <summary>
    /// Locks input, resets time scale to 1 and loads the 1-based level number.
    /// </summary>
    void levelButtonOnClick(int level)
    {
        if (!GameControl.control.buttonLock)
        {
            Time.timeScale = 1.0f;
            GameControl.control.buttonLock = true;
            GameControl.control.buttonClick();
            ScreenManager.control.toTargetLevel(level);
        }
    }
}
