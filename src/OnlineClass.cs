using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Talks to the game's server at serverUrl (set on the component): the current event, the event's
/// high scores and tiers, and the results posted after each level and each event run. With
/// useOfflineData it uses the local files instead (EventFile, HighscoreFile) and posts nothing.
/// </summary>
public class OnlineClass : MonoBehaviour
{
    public static OnlineClass control;

    public bool useOfflineData = true;
    public string serverUrl = string.Empty;

    /// <summary>
    /// Sits on the persistent GameControl object, so the first instance serves every scene.
    /// </summary>
    void Awake()
    {
        if (control == null)
        {
            control = this;
        }
    }

    /// <summary>
    /// Fetches the current event into GameControl.EventSessionData and the EventFile. A new event id
    /// resets the attempts and is recorded as eventLastId.
    /// </summary>
    public IEnumerator WWWGetEventData()
    {
        WWW www = new WWW(serverUrl + "event");
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("OnlineClass: event not fetched: " + www.error);
            yield break;
        }

        EventFile eventFile = (EventFile)new XmlSerializer(typeof(EventFile)).Deserialize(new StringReader(www.text));
        eventFile.Save();
        GameControl.control.EventSessionData.Clear();
        GameControl.control.EventSessionData.AddRange(eventFile.EventDataList);

        if (eventFile.EventDataList.Count > 0 && eventFile.EventDataList[0].eventId != GameControl.control.eventLastId)
        {
            GameControl.control.resetEventData();
            GameControl.control.eventLastId = eventFile.EventDataList[0].eventId;
            SaveFile save = SaveFile.Load(false, false);
            save.eventLastId = GameControl.control.eventLastId;
            save.Save();
        }
    }

    /// <summary>
    /// Fills GameControl.eventHighscores, best first, and eventTiers: online both come from the
    /// server, offline the scores come from the HighscoreFile and the tiers from CalculateTiers.
    /// </summary>
    public IEnumerator WWWGetEventHighscores()
    {
        List<int> scores = GameControl.control.eventHighscores;
        scores.Clear();
        if (useOfflineData)
        {
            foreach (HighscoreData highscore in HighscoreFile.Load().HighscoreDataList)
            {
                scores.Add(highscore.score);
            }
            scores.Sort();
            scores.Reverse();
            CalculateTiers();
            yield break;
        }

        WWW www = new WWW(serverUrl + "highscores?eventId=" + GameControl.control.eventLastId);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("OnlineClass: high scores not fetched: " + www.error);
            yield break;
        }

        // Two lines: the scores, best first, then the nine tier scores, tier 1 first.
        string[] lines = www.text.Split('\n');
        foreach (string score in lines[0].Split(' ', System.StringSplitOptions.RemoveEmptyEntries))
        {
            scores.Add(int.Parse(score));
        }
        string[] tiers = lines[1].Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < GameControl.control.eventTiers.Length; i++)
        {
            GameControl.control.eventTiers[i] = int.Parse(tiers[i]);
        }
    }

    /// <summary>
    /// Sets eventTiers[0..8] from eventHighscores (best first), as the server does: tier k needs the
    /// score at the k-th tenth of the list, rounded up. Without scores every tier is 0.
    /// </summary>
    public void CalculateTiers()
    {
        List<int> scores = GameControl.control.eventHighscores;
        int[] tiers = GameControl.control.eventTiers;
        for (int i = 0; i < tiers.Length; i++)
        {
            tiers[i] = scores.Count == 0 ? 0 : scores[((i + 1) * scores.Count - 1) / 10];
        }
    }

    /// <summary>
    /// Sets GameControl.eventRank from eventHighscore against the tiers: 1 is the best and 10 is below
    /// every tier; 0 while there is no score yet. Returns the rank as text.
    /// </summary>
    public string getTierRanking()
    {
        int rank = 0;
        if (GameControl.control.eventHighscore > 0)
        {
            rank = 1;
            while (rank <= GameControl.control.eventTiers.Length && GameControl.control.eventHighscore < GameControl.control.eventTiers[rank - 1])
            {
                rank++;
            }
        }
        GameControl.control.eventRank = rank;
        return rank == 0 ? "-" : "Tier " + rank;
    }

    /// <summary>
    /// Posts the session record of the level at this index of the level list.
    /// </summary>
    public void WWWSendSessionForm(int level)
    {
        if (useOfflineData)
        {
            return;
        }
        SaveData data = GameControl.control.CurrentSessionData[level];
        WWWForm form = playerForm();
        form.AddField("level", level);
        form.AddField("levelSceneName", data.levelSceneName);
        form.AddField("rating", data.Rating);
        form.AddField("KOScore", Mathf.RoundToInt(data.KOScore));
        form.AddField("chaosScore", Mathf.RoundToInt(data.ChaosScore));
        form.AddField("time", Mathf.RoundToInt(data.Time));
        form.AddField("attempts", data.levelAttempts);
        StartCoroutine(post("session", form));
    }

    /// <summary>
    /// Posts the player's event high score.
    /// </summary>
    public void WWWSendEventForm()
    {
        if (useOfflineData)
        {
            return;
        }
        WWWForm form = playerForm();
        form.AddField("eventId", GameControl.control.eventLastId);
        form.AddField("score", GameControl.control.eventHighscore);
        StartCoroutine(post("eventscore", form));
    }

    WWWForm playerForm()
    {
        WWWForm form = new WWWForm();
        form.AddField("playerName", GameControl.control.playerName);
        form.AddField("deviceId", GameControl.control.idDevice);
        return form;
    }

    IEnumerator post(string path, WWWForm form)
    {
        WWW www = new WWW(serverUrl + path, form);
        yield return www;
        Debug.Log("OnlineClass: " + path + " " + (string.IsNullOrEmpty(www.error) ? "sent" : "not sent: " + www.error));
    }
}
