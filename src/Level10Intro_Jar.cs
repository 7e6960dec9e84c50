/*
 * Breaks a jar the first time it touches an object tagged Floor, then plays a short intro
 * animation of qqKittyObject that leads into the level. The floor collision swaps the intact jar
 * for its chunk pieces, flings the chunks, reparents qqKittyObject and starts setupQQKitty. That
 * coroutine runs the position and scale coroutines alongside its own rotation. When the rotation
 * ends, it starts startLevel, which plays a sound and then calls startLevel on LevelControl's
 * Level10Control component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Level10Intro_Jar : MonoBehaviour
{
    /// <summary>
    /// Set on the first floor hit so that later collisions cannot break the jar again.
    /// </summary>
    bool thisBroken;

    public GameObject[] Chunks;
    public GameObject[] HidingObjs;
    public AudioClip breakFX;
    public Transform parentTransform;
    public GameObject qqKittyObject;
    public GameObject LevelControl;
    public float startLevelDelay = 6f;

    public float ExplosionForce = 200f;
    public float ChunksRotation = 20f;

    AudioSource aSource;
    public AudioClip qqSadFX;

    // Use this for initialization
    void Start()
    {
        aSource = GetComponent<AudioSource>();
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Floor") && !thisBroken)
        {
            thisBroken = true;
            aSource.PlayOneShot(breakFX);
            // Making the jar kinematic and disabling its collider stop it from moving or colliding
            // once the chunks take over.
            GetComponent<Rigidbody>().isKinematic = true;
            GetComponent<CapsuleCollider>().enabled = false;

            if (HidingObjs.Length > 0)
            {
                foreach (GameObject hidObj in HidingObjs)
                {
                    hidObj.SetActive(false);
                }
            }

            foreach (GameObject chunk in Chunks)
            {
                chunk.SetActive(true);
                // Pushes each chunk along its own local backward axis. Each torque factor is
                // random in -5..5, so with ChunksRotation 20 each axis gets up to ±100.
                chunk.GetComponent<Rigidbody>().AddRelativeForce(Vector3.forward * -ExplosionForce);
                chunk.GetComponent<Rigidbody>().AddRelativeTorque(Vector3.forward * -ChunksRotation * Random.Range(-5f, 5f));
                chunk.GetComponent<Rigidbody>().AddRelativeTorque(Vector3.right * -ChunksRotation * Random.Range(-5f, 5f));

            }

            qqKittyObject.transform.parent = parentTransform.transform;

            StartCoroutine(setupQQKitty());
        }
    }

    IEnumerator setupQQKitty()
    {
        float speed = 1f;
        float timeScale = 0.6f;
        Quaternion initialRotation = qqKittyObject.transform.rotation;
        Quaternion targetRotation = Quaternion.Euler(0, 140, 0);

        StartCoroutine(setupQQKittyPosition());
        StartCoroutine(setupQQKittyScale());

        // Because timeScale starts at 0.6, the rotation begins 60% of the way to the target and
        // ends once timeScale passes 1, about 0.4 s later at speed 1. Slerp clamps t, so the last
        // step lands on the target.
        while (timeScale <= speed)
        {
            timeScale += Time.deltaTime / speed;
            qqKittyObject.transform.rotation = Quaternion.Slerp(initialRotation, targetRotation, timeScale);
            yield return null;
        }

        StartCoroutine(startLevel());

    }

    IEnumerator setupQQKittyPosition()
    {
        float speed = 1f;
        float timeScale = 0.6f;
        Vector3 initialPosition = qqKittyObject.transform.position;
        Vector3 targetPosition = new Vector3(-25, 0, -20);

        while (timeScale <= speed)
        {
            timeScale += Time.deltaTime / speed;
            qqKittyObject.transform.position = Vector3.Lerp(initialPosition, targetPosition, timeScale);
            yield return null;
        }
    }

    IEnumerator setupQQKittyScale()
    {
        float speed = 1f;
        // Scale starts halfway, so this loop runs about 0.5 s, and the assignment after it snaps
        // to the exact target.
        float timeScale = 0.5f;
        Vector3 initialScale = qqKittyObject.transform.localScale;
        Vector3 targetScale = new Vector3(80, 80, 80);

        while (timeScale <= speed)
        {
            timeScale += Time.deltaTime / speed;
            qqKittyObject.transform.localScale = Vector3.Lerp(initialScale, targetScale, timeScale);
            yield return null;
        }
        qqKittyObject.transform.localScale = targetScale;
    }

    IEnumerator startLevel()
    {
        // With the default of 6, this waits 4 s, plays the sad clip, and then waits 2 s. The level
        // therefore starts startLevelDelay seconds after the rotation ends.
        yield return new WaitForSeconds(startLevelDelay - 2f);
        aSource.pitch = 1.1f;
        aSource.PlayOneShot(qqSadFX);
        yield return new WaitForSeconds(2);
        LevelControl.GetComponent<Level10Control>().startLevel();
    }
}
