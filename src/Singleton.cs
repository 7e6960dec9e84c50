using UnityEngine;

/// <summary>
/// Inherit from this class in order to create a singleton.
/// </summary>
/// <typeparam name="T"> A monobehaviour you would like to turn into a single universal instance.</typeparam>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{

    #region PUBLIC_VARIABLES
    /// <summary>
    /// The instance is searched for on first access, so no registration in Awake is needed.
    /// </summary>
    public static T instance
    {
        get
        {
            // The lookup runs only while no instance is cached, and it finds only active objects,
            // so it stays null until one exists.
            if (s_instance == null)
            {
                s_instance = (T)FindObjectOfType(typeof(T));
            }
            return s_instance;
        }
    }
    #endregion

    #region PROTECTED_VARIABLES
    protected static T s_instance;
    #endregion
}
