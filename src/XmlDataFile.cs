using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Reads and writes the game's XML files; a bare file name is kept in the data folder
/// (Application.persistentDataPath).
/// </summary>
public static class XmlDataFile
{
    public static string path(string fileName)
    {
        return Path.Combine(Application.persistentDataPath, fileName);
    }

    public static T read<T>(string filePath)
    {
        using (FileStream stream = new FileStream(filePath, FileMode.Open))
        {
            return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }
    }

    public static void write<T>(T data, string fileName)
    {
        using (FileStream stream = new FileStream(path(fileName), FileMode.Create))
        {
            new XmlSerializer(typeof(T)).Serialize(stream, data);
        }
        Debug.Log(typeof(T).Name + ": saved " + path(fileName));
    }
}
