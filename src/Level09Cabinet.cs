using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Level09Cabinet : MonoBehaviour
{
    public GameObject prefab1, boomObj;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Explodes the cabinet and releases prefab1 half a unit to its left.
    /// </summary>
    public void StartCabinetSpawn() // To trigger in update
    {
        boomObj.GetComponent<ExplosiveScript>().myExplosion();

        Instantiate(prefab1, transform.position + new Vector3(-0.5f, 0, 0), Quaternion.identity);
    }

    /// <summary>
    /// Polls every half second until gameStatus is 1, then opens the cabinet once.
    /// </summary>
    IEnumerator CheckStatus()
    {
        yield return new WaitForSeconds(.5f);

        if (GameControl.control.gameStatus == 1)
        {
            StartCabinetSpawn();
        }
        else
        {
            StartCoroutine(CheckStatus());
        }
    }
}
