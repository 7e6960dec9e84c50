/*
 * Half a second after spawnTarget, creates the prefab one unit above this point and turns it 180°
 * about Y. It marks the prefab's MoveToAlt8 as not launched and picks its wpr1 and wpr2 pair from
 * spID.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnPoint8a : MonoBehaviour, spawnPoint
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

        MoveToAlt8 objScript = currentModel.GetComponentInChildren<MoveToAlt8>();
        objScript.isLaunched = false;

        // Six spIDs, 0 through 5, are mapped; for example spID 2 gives wpr1 1 and wpr2 4, and an
        // unmapped spID keeps the prefab's values.
        switch (spID)
        {
            case 0: objScript.wpr1 = 0; objScript.wpr2 = 2; break;
            case 1: objScript.wpr1 = 2; objScript.wpr2 = 2; break;
            case 2: objScript.wpr1 = 1; objScript.wpr2 = 4; break;
            case 3: objScript.wpr1 = 3; objScript.wpr2 = 5; break;
            case 4: objScript.wpr1 = 6; objScript.wpr2 = 6; break;
            case 5: objScript.wpr1 = 7; objScript.wpr2 = 7; break;
        }

        currentModel.transform.rotation = Quaternion.Euler(0, 180.0f, 0);
    }
}
