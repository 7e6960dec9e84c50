/*
 * Plays interface and effect sounds through the AudioSources on one object, addressed by index as
 * layers. The static control field exposes the first instance to awake. The clip-swapping calls
 * cut off whatever that layer was playing, while the one-shot call layers over it.
 */
using UnityEngine;

public class SoundControl : MonoBehaviour
{
    public static SoundControl control = null;
    private AudioSource[] aSource;

    void Awake()
    {
        aSource = GetComponents<AudioSource>();
        if (control == null) { control = this; }
        else if (control != this){}
    }

    public void buttonClick()
    {
        aSource[0].Play();
    }

    /// <summary>
    /// audioLayer must be below the number of AudioSources on this object; layer 0 is the one
    /// buttonClick uses.
    /// </summary>
    public void playSoundFX(AudioClip soundclip, int audioLayer = 1)
    {
        aSource[audioLayer].clip = soundclip;
        aSource[audioLayer].Play();
    }

    public void playRandomSoundFX(AudioClip[] soundclips, int audioLayer = 1)
    {
        int randomAudioIndex = Random.Range(0, soundclips.Length);
        aSource[audioLayer].clip = soundclips[randomAudioIndex];
        aSource[audioLayer].Play();
    }

    /// <summary>
    /// The volume and pitch set here stay on that source, so later plain calls on the same layer
    /// inherit them.
    /// </summary>
    public void playAdjustedSoundFX(AudioClip soundclip, int audioLayer = 2, float audioVolume = 1.0f, float audioPitch = 1.0f)
    {
        aSource[audioLayer].volume = audioVolume;
        aSource[audioLayer].pitch = audioPitch;
        aSource[audioLayer].clip = soundclip;
        aSource[audioLayer].Play();
    }

    public void setLayer2Pitch(float pitch)
    {
        aSource[2].pitch = pitch;
    }

    public void playAdjustedPlayOneShot(AudioClip soundclip, int audioLayer = 2, float audioVolume = 1.0f, float audioPitch = 1.0f)
    {
        aSource[audioLayer].volume = audioVolume;
        aSource[audioLayer].pitch = audioPitch;
        aSource[audioLayer].PlayOneShot(soundclip);
    }


}
