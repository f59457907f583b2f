/*
 * One PTZ request: a channel, a command from PTZCommand, a preset number and a callback delegate
 * passed as a function pointer.
 */
using System.Runtime.InteropServices;

namespace DXSharp.DX4600
{
    public struct PTZControl
    {
        public int Channel;
        public PTZCommand PTZCommand;
        public int Preset;
        [MarshalAs(UnmanagedType.FunctionPtr)]
        public DX4600Invoke.PTZCallback PTZCallback;
    }

    public enum PTZCommand : int
    {
        /// <summary>
        /// START and END are fixed at 0 and 1, and the rest count up from 2 to PTZ_SPEED at 24, so
        /// inserting a member renumbers every later one.
        /// </summary>
        PTZ_START = 0,
        PTZ_END = 1,
        PTZ_UP,
        PTZ_DOWN,
        PTZ_LEFT,
        PTZ_RIGHT,
        PTZ_LEFTUP,
        PTZ_RIGHTUP,
        PTZ_LEFTDOWN,
        PTZ_RIGHTDOWN,
        PTZ_ZOOM_IN,
        PTZ_ZOOM_OUT,
        PTZ_FOCUS_IN,
        PTZ_FOCUS_OUT,
        PTZ_IRIS_MINUS,
        PTZ_IRIS_PLUS,
        PTZ_PRESET_SET,
        PTZ_PRESET_CLEAR,
        PTZ_PRESET_MOVE,
        PTZ_PRESET_TOUR,
        PTZ_STOP,
        PTZ_SETUP_START,
        PTZ_SETUP_END,
        PTZ_SETUP_ENTER,
        PTZ_SPEED
    }
}
