using LorroVel.nStations.GUI;
using UnityEngine;

namespace LorroVel.nStations.Controllers
{
    // Controlls the main camera behaviors
    public class CameraManager : MonoBehaviour
    {
        // Editor public variables
        public float turnSpeed = 4.0f;
        public float panSpeed = 4.0f;
        public float zoomSpeed = 4.0f;
        public float zoomSpeedWheel = 10.0f;
        public float zoomSpeedTouch = 0.0625f;
        public float minAngle = 10.0f;
        public float maxAngle = 60.0f;
        public float minHeight = 20.0F;
        public float maxHeight = 100.0F;
        public float maxPanningMovement = 100.0F;

        // Camera related variables (non editor)
        public bool isRotating;
        public bool isZooming;
        public bool isPanning;
        public UnitManager.CursorData m_cursorData;
        private Camera m_Camera; // Camera reference

        public bool m_IsPaused
        {
            get;
            set;
        }

        public bool somethingHappened;
        public TriggerEvent triggerEventUnit;


        // Reference Camera handle Initialization.
        void Awake()
        {
            m_Camera = Camera.main;
            m_IsPaused = false;
        }

        // Camera move Implementation
        void Update()
        {
            // The camera stays still while the game is paused.
            if (m_IsPaused)
                return;

            // Check if some dragging are happening.
            if (triggerEventUnit.isLeftMouseButtonDragging && Input.touchCount < 2)
            {
                isPanning = true;
            }
            if (triggerEventUnit.isRightMouseButtonDragging && Input.touchCount == 0)
            {
                isRotating = true;
            }
            if (triggerEventUnit.isMiddleMouseButtonDragging && Input.touchCount == 0)
            {
                isZooming = true;
            }

            // if not then the actions stop
            if (!triggerEventUnit.isLeftMouseButtonDragging)
            {
                isPanning = false;
            }
            if (!triggerEventUnit.isRightMouseButtonDragging)
            {
                isRotating = false;
            }
            if (!triggerEventUnit.isMiddleMouseButtonDragging)
            {
                isZooming = false;
            }

            bool zoomingIn = false;
            if (isPanning)
            {
                // Where is the mouse now
                Vector3 pos = m_Camera.ScreenToViewportPoint(Input.mousePosition - triggerEventUnit.mouseOrigin);
                // Pan moves along the camera's own forward and right axes, so a tilted camera
                // would also change height; the saved Y is put back below so panning stays level.
                var forward = transform.forward;
                var right = transform.right;
                Vector3 translate = (right * pos.x * panSpeed) + (forward * pos.y * panSpeed);
                float oldY = transform.position.y;
                transform.position += translate;

                // restore the original y value
                transform.position = new Vector3(transform.position.x, oldY, transform.position.z);
            }
            if (isRotating)
            {
                // The delta between where the mouse is now, and where it was last frame translates into the direction and distance we want to rotate
                Vector3 pos = m_Camera.ScreenToViewportPoint(Input.mousePosition - triggerEventUnit.mouseOrigin);
                // Mouse Y tilts around the local right axis first, then the pitch is clamped
                // before any yaw is applied.
                transform.RotateAround(transform.position, transform.right, -pos.y * turnSpeed); // Y movement is used to rotate around the local x axis

                // Vertical angle (transform.eulerAngles.x)
                float verticalAngle = transform.eulerAngles.x;
                // Above the horizon the angle wraps to near 360; read it as negative so it clamps at minAngle
                if (verticalAngle > 180) verticalAngle -= 360;

                // Limit camera not to do a loop
                if (verticalAngle < minAngle) verticalAngle = minAngle;
                else if (verticalAngle > maxAngle) verticalAngle = maxAngle;

                // Used world Vector3.up to forcefully make the camera angle always keep looking to the ground, without it the rotation happens on the local axis and can end upside down
                transform.eulerAngles = new Vector3(verticalAngle, transform.eulerAngles.y, transform.eulerAngles.z);
                // Yaw turns around world up rather than the local up axis, so the horizon stays
                // level after the pitch clamp.
                transform.RotateAround(transform.position, Vector3.up, pos.x * turnSpeed); // X moviment (y) is used to rotate around around the y axis in world space (horizontal)
            }

            if (isZooming)
            {
                Vector3 pos = m_Camera.ScreenToViewportPoint(Input.mousePosition - triggerEventUnit.mouseOrigin);
                // The offset is measured from the drag origin and not from last frame, so holding
                // the mouse still away from the origin keeps zooming every frame.
                Vector3 move = pos.y * zoomSpeed * transform.forward;
                transform.Translate(move, Space.World);
                // Dragging upward (positive viewport Y) moves along forward, which counts as
                // zooming in for the cursor choice.
                zoomingIn = pos.y > 0;
            }
            else
            {
                // Action performed when zooming in via mouse scrolling wheel.
                Vector3 vertical = Input.GetAxis("Mouse ScrollWheel") * zoomSpeedWheel * transform.forward;
                transform.Translate(vertical, Space.World);
                isZooming = true; // Validate that is ok to do limitations on the camera marker.
                // This replaces the flag set just above. Wheel zoom counts as activity only when
                // it changed the height, so a still wheel leaves the clamps and cursor untouched.
                isZooming = Mathf.Abs(vertical.y) > 0.0001; // Simple check to see if a Mouse wheel call made a valid change on the camera
                // Forward points toward the ground, so a negative Y step means the camera moved
                // down, which is zooming in.
                zoomingIn = vertical.y < 0;
            }

            // Pinch runs after the mouse zoom and can override zoomingIn and isZooming for this
            // frame.
            if (Input.touchCount == 2)
            {
                // Detect the pinch on the phone

                // Grab my two first touches information
                Touch touchZero = Input.GetTouch(0);
                Touch touchOne = Input.GetTouch(1);


                Vector2 touchZeroPreviousPosition = touchZero.position - touchZero.deltaPosition;
                Vector2 touchOnePreviousPosition = touchOne.position - touchOne.deltaPosition;
                // Previous finger positions are rebuilt from this frame's deltas. For example,
                // fingers 100 px apart that were 90 px apart give deltaDistance 10, so the camera
                // moves 10 * zoomSpeedTouch along forward.
                float prevTouchDeltaMag = (touchZeroPreviousPosition - touchOnePreviousPosition).magnitude;
                float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;


                // Find the difference in the distances between each frame.
                float deltaDistance = touchDeltaMag - prevTouchDeltaMag;

                zoomingIn = deltaDistance > 0;

                Vector3 moveCameraZoom = deltaDistance * zoomSpeedTouch * transform.forward;
                transform.Translate(moveCameraZoom, Space.World);
                isZooming = true; // Validate that is ok to do limitations on the camera marker.
            }
            // It there were some action done on the camera so the constraint will be triggered
            somethingHappened = isZooming || isPanning || isRotating;
            // Height and pan limits apply only on frames with camera input, so a position set from
            // elsewhere stays as it is until the next input.
            if (somethingHappened)
            {
                // Clamping the extremes min-max of y height.
                float clampPositionY = transform.position.y;

                if (clampPositionY < minHeight) clampPositionY = minHeight;
                else if (clampPositionY > maxHeight) clampPositionY = maxHeight;

                transform.position = new Vector3(transform.position.x, clampPositionY, transform.position.z);

                // Range updated from the panning movement at above describe methods
                float xRangePanning = transform.position.x;
                float zRangePanning = transform.position.z;
                float yRangePanning = transform.position.y;
                // X and Z are clamped to a square of side 2 * maxPanningMovement around the world
                // origin. Height was already clamped above.
                if (xRangePanning < -maxPanningMovement) xRangePanning = -maxPanningMovement;
                else if (xRangePanning > maxPanningMovement) xRangePanning = maxPanningMovement;

                if (zRangePanning < -maxPanningMovement) zRangePanning = -maxPanningMovement;
                else if (zRangePanning > maxPanningMovement) zRangePanning = maxPanningMovement;

                // Set Camera with adjusted Values.
                transform.position = new Vector3(xRangePanning, yRangePanning, zRangePanning);

                // When several actions run at once, the cursor priority is pan, then rotate, then
                // zoom.
                if (isPanning)
                {
                    m_cursorData = new UnitManager.CursorData(GUIDefs.m_PanCursor, Vector2.zero);
                }
                else if (isRotating)
                {
                    m_cursorData = new UnitManager.CursorData(GUIDefs.m_RotateCursor, Vector2.zero);
                }
                else
                {
                    m_cursorData = zoomingIn ? new UnitManager.CursorData(GUIDefs.m_ZoomInCursor, Vector2.zero) : new UnitManager.CursorData(GUIDefs.m_ZoomOutCursor, Vector2.zero);
                }
            }
            else
            {
                // A null cursor means no camera cursor. GameManager then falls back to the unit
                // cursor or the default one.
                m_cursorData = new UnitManager.CursorData(null, Vector2.zero);
            }

        }

        public void SyncGameState(GameManager.GameStates gameState)
        {
            m_IsPaused = gameState == GameManager.GameStates.Paused;
        }




    }
}
