namespace Dranetia.UniversalKeyboard.Mouse3D
{
    /// <summary>
    /// Key codes the 3D mouse raises for its commands.
    /// PanTiltStop, ZoomIn and ZoomOut are the codes SpaceMouseMgr acts on (UniversalKey). The
    /// codes of the other commands are not found in the code present: they hold negative
    /// placeholders that no key user acts on.
    /// </summary>
    internal enum SpeedomeKeycode
    {
        PanTiltStop = UniversalKey.Stop,
        ZoomIn = UniversalKey.Spacemouse_Zoom_In,
        ZoomOut = UniversalKey.Spacemouse_Zoom_Out,

        // value not found
        ZoomStop = -1,
        OpenIris = -2,
        CloseIris = -3,
        IrisStop = -4,
        IncreaseFocus = -5,
        IncreaseFocusStop = -6,
        DecreaseFocus = -7,
        FocusStop = -8,
        GoPreset = -9,
        Screen = -10,
        NodeSelect = -11,
        CameraSelect = -12,
        PreviousCamera = -13,
        NextCamera = -14,
        GoLive = -15,
        QuickSearch = -16,
    }
}
