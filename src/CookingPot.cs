using UnityEngine;

/// <summary>
/// The pot on the stove: popping the lid sets popState, so ShakeIt stops rattling, and sets off the
/// pot's ExplosiveScript, which throws the lid.
/// </summary>
public class CookingPot : MonoBehaviour
{
    public void CookingPot_PopLid()
    {
        Debug.Log("Cooking Pot Lid Pop");
        GetComponent<PotExplosion>().popState = true;
        GetComponent<ExplosiveScript>().activateExplosion = true;
    }
}
