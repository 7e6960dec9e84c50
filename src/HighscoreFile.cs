using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Event scores kept on this device for offline play, an XML file in the data folder.
/// </summary>
public class HighscoreFile
{
    public List<HighscoreData> HighscoreDataList = new List<HighscoreData>();

    const string fileName = "HighscoreList.xml";

    /// <summary>
    /// An empty list when there is no file yet.
    /// </summary>
    public static HighscoreFile Load()
    {
        string path = XmlDataFile.path(fileName);
        if (!File.Exists(path))
        {
            Debug.Log("HighscoreFile: no file, new list");
            return new HighscoreFile();
        }

        return XmlDataFile.read<HighscoreFile>(path);
    }

    public void Save()
    {
        XmlDataFile.write(this, fileName);
    }
}
