namespace Dranetia.UniversalKeyboard.Mouse3D
{
    /// <summary>
    /// Key codes the 3D mouse raises for its commands: the codes the keyboards send for the same
    /// command. The zoom, iris and focus stops, which no keyboard key sends, have codes of their own.
    /// </summary>
    internal enum SpeedomeKeycode
    {
        PanTiltStop = UniversalKey.Stop,
        ZoomIn = UniversalKey.Spacemouse_Zoom_In,
        ZoomOut = UniversalKey.Spacemouse_Zoom_Out,

        ZoomStop = 219,
        OpenIris = 182,
        CloseIris = 183,
        IrisStop = 220,
        IncreaseFocus = 181,        // focus far
        IncreaseFocusStop = 221,
        DecreaseFocus = 180,        // focus near
        FocusStop = 222,
        GoPreset = 196,             // calls the preset given as the value
        Screen = 191,               // JSEL: value 1 toggles PTZ mode, 2 double-clicks the selected cell
        NodeSelect = 198,           // monitor key: the camera picked in the tree goes into the selected cell
        CameraSelect = 199,         // camera key: moves to the camera tree
        PreviousCamera = 192,
        NextCamera = 20,
        GoLive = 207,
        QuickSearch = 208,
    }
}
