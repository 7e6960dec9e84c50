using System.Collections;
using UnityEngine;

/// <summary>
/// The iris mask over the level: it opens by growing.
/// </summary>
public class Canvas_Mask : MonoBehaviour
{
    public static Canvas_Mask mask;

    void Awake()
    {
        mask = this;
    }

    /// <summary>
    /// Grows the mask from its current scale to size over secs seconds.
    /// </summary>
    public IEnumerator IncreaseSizeNew(float size, float secs)
    {
        Vector3 startScale = transform.localScale;
        Vector3 endScale = new Vector3(size, size, size);
        for (float t = 0f; t < secs; t += Time.deltaTime)
        {
            transform.localScale = Vector3.Lerp(startScale, endScale, t / secs);
            yield return null;
        }
        transform.localScale = endScale;
    }
}
