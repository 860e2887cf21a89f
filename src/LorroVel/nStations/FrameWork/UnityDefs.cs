namespace LorroVel.nStations.FrameWork
{
    /// <summary>
    /// Button numbers passed to Input.GetMouseButtonDown and GetMouseButtonUp.
    /// </summary>
    public static class UnityDefs
    {
        public const int MOUSE_LEFT_BUTTON = 0;
        public const int MOUSE_RIGHT_BUTTON = 1;
    }
}
