/*
 * Relay state as a 32-bit int: 1 for on and 0 for off.
 */
namespace DXSharp.DX8100
{
    public enum RelayStatus : int
    {
        DXSDK_EVENT_RELAY_ON = 1,
        DXSDK_EVENT_RELAY_OFF = 0
    }
}
