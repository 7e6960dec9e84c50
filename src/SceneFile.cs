using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// The level list shipped in Data/SceneList.xml, handed to ScreenManager as a TextAsset.
/// </summary>
public class SceneFile
{
    public List<SceneData> SceneDataList = new List<SceneData>();

    public static SceneFile Load(TextAsset asset)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(SceneFile));
        using (StringReader reader = new StringReader(asset.text))
        {
            SceneFile file = (SceneFile)serializer.Deserialize(reader);
            Debug.Log("SceneFile: " + file.SceneDataList.Count + " levels");
            return file;
        }
    }
}
