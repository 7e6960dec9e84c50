/*
 * Plays the assigned sound effect once each time a collider named Sign enters this trigger.
 */
using UnityEngine;

public class TargetBase : MonoBehaviour
{
    private AudioSource aSource;
    public AudioClip soundFX;

    void Start()
    {
        aSource = GetComponent<AudioSource>();
    }

    private void OnTriggerEnter(Collider collider)
    {
        // Matches the exact object name, so renamed objects trigger no sound.
        if (collider.name == "Sign")
        {
           aSource.PlayOneShot(soundFX);
        }
    }
}
