using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Level10Cabinet : MonoBehaviour
{
    public GameObject prefab1, boomObj;

    // Start is called before the first frame update
    void Start()
    {
        // Polling begins as soon as the cabinet exists, so it opens half a second after gameStatus
        // first reads 5 (the walk under way) on a check.
        StartCoroutine(CheckStatus());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void StartCabinetSpawn() // To trigger in update
    {
        boomObj.GetComponent<ExplosiveScript>().myExplosion();

        // Releases prefab1 half a unit to the cabinet's left.
        Instantiate(prefab1, transform.position + new Vector3(-0.5f, 0, 0), Quaternion.identity);
    }

    IEnumerator CheckStatus()
    {
        yield return new WaitForSeconds(.5f);

        if (GameControl.control.gameStatus == 5)
        {
            StartCabinetSpawn();
        }
        else
        {
            StartCoroutine(CheckStatus());
        }
    }
}
