/*
 * Declares serializable data holders for level settings, a player's event score and a highscore
 * record, and lets SceneData print its fields for inspection.
 */
using System;
using System.Reflection;
using System.Xml.Serialization;
using JetBrains.Annotations;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;
using UnityEngine.UI;

[Serializable]
public class SceneData
{
    [XmlAttribute("level")]
    public int Level = 0;
    public int levelType;
    public String levelSceneName;
    public String levelDisplayName;
    public String levelDisplayNameShort;
    public int levelMaxScore;
    public int scoreTier1;
    public int scoreTier2;
    public int scoreTier3;

    /// <summary>
    /// Builds the text by reflection over the public fields, so any public field added later is
    /// included; each appears as "(name=value) " with a trailing space, for example "(Level=3) ".
    /// </summary>
    public string getValues()
    {
        FieldInfo[] myFields = this.GetType().GetFields();
        string str = String.Empty;

        foreach (FieldInfo field in myFields)
        {
            str += "(" + field.Name + "=" + field.GetValue(this) + ") ";
        }
        return str;
    }
}

[Serializable]
public class SaveData2
{
    public string PlayerName;
    public int eventHighScore;
}

[System.Serializable]
public class HighscoreData
{
    public int score;
    public float time;
    public int ko;
    public int attack;
    public double date;
}
