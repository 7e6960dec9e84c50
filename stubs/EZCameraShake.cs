// Stand-in for EZ Camera Shake (a third-party asset that no registry serves): a small working
// replacement that shakes the transform it sits on and puts it back.
using System.Collections;
using UnityEngine;

namespace EZCameraShake
{
    public class CameraShaker : MonoBehaviour
    {
        public static CameraShaker Instance;

        void Awake() { Instance = this; }

        /// <summary>Shakes for fadeInTime + fadeOutTime seconds, strongest between the two, by up to
        /// magnitude × 0.1 units, changing direction roughness times a second.</summary>
        public void ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime) =>
            StartCoroutine(Shake(magnitude, roughness, fadeInTime, fadeOutTime));

        IEnumerator Shake(float magnitude, float roughness, float fadeIn, float fadeOut)
        {
            Vector3 rest = transform.localPosition;
            float t = 0f, total = fadeIn + fadeOut;
            while (t < total)
            {
                float strength = magnitude * 0.1f * (t < fadeIn ? t / fadeIn : (total - t) / fadeOut);
                float phase = t * roughness * 6.2831853f;
                transform.localPosition = rest + new Vector3(Mathf.Sin(phase), Mathf.Cos(phase * 1.3f), 0f) * strength;
                yield return null;
                t += Time.deltaTime;
            }
            transform.localPosition = rest;
        }
    }
}
