/*
 * Holds a scene-wide static reference set in Awake and turns a unit's building highlight on or off
 * in a given colour.
 */
using UnityEngine;
using LorroVel.nStations.Controllers;
using LorroVel.nStations.Units;
using UnityEngine.EventSystems;
using TMPro;
public class BuildingUIManager : MonoBehaviour
{
    public static BuildingUIManager instance;
    public float offsetY;
    public void SetLayer(BaseUnit baseUnit, Color color, bool isHighlight = false)
    {
        if (!isHighlight)
        {
            baseUnit.buildingFXUnit.HideHighlightBuilding(color);
        }
        else
        {
            // Turning the highlight on always uses width 4; hiding passes only the colour.
            baseUnit.buildingFXUnit.HighlightBuilding(color, 4);
        }
    }

    void Awake()
    {
        // Each Awake overwrites the reference, so the last instance to wake is the one reached
        // through instance.
        instance = this;
    }
}
