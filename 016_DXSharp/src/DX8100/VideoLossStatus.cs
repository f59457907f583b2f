/*
 * Video-loss states numbered 1 to 4; 0 is not a member.
 */
namespace DXSharp.DX8100
{
    public enum VideoLossStatus : int
    {
        DXSDK_EVENT_VLOSS_OCCURED = 1,
        DXSDK_EVENT_VLOSS_RECOVERY = 2,
        DXSDK_EVENT_VLOSS_LOWLEVEL_OCCURED = 3,
        DXSDK_EVENT_VLOSS_LOWLEVEL_RECOVERY = 4
    }
}
