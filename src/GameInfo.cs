/*
 * Draws the app's build version in white 16-point text near the bottom-left corner on each GUI
 * pass.
 */
using UnityEngine;
using MyValues;

public class GameInfo : MonoBehaviour {

    void OnGUI()
        {
        GUIStyle style = new GUIStyle();
        style.fontSize = 16;
        style.normal.textColor = Color.white;
        GUI.Label(new Rect(5, Screen.height - 25, 100, 20), "Build: " + Application.version, style);
    }

}
