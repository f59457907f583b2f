/*
 * PTZ commands as uint, with the plain actions numbered 1 to 24.
 */
namespace DXSharp.DX8100
{
    public enum PtzCommands : uint
    {
        DXPTZ_SET_PRESET=1,
        DXPTZ_REMOVE_PRESET=2,
        DXPTZ_GOTO_PRESET=3,
        DXPTZ_PATTERN_START_POINT=4,
        DXPTZ_PATTERN_STOP_POINT=5,
        DXPTZ_RUN_PATTERN=6,
        DXPTZ_MOVE_SPEED_UP=7,
        DXPTZ_MOVE_SPEED_DOWN=8,
        DXPTZ_ZOOM_IN=9,
        DXPTZ_ZOOM_OUT=10,
        DXPTZ_FOCUS_IN=11,
        DXPTZ_FOCUS_OUT=12,
        DXPTZ_IRIS_OPEN=13,
        DXPTZ_IRIS_CLOSE=14,
        DXPTZ_MOVE_BOTTOM=15,
        DXPTZ_MOVE_TOP=16,
        DXPTZ_MOVE_LEFT=17,
        DXPTZ_MOVE_RIGHT=18,
        DXPTZ_MOVE_DL=19,
        DXPTZ_MOVE_DR=20,
        DXPTZ_MOVE_UL=21,
        DXPTZ_MOVE_UR=22,
        DXPTZ_AUX_ON=23,
        DXPTZ_AUX_OFF=24,
        /// <summary>
        /// These two values sit in separate high bits far above the 1 to 24 range, so OR-ing one
        /// with a command such as DXPTZ_ZOOM_IN gives 0x10000009 with no overlap.
        /// </summary>
        DX_PTZ_ACT_START=0x10000000,
        DX_PTZ_ACT_STOP=0x20000000
    }
}
