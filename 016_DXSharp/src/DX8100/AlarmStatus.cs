/*
 * Alarm state as a 32-bit int: 1 for on and 0 for off.
 */
namespace DXSharp.DX8100
{
    public enum AlarmStatus : int
    {
        DXSDK_EVENT_ALARM_ON = 1,
        DXSDK_EVENT_ALARM_OFF = 0
    }
}
