/*
 * Half a second after spawnTarget, creates the prefab one unit above this point, turned 180° about
 * Y, and marks its MoveToAlt7 as not launched.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnPoint7 : MonoBehaviour, spawnPoint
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

        MoveToAlt7 objScript = currentModel.GetComponentInChildren<MoveToAlt7>();
        objScript.isLaunched = false;

        // For spID 0, 1 and 2, wpr1 and wpr2 both take the spID value; any other spID keeps the
        // prefab's values.
        switch (spID)
        {
            case 0: objScript.wpr1 = 0; objScript.wpr2 = 0; break;
            case 1: objScript.wpr1 = 1; objScript.wpr2 = 1; break;
            case 2: objScript.wpr1 = 2; objScript.wpr2 = 2; break;
        }
        currentModel.transform.rotation = Quaternion.Euler(0, 180.0f, 0);
    }
}
