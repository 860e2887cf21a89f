using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FadeOnEnable : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public float fadeSpeed;

	private void OnEnable()
    {
        StopCoroutine("FadeIn");
        StartCoroutine("FadeIn");
	}

    IEnumerator FadeIn()
    {
        canvasGroup.alpha = 0f;
        float temp = 0f;
        while(temp < 1)
        {
            temp += Time.deltaTime * fadeSpeed;
            canvasGroup.alpha = temp;
            yield return null;
        }
        canvasGroup.alpha = 1f;
    }
}
