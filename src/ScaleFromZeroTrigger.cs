/*
 * Pops an object into view by scaling it from initScale up to endScale times heartBeatMagnitude,
 * then settling back to endScale, or shrinks it to zero. Both animations are coroutines stepped by
 * unscaled time, so they keep running when Time.timeScale is 0. Disabling the object stops them
 * and clears the flag that IsOnTransit reports.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ScaleFromZeroTrigger : MonoBehaviour
{
    [SerializeField] public UnityEvent onScale;

    public Vector3 initScale = Vector3.zero;
    public Vector3 endScale = Vector3.one;
    Transform selfTransform;
    public float scaleSpeed;
    public bool playOnEnable;
    public float heartBeatMagnitude;
    bool isTransitioning = false;
    public bool ignoreDisable;
    void Awake()
    {
        selfTransform = GetComponent<Transform>();
    }

    void OnEnable()
    {
        if (playOnEnable)
        {
            PlayAnimation();
        }
    }
    public void PlayAnimation()
    {
        // onScale is raised on every play, before the scale is reset.
        if (onScale != null)
        {
            onScale.Invoke();
        }
        selfTransform.localScale = initScale;
        StartCoroutine("ScaleAnim");
    }

    public void PlayReverse()
    {
        StartCoroutine("ReverseScaleAnim");
    }

    void OnDisable()
    {
        StopAllCoroutines();
        // Reset here because a stopped coroutine never reaches its own reset of the flag.
        isTransitioning = false;
    }

    IEnumerator ScaleAnim()
    {
        isTransitioning = true;
        while (Vector3.Distance(selfTransform.localScale, endScale * heartBeatMagnitude) > 0.02f)
        {
            // Lerp by scaleSpeed times the frame time covers that share of the remaining gap each
            // frame and so eases out; speed 10 at 0.016 s closes 16% of the gap per frame.
            selfTransform.localScale = Vector3.Lerp(selfTransform.localScale, endScale * heartBeatMagnitude, scaleSpeed * Time.unscaledDeltaTime);
            yield return null;
        }
        while (Vector3.Distance(selfTransform.localScale, endScale) > 0.02f)
        {
            selfTransform.localScale = Vector3.Lerp(selfTransform.localScale, endScale, scaleSpeed * Time.unscaledDeltaTime);
            yield return null;
        }
        // Snaps exactly to endScale, since the loops stop up to 0.02 short.
        selfTransform.localScale = endScale;
        isTransitioning = false;
    }

    IEnumerator ReverseScaleAnim()
    {
        isTransitioning = true;
        while (Vector3.Distance(selfTransform.localScale, Vector3.zero) > 0.02f)
        {
            selfTransform.localScale = Vector3.Lerp(selfTransform.localScale, Vector3.zero, scaleSpeed * Time.unscaledDeltaTime);
            yield return null;
        }
        selfTransform.localScale = Vector3.zero;
        isTransitioning = false;

        // When ignoreDisable is true, the object is deactivated after shrinking; otherwise it
        // stays active at zero scale.
        if (ignoreDisable)
        {
            gameObject.SetActive(false);
        }
    }

    public void SetOff()
    {
        PlayReverse();
    }

    public bool IsOnTransit()
    {
        return isTransitioning;
    }
}
