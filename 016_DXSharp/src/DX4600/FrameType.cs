/*
 * Picture type of a coded frame, numbered 0 to 3 as a 32-bit int.
 */
namespace DXSharp.DX4600
{
    public enum FrameType : int
    {
        I_FRAME = 0,
        P_FRAME = 1,
        G_FRAME = 2,
        B_FRAME = 3
    }
}
