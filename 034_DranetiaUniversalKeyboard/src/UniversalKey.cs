namespace Dranetia.UniversalKeyboard
{
    /// <summary>
    /// Key codes the keyboards raise in KeyEventArgs.UKey and their users act on.
    /// </summary>
    public static class UniversalKey
    {
        /// <summary>
        /// Pan/tilt stop: KbdJoystick pushes 216 when the stick returns to centre.
        /// </summary>
        public const int Stop = 216;

        /// <summary>
        /// The codes of the 3D mouse's zoom twist are not found in the code present. These
        /// negative placeholders are used by the mouse and SpaceMouseMgr on both sides, so the
        /// twist still zooms; no user acts on them as keys.
        /// </summary>
        public const int Spacemouse_Zoom_Out = -101;
        public const int Spacemouse_Zoom_In = -102;
    }
}
