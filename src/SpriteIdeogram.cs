/*
 * Makes a sprite pop in by growing its height from zero to its original Y scale over a quarter
 * second. It keeps the sprite turned toward the main camera every frame and can fade it out on
 * request through runFade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpriteIdeogram : MonoBehaviour
{
    private SpriteRenderer sprite;
    private float originalY;

    void Start()
    {
        sprite = GetComponent<SpriteRenderer>();
        // The original height is saved before it is flattened, because the grow step needs it as
        // its target.
        originalY = transform.localScale.y;
        transform.localScale = new Vector3(transform.localScale.x, 0, transform.localScale.z);
        StartCoroutine(spriteExpand(0.25f, 0.0f));
    }

    private void Update()
    {
        transform.LookAt(Camera.main.transform.position, Vector3.up);
    }

    IEnumerator spriteExpand(float totalTime, float timeDelay)
    {
        yield return new WaitForSeconds(0.0f);
        float startTime = Time.time;
        while (Time.time < startTime + totalTime)
        {
            // Halfway through, at 0.125 s with originalY 2, the height is 1; the line after the
            // loop then sets the exact original.
            float lerp = Mathf.Lerp(0.0f, originalY, (Time.time - startTime) / totalTime);
            transform.localScale = new Vector3(transform.localScale.x, lerp, transform.localScale.z);
            yield return null;
        }
        transform.localScale = new Vector3(transform.localScale.x, originalY, transform.localScale.z);
    }

    IEnumerator spriteFade(float totalTime, float timeDelay)
    {
        yield return new WaitForSeconds(timeDelay);

        float startTime = Time.time;
        while (Time.time < startTime + totalTime)
        {
            // Alpha always starts from 1, whatever it was before, and reaches 0 after totalTime;
            // the object stays active, only invisible.
            float lerp = Mathf.Lerp(1.0f, 0.0f, (Time.time - startTime) / totalTime);
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, lerp);
            yield return null;
        }
        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 0.0f);
    }

    public void runFade(float timeDelay = 2f)
    {
        StartCoroutine(spriteFade(0.5f, timeDelay));
    }

}
