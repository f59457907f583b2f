/*
 * Five quality levels stored in one byte, from Lowest at 0 to Best at 4.
 */
namespace DXSharp.DX4600
{
    public enum QualitySetting : byte
    {
        Lowest = 0x0,
        Low,
        Normal,
        High,
        Best
    }
}
