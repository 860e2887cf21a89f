/*
 * Per-plot component holding the grid position, the building's world UI and an outline that
 * several callers can request in different colours. HighlightOn and HighlightOff treat the colour
 * request list as a stack: the latest request sets the outline, and removing one falls back to the
 * newest remaining request, or turns the outline off when none are left. InitialiseOutliner must
 * run before either highlight call, since both use outLineScript.
 */
using LorroVel.nStations.Controllers;
using LorroVel.nStations.Units;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlotData : MonoBehaviour
{
    public Vector2 pos;
    public GridManager.Cell _cellData;
    public GridManager.Cell CellData
    {
        set
        {
            _cellData = value;
            // Only the cell's x and z are kept, as the plot's 2D grid position.
            pos = new Vector2(_cellData.x, _cellData.z);
        }
    }

    public bool isBuildingWorldUI;
    void Awake()
    {

    }

    public BuildingWorldUI buildingWorldUI;

    public void InitialiseBuildingWorldUI()
    {
        // Passing true also finds the UI when its object is inactive.
        buildingWorldUI = GetComponentInChildren<BuildingWorldUI>(true);
    }
   

    public Outline outLineScript;

    public void InitialiseOutliner()
    {
        outLineScript = GetComponent<Outline>();
        // The outline stays off until the first highlight request.
        outLineScript.enabled = false;
    }
    [Serializable]
    public class ColorRequest
    {
        public Color color;
        public float width;
    }
    public List<ColorRequest> colorRequests = new List<ColorRequest>();

    public void HighlightOn(Color color, float width)
    {
        Debug.Log("HighlightOn");
        for(int i = 0; i < colorRequests.Count; i++)
        {
            // A request with the same colour is moved to the end with the new width, so asking
            // again brings it back to the top and adds no duplicate.
            if(colorRequests[i].color == color)
            {
                colorRequests.RemoveAt(i);
                ColorRequest movedRequest = new ColorRequest();
                movedRequest.color = color;
                movedRequest.width = width;
                colorRequests.Add(movedRequest);
                outLineScript.enabled = true;
                outLineScript.OutlineColor = color;
                outLineScript.OutlineWidth = width;
                return;
            }
        }
        outLineScript.enabled = true;
        outLineScript.OutlineColor = color;
        outLineScript.OutlineWidth = width;
        ColorRequest newRequest = new ColorRequest();
        newRequest.color = color;
        newRequest.width = width;
        colorRequests.Add(newRequest);
    }
    public void HighlightOff(Color color)
    {
        Debug.Log("HighlightOff");
        for (int i = 0; i < colorRequests.Count; i++)
        {
            if (colorRequests[i].color == color)
            {
                Debug.Log("Rmeoved the thing");
                colorRequests.RemoveAt(i);
                // Only the first request with this colour is removed; a colour that is not in the
                // list leaves it unchanged.
                break;
            }
        }

        if (colorRequests.Count == 0)
        {
            if (outLineScript.enabled)
            {
                outLineScript.enabled = false;
            }
        }
        else
        {
            // For example, with red requested and then blue, removing blue restores red's colour
            // and width.
            outLineScript.OutlineColor = colorRequests[colorRequests.Count - 1].color;
            outLineScript.OutlineWidth = colorRequests[colorRequests.Count - 1].width;
        }
        Debug.Log("HighlightOff gegege " + colorRequests.Count);
    }
}
