/*
 * Lets a hit collider find the PlotData on the root of its hierarchy, logging an error and
 * returning null when there is none.
 */
using UnityEngine;

public class BuildingColliderScript : MonoBehaviour
{
    public PlotData GetPlotData()
    {
        if (transform.root.GetComponent<PlotData>() != null)
        {
            return (transform.root.GetComponent<PlotData>());
        }
        Debug.LogError("This collider has no plot data attached to its parent");
        return null;
    }


}
