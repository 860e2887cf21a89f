using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Elastic punch: the scale starts at maxScale and wobbles back to it.
/// </summary>
public class ScaleSin : MonoBehaviour
{
    [SerializeField] public UnityEvent onScale;

    public float maxScale;
    public float timeOfScalePlay;
    public float elasticScaleSpeed;

    // Update is called once per frame
    private void Update()
    {
        // Space triggers the effect.
        if (UnityEngine.Input.GetKeyDown(KeyCode.Space))
        {
            MissionAccomplished();
        }
    }

    public void MissionAccomplished()
    {
        if (onScale != null)
        {
            onScale.Invoke();
        }
        StopAllCoroutines();
        StartCoroutine(Scale());
    }

    IEnumerator Scale()
    {
        transform.localScale = maxScale * Vector3.one;
        float phase = 0;
        // phase runs from -timeOfScalePlay up to 0. The scale is maxScale + phase*sin(phase), so the
        // wobble shrinks towards 0. Example with timeOfScalePlay 3: 3*sin(3) is about 0.42 above
        // maxScale at the start.
        phase = -timeOfScalePlay;
        while (phase <= 0)
        {
            phase += elasticScaleSpeed * Time.deltaTime;
            transform.localScale = Vector3.one * (maxScale + phase * Mathf.Sin(phase));
            yield return null;
        }
    }
}
