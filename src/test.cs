using UnityEngine;

public class test : MonoBehaviour
{
    public Collider col;
    // Update is called once per frame
    private void Update()
    {
        if (UnityEngine.Input.GetKeyDown(KeyCode.Space))
        {
            // Pressing Space logs the collider's bounds corners.
            Debug.LogError(col.bounds.max);
            Debug.LogError(col.bounds.min);
        }
    }
}
