/*
 * Drops a prefab out of the sky at a random spot near this object whenever spawnTarget is called.
 * A particle effect appears ten units below the spot and a sound plays, then after a delay the
 * prefab is created, animated, flagged as launched and pushed downward with a spin. Each call
 * starts its own coroutine, so several drops can overlap. The shared Rigidbody and Animator fields
 * are filled and used within one step, so overlapping drops do not disturb each other.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Sky_Launcher : MonoBehaviour, spawnPoint
{
    private Vector3 popForce;
    public GameObject prefabObject;
    public GameObject prefabParticleFx;

    public AudioClip[] soundFx;
    private Rigidbody currentModelRB;
    private Animator currentModelAnim;

    private AudioSource[] aSource;

    void Start()
    {
        aSource = GetComponents<AudioSource>();
    }

    public void spawnTarget()
    {
        StartCoroutine(launchPrefab(1.0f));
    }

    IEnumerator launchPrefab(float time)
    {
        // Integer Random.Range excludes its maximum, so the offset is -20 to 19 on X and -10 to 29
        // on Z; a launcher at (0, 50, 0) drops between (-20, 50, -10) and (19, 50, 29).
        Vector3 thisPosition = transform.position + new Vector3(Random.Range(-20, 20), 0, Random.Range(-10, 30));
        GameObject fallFx = Instantiate(prefabParticleFx, thisPosition + new Vector3(0, -10, 0), Quaternion.Euler(90.0f, 0, 0));
        StartCoroutine(killFx(fallFx, 8.0f));
        yield return new WaitForSeconds(0.3f);
        // Only the first idle AudioSource is used; if every source is busy, this drop stays
        // silent.
        for (int a = 0; a < aSource.Length; a++)
        {
            if (!aSource[a].isPlaying)
            {
                aSource[a].pitch = Random.Range(0.8f, 1.2f);
                aSource[a].PlayOneShot(soundFx[Random.Range(0, soundFx.Length)]);
                break;
            }
        }
        yield return new WaitForSeconds(time);
        GameObject currentModel = Instantiate(prefabObject, thisPosition, Quaternion.identity);
        currentModelAnim = currentModel.GetComponentInChildren<Animator>();
        currentModelAnim.Play("Cannonball");

        MoveToAlt8 objScript8 = currentModel.GetComponentInChildren<MoveToAlt8>();
        MoveToAlt4 objScript4 = currentModel.GetComponentInChildren<MoveToAlt4>();
        // The prefab needs MoveToAlt8 on Level08 and MoveToAlt4 on other levels, as only that one
        // is flagged.
        if (GameControl.control.currentLevelName == "Level08") { objScript8.isLaunched = true; }
        else { objScript4.isLaunched = true; }

        popForce = new Vector3(0, -500, 0);
        currentModel.transform.rotation = Quaternion.Euler(0, 180.0f, 0);
        currentModelRB = currentModel.GetComponentInChildren<Rigidbody>();
        currentModelRB.AddForce(popForce);
        currentModelRB.AddTorque(transform.right * -500);
    }

    IEnumerator killFx(GameObject fx, float time)
    {
        yield return new WaitForSeconds(time);
        Destroy(fx);
    }
}
