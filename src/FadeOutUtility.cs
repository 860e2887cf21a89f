/*
 * Fades this object's CanvasGroup out from opaque as soon as the object wakes, then destroys the
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FadeOutUtility : MonoBehaviour
{
    public CanvasGroup thisCG;
    public float fadeSpeed;

    public void Awake()
    {
        // Replaces any CanvasGroup set in the inspector with the one on this object.
        thisCG = GetComponent<CanvasGroup>();
        StartCoroutine(FadeDestroy());
    }

    IEnumerator FadeDestroy()
    {
        thisCG.alpha = 1f;
        // Stops once alpha reaches 0.02, then sets it to exactly 0 before destroying the object.
        while (thisCG.alpha > 0.02)
        {
            thisCG.alpha -= Time.deltaTime * fadeSpeed;            
            yield return null;
        }
        thisCG.alpha = 0f;
        Destroy(this.gameObject);
    }
}
