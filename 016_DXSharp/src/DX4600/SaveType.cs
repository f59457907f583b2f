/*
 * Recording kinds stored in one byte, from NO_RECORDING at 0 to R_DATA at 4.
 */
namespace DXSharp.DX4600
{
    public enum SaveType : byte
    {
        NO_RECORDING = 0x00,
        R_NORMAL = 0x01,
        R_MOTION = 0x02,
        R_ALARM = 0x03,
        R_DATA = 0x04
    }
}
