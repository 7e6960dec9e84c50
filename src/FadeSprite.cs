using System.Collections;
using UnityEngine;

/// <summary>
/// The black cover over the screen. FadeIn darkens it to opaque and FadeOut clears it, each over
/// fadeTime seconds of real time, so a transition also works while the game is paused.
/// </summary>
public class FadeSprite : MonoBehaviour
{
    public float fadeTime = 0.5f;

    SpriteRenderer cover;

    void Awake()
    {
        cover = GetComponent<SpriteRenderer>();
    }

    public IEnumerator FadeIn()
    {
        return fade(0f, 1f);
    }

    public IEnumerator FadeOut()
    {
        return fade(1f, 0f);
    }

    IEnumerator fade(float from, float to)
    {
        for (float t = 0f; t < fadeTime; t += Time.unscaledDeltaTime)
        {
            cover.color = new Color(0f, 0f, 0f, Mathf.Lerp(from, to, t / fadeTime));
            yield return null;
        }
        cover.color = new Color(0f, 0f, 0f, to);
    }
}
