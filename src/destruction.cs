using UnityEngine;

/// <summary>
/// A breakable object; its pieces are children carrying Obj_OnHit2, which pass their hits here. The
/// first launcher hit breaks it apart, freeing the pieces' bodies, and scores once.
/// </summary>
public class destruction : MonoBehaviour
{
    public string scoreKey = "basic_object";
    public AudioClip breakSound;

    bool broken;

    public void OnCollisionEnter(Collision collision)
    {
        if (broken || !collision.gameObject.CompareTag("LauncherObject"))
        {
            return;
        }
        broken = true;

        foreach (Rigidbody piece in GetComponentsInChildren<Rigidbody>())
        {
            piece.isKinematic = false;
            piece.useGravity = true;
        }

        GameControl.control.playerHitType[1]++;
        GameControl.control.increaseScore(scoreKey, true);
        if (breakSound)
        {
            SoundControl.control.playSoundFX(breakSound, 1);
        }
    }
}
