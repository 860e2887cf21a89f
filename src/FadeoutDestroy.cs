/*
 * Waits fadeDelay seconds after Start, then lowers the sprite's alpha by fadeSpeed per second and
 * destroys the object once alpha drops to 0.02.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FadeoutDestroy : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public float fadeSpeed;
    public float fadeDelay;

    void Start()
    {
        StartCoroutine("Fadestroy");
    }

    IEnumerator Fadestroy()
    {
        yield return new WaitForSeconds(fadeDelay);

        // Color is a struct, so the copy is changed and written back to the renderer each frame.
        var tempColor = spriteRenderer.color;
        while (tempColor.a > 0.02f)
        {
            tempColor.a -= fadeSpeed * Time.deltaTime;
            spriteRenderer.color = tempColor;
            yield return null;
        }

        Destroy(this.gameObject);
    }
}
