namespace DXSharp.DX4600
{
    /// <summary>
    /// Members are numbered 0 to 8 in declaration order. SystemInfo reports the model through this
    /// enum.
    /// </summary>
    public enum ServerType : uint
    {
        SERVER_DX4600 = 0x0,
        SERVER_DX4500,
        SERVER_DX4000,
        SERVER_DX8100,
        SERVER_DX4100,
        SERVER_DX4700,
        SERVER_DX4800,
        SERVER_DX8000,
        SERVER_ENDURANVR
    }
}
