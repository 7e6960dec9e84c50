/*
 * Half a second after spawnTarget, creates the prefab one unit above this point and turns it 180°
 * about Y. It marks the prefab's MoveToAlt4 as not launched and sets its wpr1 and wpr2 from spID.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnPoint : MonoBehaviour, spawnPoint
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

        MoveToAlt4 objScript = currentModel.GetComponentInChildren<MoveToAlt4>();
        objScript.isLaunched = false;

        // An spID other than 0, 1 or 2 leaves the prefab's own wpr1 and wpr2 values.
        switch (spID)
        {
            case 0: objScript.wpr1 = 0; objScript.wpr2 = 2; break;
            case 1: objScript.wpr1 = 2; objScript.wpr2 = 2; break;
            case 2: objScript.wpr1 = 3; objScript.wpr2 = 5; break;
        }

        currentModel.transform.rotation = Quaternion.Euler(0, 180.0f, 0);
    }
}
