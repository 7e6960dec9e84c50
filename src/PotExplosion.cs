using UnityEngine;

/// <summary>
/// The state of a rattling pot: ShakeIt rattles it until popState is set, which CookingPot does
/// when the lid pops.
/// </summary>
public class PotExplosion : MonoBehaviour
{
    public bool popState;
}
