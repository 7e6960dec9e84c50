/*
 * Rattles an object on a frame counter, playing a sound once per cycle, until its PotExplosion
 * reports popState.
 */
using UnityEngine;

public class ShakeIt : MonoBehaviour {

    // Variables
    Vector3 originalPosition;
    public int frequency = 100;
    public float speed = 1f;
    public float tiltAngle = 1f;

    private int shakeState = 0;
    public AudioClip soundrattle;
    private AudioSource source;

    PotExplosion PotExplosionScript;

    // Use this for initialization
    void Start() {
        PotExplosionScript = GetComponent<PotExplosion>();
        source = GetComponent<AudioSource>();
        originalPosition = transform.position;
    }

    // Update is called once per frame
    void Update() {
        if (!PotExplosionScript.popState) {
            // Counts frames, not seconds. At frequency the rotation takes one Slerp step toward
            // the Y tilt and the clip plays, and the next frame resets the position and the
            // counter. With frequency 100 this repeats every 101 frames, and the rotation is never
            // reset.
            if (shakeState == frequency) {
                Quaternion target = Quaternion.Euler(0, tiltAngle, 0);
                transform.rotation = Quaternion.Slerp(transform.rotation, target, Time.deltaTime * speed);

                source.clip = soundrattle;
                source.Play();
            } else if (shakeState > frequency) {
                transform.position = originalPosition;
                shakeState = 0;
            }
            shakeState++;
        }
    }
}
