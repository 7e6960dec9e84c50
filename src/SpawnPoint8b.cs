/*
 * Half a second after spawnTarget, creates the prefab one unit above this point and turns it 180°
 * about Y, without setting up any of its components.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnPoint8b : MonoBehaviour, spawnPoint
{
    public GameObject prefabObject;
    public int spID;

    public void spawnTarget()
    {
        StartCoroutine(spawnPrefab(0.5f));
    }

    IEnumerator spawnPrefab(float time)
    {
        yield return new WaitForSeconds(time);
        GameObject currentModel = Instantiate(prefabObject, transform.position + Vector3.up, Quaternion.identity);

        currentModel.transform.rotation = Quaternion.Euler(0, 180.0f, 0);
    }

}
