/*
 * Tracks each frame which mouse button, if any, is dragging, for other code to read through public
 * properties. A held press counts as a drag once the cursor is at least
 * thresholdDistanceForRegisteringDrag pixels from where it went down. Marking one button as
 * dragging clears the other two, so at most one is dragging at a time. Update clears the flags of
 * released buttons and recomputes isMouseDragging first, then checks left, right and middle in
 * that order.
 */
using LorroVel.nStations.FrameWork;
using UnityEngine;

public class TriggerEvent : MonoBehaviour
{
    public Vector3 mouseOrigin { get; set; }
    public bool isMouseDragging { get; set; }
    public bool isLeftMouseButtonDragging { get; set; }
    public bool isRightMouseButtonDragging { get; set; }
    public bool isMiddleMouseButtonDragging { get; set; }
    public float thresholdDistanceForRegisteringDrag;
    private Vector2 initialPointOfClick;

    // Update is called once per frame
    void Update()
    {
        // Releases are handled first, so the isMouseDragging that the button checks read is
        // recomputed from the drag flags left over from the previous frame, after released buttons
        // are cleared.
        CheckForMouseUps();
        CheckLeftMouseButtonDrag();
        CheckRightMouseButtonDrag();
        CheckMiddleMouseButtonDrag();
    }

    private void CheckForMouseUps()
    {

        if (!Input.GetMouseButton(UnityDefs.MOUSE_LEFT_BUTTON))
        {
            isLeftMouseButtonDragging = false;
        }
        if (!Input.GetMouseButton(UnityDefs.MOUSE_RIGHT_BUTTON))
        {
            isRightMouseButtonDragging = false;
        }
        // Index 2 is the middle button in Unity's mouse numbering.
        if (!Input.GetMouseButton(2))
        {
            isMiddleMouseButtonDragging = false;
        }


        if (isLeftMouseButtonDragging || isRightMouseButtonDragging || isMiddleMouseButtonDragging)
        {
            isMouseDragging = true;
        }
        if (!isLeftMouseButtonDragging && !isRightMouseButtonDragging && !isMiddleMouseButtonDragging)
        {
            isMouseDragging = false;
        }
    }
    private void CheckLeftMouseButtonDrag()
    {

        // Once the button is dragging, its flag is left alone until CheckForMouseUps clears it on
        // release.
        if (isLeftMouseButtonDragging)
        {
            return;
        }
        if (Input.GetMouseButtonDown(UnityDefs.MOUSE_LEFT_BUTTON))
        {
            // Both fields get the press position: mouseOrigin is public, and initialPointOfClick
            // is the start of the threshold test.
            mouseOrigin = initialPointOfClick = Input.mousePosition;
            isLeftMouseButtonDragging = false;
            // A press while another button's drag is still active hands the drag straight to this
            // button, without waiting for the threshold.
            if (isMouseDragging)
            {
                isLeftMouseButtonDragging = true;
                isRightMouseButtonDragging = false;
                isMiddleMouseButtonDragging = false;
                return;
            }
        }
        if (Input.GetMouseButton(UnityDefs.MOUSE_LEFT_BUTTON))
        {
            // With a threshold of 10, a press at (100,100) held at (106,108) is exactly 10 pixels
            // away and counts as a drag; at (105,105) it is about 7.1 pixels and does not.
            if (Vector2.Distance(initialPointOfClick, Input.mousePosition) >= thresholdDistanceForRegisteringDrag)
            {
                isLeftMouseButtonDragging = true;
                isRightMouseButtonDragging = false;
                isMiddleMouseButtonDragging = false;
                return;
            }
            else
            {
                isLeftMouseButtonDragging = false;
            }
        }
    }
    private void CheckRightMouseButtonDrag()
    {

        // The right button goes through the same steps as the left.
        if (isRightMouseButtonDragging)
        {
            return;
        }
        if (Input.GetMouseButtonDown(UnityDefs.MOUSE_RIGHT_BUTTON))
        {
            mouseOrigin = initialPointOfClick = Input.mousePosition;
            isRightMouseButtonDragging = false;
            if (isMouseDragging)
            {
                isRightMouseButtonDragging = true;
                isLeftMouseButtonDragging = false;
                isMiddleMouseButtonDragging = false;
                return;
            }
        }
        if (Input.GetMouseButton(UnityDefs.MOUSE_RIGHT_BUTTON))
        {
            // The same threshold test as the left button, measured from the right button's press
            // point.
            if (Vector2.Distance(initialPointOfClick, Input.mousePosition) >= thresholdDistanceForRegisteringDrag)
            {
                isRightMouseButtonDragging = true;
                isLeftMouseButtonDragging = false;
                isMiddleMouseButtonDragging = false;
                return;
            }
            else
            {
                isRightMouseButtonDragging = false;
            }
        }
    }
    private void CheckMiddleMouseButtonDrag()
    {

        // The middle button goes through the same steps, using index 2.
        if (isMiddleMouseButtonDragging)
        {
            return;
        }
        if (Input.GetMouseButtonDown(2))
        {
            mouseOrigin = initialPointOfClick = Input.mousePosition;
            isMiddleMouseButtonDragging = false;
            if (isMouseDragging)
            {
                isMiddleMouseButtonDragging = true;
                isLeftMouseButtonDragging = false;
                isRightMouseButtonDragging = false;
                return;
            }
        }
        if (Input.GetMouseButton(2))
        {
            if (Vector2.Distance(initialPointOfClick, Input.mousePosition) >= thresholdDistanceForRegisteringDrag)
            {
                isMiddleMouseButtonDragging = true;
                isLeftMouseButtonDragging = false;
                isRightMouseButtonDragging = false;
                return;
            }
            else
            {
                isMiddleMouseButtonDragging = false;
            }
        }
    }
}
