/*
 * Drops a batch of prefab objects from above the first time an object tagged Tom enters this
 * trigger, and can later make the trigger volume and the ceiling solid.
 */
using UnityEngine;

public class Level09CeilingSpawn : MonoBehaviour
{
    public GameObject prefabObject;
    public Vector2 dropRangeX, dropRangeZ;
    private Vector3 spawnPosition;

    public GameObject ceilingObject;

    public int dropCount = 5;
    public bool triggerActive = true;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Tom") && triggerActive)
        {
            // Cleared before spawning, so later entries drop nothing while triggerActive stays
            // false.
            triggerActive = false;
            for (int i = 0; i < dropCount; ++i)
            {
                spawnDrop();
            }
        }
    }

    public void spawnDrop()
    {
        // Each drop sits 10 units above this object, offset by a random x within dropRangeX and a
        // random z within dropRangeZ.
        spawnPosition = transform.position + new Vector3(Random.Range(dropRangeX.x, dropRangeX.y), 10.0f, Random.Range(dropRangeZ.x, dropRangeZ.y));

        Instantiate(prefabObject, spawnPosition, Quaternion.identity);
    }

    public void deactivateTrigger()
    {
        // quick fix, turn off trigger
        GetComponent<BoxCollider>().isTrigger = false;

        ceilingObject.GetComponent<MeshCollider>().enabled = true;
    }
}
