using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns the prefab untouched; the prefab's own scripts decide its movement.
/// </summary>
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
        Vector3 thisPosition = transform.position + Vector3.up;
        GameObject currentModel = Instantiate(prefabObject, thisPosition, Quaternion.identity);

        // Turned 180 degrees about Y, like the other spawners' targets.
        currentModel.transform.rotation = Quaternion.Euler(0, 180.0f, 0);
    }

}
