/*
 * Stretches a bar's height to show a value from 0 to 100.
 */
using UnityEngine;

public class BarUnit : MonoBehaviour
{
    public float barScale = 1f;
    public Transform barRoot;
    private const float maxScale = 20;

    void Start()
    {

    }

    public void SetScale(float size)
    {
        // Only y scales: with size 50 and barScale 1, y is 1 × 20 × 0.5 = 10, while x and z stay
        // 1.
        barRoot.transform.localScale = (Vector3.right + Vector3.forward + (Vector3.up * barScale) * maxScale * (Mathf.Clamp(size, 0, 100) / 100));
    }
}
