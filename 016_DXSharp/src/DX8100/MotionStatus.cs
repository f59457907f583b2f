/*
 * Motion states 0 and 1 plus single-bit values: 16, 2048, 4096, 32768 and 131072 are bits 4, 11,
 * 12, 15 and 17.
 */
namespace DXSharp.DX8100
{
    public enum MotionStatus : int
    {
        DXSDK_EVENT_MOTION_OCCURED = 1,
        DXSDK_EVENT_MOTION_END = 0,
        DXSDK_EVENT_FS_MOTIOND = 2048,
        DXSDK_EVENT_FS_SENSORD = 4096,
        DXSDK_EVENT_FS_POSD = 32768,
        DXSDK_EVENT_FS_VLOSSD = 131072,
        DXSDK_EVENT_FS_VLOSS_RECOVERYD = 16,
    }
}
