using UnityEngine;

/// <summary>
/// The chef on the menu screen. Menu_CodeInput sends "SetApron" with the logo a code unlocked.
/// </summary>
public class Menu_Chef : MonoBehaviour
{
    public Renderer apron;
    public Material[] apronLogos; // one per logo; 0 = none, otherwise apron index + 1

    public void SetApron(int logo)
    {
        Debug.Log("Menu chef apron logo " + logo);
        apron.material = apronLogos[logo];
    }
}
