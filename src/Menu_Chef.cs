using UnityEngine;

/// <summary>
/// The chef on the menu screen. It wears the saved logo when the menu opens; Menu_CodeInput sends
/// "SetApron" with the logo a code unlocked.
/// </summary>
public class Menu_Chef : MonoBehaviour
{
    public Renderer apron;
    public Material[] apronLogos; // one per logo; 0 = none, otherwise apron index + 1

    void Start()
    {
        SetApron(GameControl.control.customChefApronLogo);
    }

    public void SetApron(int logo)
    {
        Debug.Log("Menu chef apron logo " + logo);
        apron.material = apronLogos[logo];
    }
}
