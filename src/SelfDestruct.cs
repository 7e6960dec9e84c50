using UnityEngine;

/// <summary>
/// Removes the object once it falls below y = -10 in world space, checked every frame.
/// </summary>
public class SelfDestruct : MonoBehaviour {
    // Update is called once per frame
    void Update() {
        if (transform.position.y < -10f) {
            Destroy(gameObject);
        }
    }
}
