using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// One challenge event. eventStart and eventEnd are yyyyMMddHHmmss numbers; eventLevel is the
/// level-list index the event plays. The star thresholds are replaced at level start from
/// GameControl.eventTiers.
/// </summary>
[Serializable]
public class EventData
{
    public int eventId;
    public int eventLevel;
    public long eventStart;
    public long eventEnd;
    public string eventName;
    public string message;

    public float stageLevelMultiplier;
    public float stageLevelMultiplierMusic;
    public float timeStage;
    public int loadOut;
    public int life;
    public float agentSpeedOffset1;
    public float agentSpeedOffset2;

    public int star1;
    public int star2;
    public int star3;
}

/// <summary>
/// The current event list: the copy in the data folder, or the one shipped in Data/ until the
/// server gives a newer one.
/// </summary>
public class EventFile
{
    public List<EventData> EventDataList = new List<EventData>();

    const string fileName = "EventList.xml";

    public static EventFile Load()
    {
        string path = XmlDataFile.path(fileName);
        if (!File.Exists(path))
        {
            path = Path.Combine(AppContext.BaseDirectory, "Data", "EventList.xml");
        }

        Debug.Log("EventFile: loading " + path);
        return XmlDataFile.read<EventFile>(path);
    }

    public void Save()
    {
        XmlDataFile.write(this, fileName);
    }
}
