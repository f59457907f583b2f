/*
 * Event report holding a PtzEventType of 1 or 2 and a 32-bit data value; no event type member has
 * the value 0.
 */
using System.Runtime.InteropServices;

namespace DXSharp.DX4600
{
    [StructLayout(LayoutKind.Sequential)]
    public struct PtzEventInfo
    {
        public PtzEventType EventType;
        public int EventData;
    }

    public enum PtzEventType : int
    {
        DVR_PTZ_ERROR=1,
        DVR_PTZ_SPEED_INFO=2
    }
}
