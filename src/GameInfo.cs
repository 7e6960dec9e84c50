using UnityEngine;
using MyValues;

public class GameInfo : MonoBehaviour {

    /// <summary>
    /// The build label sits 25 pixels above the bottom edge, so it follows any screen height.
    /// </summary>
    void OnGUI()
        {
        GUIStyle Testing = new GUIStyle();
        Testing.fontSize = 16;
        Testing.normal.textColor = Color.white;
        int screenHeight = Screen.height;
        GUI.Label(new Rect(5, screenHeight - 25, 100, 20), "Build: " + Application.version, Testing);
    }

}
