/*
 * Each time the UI element is enabled, it slides a set distance from its starting anchored
 * position while fading its CanvasGroup, then deactivates itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DisappearUp : MonoBehaviour
{
    public enum Direction { Down, Right };
    public Direction direction;
    public float distanceToTravel;
    public float speed;
    public float minALpha;
    public CanvasGroup cg;
    RectTransform rt;
    Vector2 initPos;
    void Awake()
    {
        rt = GetComponent<RectTransform>();
        // The start position is captured once, so every replay begins from the same spot.
        initPos = rt.anchoredPosition;
    }

    void OnEnable()
    {
        StopCoroutine(Animate());
        StartCoroutine(Animate());
    }

    IEnumerator Animate()
    {
        rt.anchoredPosition = initPos;
        cg.alpha = 1;
        Vector2 direcVec = Vector2.one;
        if (direction == Direction.Down)
        {
            direcVec = Vector2.up;
        }
        else if (direction == Direction.Right)
        {
            direcVec = Vector2.right;
        }
        Vector2 desiredPos = initPos + direcVec * distanceToTravel;
        // The loop stops within 0.02 units of the target instead of waiting for exact equality.
        while (Vector2.Distance(rt.anchoredPosition, desiredPos) >= 0.02f)
        {
            rt.anchoredPosition = Vector2.MoveTowards(rt.anchoredPosition, desiredPos, Time.deltaTime * speed);
            // Alpha falls linearly with progress, from 1 at the start to minALpha at the target;
            // with minALpha 0.2, halfway gives (0.5d - d) * 0.8 / d + 1 = 0.6.
            cg.alpha = (Vector2.Distance(rt.anchoredPosition, desiredPos) - distanceToTravel) * (1-minALpha) / distanceToTravel + 1;
            yield return null;
        }
        // Deactivating here means the next enable plays the animation again from the start.
        gameObject.SetActive(false);
    }
}
