/*
 * Tilts a bowl back and forth on a timer, with sound and particles, until its SaladBowl_Explosion
 * reports popState.
 */
using UnityEngine;
using System.Collections;

public class ShakeIt2 : MonoBehaviour {

    // Variables
    Quaternion originalRotation;
    public float speed = 1f;
    public float tiltAngle = 10f;
    public float shakeStart = 2f;
    public float shakeFrequency = 5f;

    public AudioClip soundrattle;
    private AudioSource source;
    private ParticleSystem[] pSystem;
    private SaladBowl_Explosion BowlExplosionScript;

    // Use this for initialization
    void Start() {
        BowlExplosionScript = GetComponent<SaladBowl_Explosion>();
        source = GetComponent<AudioSource>();
        // pSystem[0] is used on every shake, so at least one particle system must exist on this
        // object or its children.
        pSystem = GetComponentsInChildren<ParticleSystem>();
        originalRotation = transform.rotation;

        // The first shake comes after shakeStart seconds, then one every shakeFrequency seconds;
        // Update cancels this once popState is set.
        InvokeRepeating("coroutineInvoker", shakeStart, shakeFrequency);
    }

    void Update() {
        if (BowlExplosionScript.popState) {
            CancelInvoke("coroutineInvoker");
        }
    }

    void coroutineInvoker() {
        StartCoroutine(shakeme());
    }

    IEnumerator shakeme() {
        float elapsedTime = 0f;

        Quaternion target = Quaternion.Euler(tiltAngle, 0, 0);

        if (!BowlExplosionScript.popState) {
            source.clip = soundrattle;
            source.Play();
            pSystem[0].Play();

            // Each half lasts speed / 2 seconds. The blend factor elapsedTime / (2 * speed) only
            // reaches about 0.25, but each frame blends from the current rotation, so the tilt
            // builds up over the phase.
            while (elapsedTime < speed / 2f) {
                transform.rotation = Quaternion.Lerp(transform.rotation, target, elapsedTime / speed / 2f);
                elapsedTime += Time.deltaTime;

                yield return new WaitForEndOfFrame();
            }

            target = Quaternion.Euler(-tiltAngle, 0, 0);
            elapsedTime = 0;

            while (elapsedTime < speed / 2f) {
                transform.rotation = Quaternion.Lerp(transform.rotation, target, elapsedTime / speed / 2f);
                elapsedTime += Time.deltaTime;

                yield return new WaitForEndOfFrame();
            }

            // Snaps back after both halves so shakes do not drift; a shake already running when
            // popState is set still finishes.
            transform.rotation = originalRotation;
        }
    }
}
