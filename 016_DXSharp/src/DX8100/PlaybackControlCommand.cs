/*
 * Playback commands numbered 1 to 9, then DXSDK_PLAYBACK_PREV_EVENT at 16; 0 and the values 10 to
 * 15 are not members.
 */
namespace DXSharp.DX8100
{
    public enum PlaybackControlCommand : int
    {
        DXSDK_PLAYBACK_FPLAY = 1,
        DXSDK_PLAYBACK_RPLAY = 2,
        DXSDK_PLAYBACK_NSTEP = 3,
        DXSDK_PLAYBACK_PSTEP = 4,
        DXSDK_PLAYBACK_FIRST = 5,
        DXSDK_PLAYBACK_LAST = 6,
        DXSDK_PLAYBACK_PAUSE = 7,
        DXSDK_PLAYBACK_STOP = 8,
        DXSDK_PLAYBACK_NEXT_EVENT = 9,
        DXSDK_PLAYBACK_PREV_EVENT = 16
    }
}
