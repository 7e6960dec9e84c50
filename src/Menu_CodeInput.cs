/*
 * Handles a code entry box. A submission that is trimmed, non-empty and different from the
 * starting text is matched case-insensitively against fixed codes. Six codes unlock an apron and
 * save it as the chosen logo. Others delete all PlayerPrefs, reset the save data or unlock every
 * level. Anything else shows a rejection.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;

public class Menu_CodeInput : MonoBehaviour
{
    public TMP_Text codeInput_ReturnMessage;
    public TMP_InputField codeInput_InputField;
    private string originalText;
    public GameObject apronObject;
    private static Dictionary<string, int> lv;

    void Start()
    {
        // Stored so that submitting the untouched starting text only clears the message.
        originalText = codeInput_InputField.text.Trim();
    }


    /**
     * Check to see if code is a valid code
     **/
    public void CodeInput_SubmitCodeInput()
    {
        string codeSubmission = codeInput_InputField.text.Trim();
        GameControl.control.buttonClick();
        if (codeSubmission != originalText && codeSubmission.Length > 0)
        {
            CodeInput_ValidateCode(codeSubmission);
        } else
        {
            codeInput_ReturnMessage.text = string.Empty;
        }
    }

    /**
     * Clear the input box
     **/
    public void CodeInput_ClearInputText()
    {
        codeInput_InputField.text = string.Empty;
    }

    /**
     * Verify the code and trigger return progress message
     **/
    private void CodeInput_ValidateCode(string codeSubmission)
    {
        // Trim and lower the code submission
        codeSubmission = codeSubmission.Trim().ToLower();

        string tMessage;
        switch (codeSubmission)
        {
            // The six apron codes map to indices 0 to 5 in order.
            case "lovesalad":
                tMessage = "Thanks for your support of SaladHunt!";
                SetSaveApron(0);
                break;
            case "paxtex":
                tMessage = "PAX South!";
                SetSaveApron(1);
                break;
            case "taiwanone":
                tMessage = "Taipei Game Show!";
                SetSaveApron(2);
                break;
            case "minefaire":
                tMessage = "Minefaire!";
                SetSaveApron(3);
                break;
            case "saladxsw":
                tMessage = "SXSW!";
                SetSaveApron(4);
                break;
            case "paxbos":
                tMessage = "PAX East!";
                SetSaveApron(5);
                break;
            case "_playerreset":
                tMessage = "PlayerPref Reset";
                PlayerPrefs.DeleteAll();
                break;
            case "_savereset":
                tMessage = "Save Reset";
                resetSaveData();
                break;
            case "_unlockall":
                tMessage = "Levels Unlocked";
                unlockAllLevels();
                break;
            default:
                tMessage = "NOPE";
                break;
        }

        // Show the message
        codeInput_ReturnMessage.text = tMessage;
    }

    /// <summary>
    /// chefAprons must have more than apron entries. The whole in-memory array is copied into the
    /// save file, and the logo is stored as apron + 1, e.g. index 2 saves 3; resetSaveData sets it
    /// back to 0.
    /// </summary>
    private void SetSaveApron(int apron = 0)
    {
        GameControl.control.chefAprons[apron] = true;
        SaveFile tSaveFile = SaveFile.Load(false);
        tSaveFile.chefAprons = new bool[GameControl.control.chefAprons.Length];
        for (int i = 0; i < GameControl.control.chefAprons.Length; i++)
        {
            tSaveFile.chefAprons[i] = GameControl.control.chefAprons[i];
        }

        GameControl.control.customChefApronLogo = apron + 1;
        tSaveFile.customChefApronLogo = apron + 1;
        tSaveFile.Save();

        apronObject.SendMessage("SetApron", apron + 1);
    }

    /// <summary>
    /// Clears the session list and refills it and the apron flags from SaveFile.Load(true, true).
    /// </summary>
    public void resetSaveData() {
        GameControl.control.CurrentSessionData.Clear();
        SaveFile tSaveFile = SaveFile.Load(true, true);
        GameControl.control.CurrentSessionData.AddRange(tSaveFile.SaveDataList);
        GameControl.control.chefAprons = new bool[tSaveFile.chefAprons.Length];
        for (int i = 0; i < tSaveFile.chefAprons.Length; i++)
        {
            GameControl.control.chefAprons[i] = tSaveFile.chefAprons[i];
        }
        GameControl.control.customChefApronLogo = 0;

    }

    /// <summary>
    /// Each save file entry is overwritten by the session entry at the same index. Entries beyond
    /// the file's count are not added.
    /// </summary>
    public void unlockAllLevels()
    {
        for (int i=0;i<GameControl.control.CurrentSessionData.Count; i++)
        {
            GameControl.control.CurrentSessionData[i].Unlocked = true;
        }
        SaveFile tSaveFile = SaveFile.Load(false);
        for (int i = 0; i < tSaveFile.SaveDataList.Count; i++)
        {
            tSaveFile.SaveDataList[i] = GameControl.control.CurrentSessionData[i];
        }
        tSaveFile.Save();
    }

}
