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
        /// The 3D mouse's zoom twist: KbdJoystick's zoom away (out) and zoom toward (in) keys.
        /// </summary>
        public const int Spacemouse_Zoom_Out = 217;
        public const int Spacemouse_Zoom_In = 218;
    }
}
