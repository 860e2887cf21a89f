/*
 * Fades a CanvasGroup in from transparent to opaque each time the object is enabled, raising alpha
 * by fadeSpeed per second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FadeOnEnable : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public float fadeSpeed;

	private void OnEnable()
    {
        // Stopping any running fade first makes each enable restart the fade from zero.
        StopCoroutine("FadeIn");
        StartCoroutine("FadeIn");
	}

    IEnumerator FadeIn()
    {
        canvasGroup.alpha = 0f;
        float alpha = 0f;
        while(alpha < 1)
        {
            // With fadeSpeed 2, alpha reaches 1 after about half a second.
            alpha += Time.deltaTime * fadeSpeed;
            canvasGroup.alpha = alpha;
            yield return null;
        }
        canvasGroup.alpha = 1f;
    }
}
