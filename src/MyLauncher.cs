using UnityEngine;

/// <summary>
/// The food launcher; shotType is the shot currently selected.
/// </summary>
public class MyLauncher : MonoBehaviour
{
    public enum shotSelect { shotNone }

    public static shotSelect shotType = shotSelect.shotNone;
}
