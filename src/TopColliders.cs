using UnityEngine;

public class TopColliders : MonoBehaviour
{
    public Vector3 point;
    // Update is called once per frame
    void Update()
    {
        if (UnityEngine.Input.GetKeyDown(KeyCode.Space))
        {
            Debug.LogError(GetTopGO());
        }
    }

    /// <summary>
    /// Casts 100 units up from point and returns the farthest hit, the topmost, or null when nothing
    /// is hit.
    /// </summary>
    public GameObject GetTopGO()
    {

        RaycastHit[] hits;
        hits = Physics.RaycastAll(point, Vector3.up,100);
        System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
        if (hits.Length > 0)
        {
            return hits[hits.Length - 1].collider.gameObject;
        }
        return null;
    }
}
