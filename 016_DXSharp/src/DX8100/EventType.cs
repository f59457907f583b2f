namespace DXSharp.DX8100
{
    /// <summary>
    /// Single bits from 1 to 64, so an alarm plus motion is 0x11.
    /// </summary>
    public enum EventType: byte
    {
        DXSDK_EVENT_TYPE_ALARM = (1 << 0),
        DXSDK_EVENT_TYPE_RELAY = (1 << 1),
        DXSDK_EVENT_TYPE_VLOSS = (1 << 2),
        DXSDK_EVENT_TYPE_ATMPOS = (1 << 3),
        DXSDK_EVENT_TYPE_MOTION = (1 << 4),
        DXSDK_EVENT_TYPE_TRIGGER = (1 << 5),
        DXSDK_EVENT_TYPE_MANUAL = (1 << 6)
    }
}
