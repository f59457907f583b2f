/*
 * Request block for playback (channels, start time, speed, audio flag and two delegates), plus the
 * commands 0 to 7 that steer a running playback.
 */
using System.Runtime.InteropServices;

namespace DXSharp.DX4600
{
    [StructLayout(LayoutKind.Sequential)]
    public struct Playback
    {
        public int ChannelMask;
        public Win32.SYSTEMTIME StartTime;
        public int PlaySpeed;
        [MarshalAs(UnmanagedType.Bool)]
        public bool AudioUse;
        /// <summary>
        /// Native code receives only a function pointer, so the delegate must stay referenced from
        /// managed code while playback runs, or the garbage collector may free it.
        /// </summary>
        [MarshalAs(UnmanagedType.FunctionPtr)]
        public DX4600Invoke.VideoCallback PlaybackCallback;
        [MarshalAs(UnmanagedType.FunctionPtr)]
        public DX4600Invoke.VideoErrorCallback PlaybackErrorCallback;
    }

    public enum PlaybackControlCommand: int
    {
    	DVR_PLAYBACK_FPLAY=0,
        DVR_PLAYBACK_BPLAY,
        DVR_PLAYBACK_PAUSE,
        DVR_PLAYBACK_STOP,
        DVR_PLAYBACK_NEXTFRAME,
        DVR_PLAYBACK_PREFRAME,
        DVR_PLAYBACK_FIRSTFRAME,
        DVR_PLAYBACK_LASTFRAME
    };

}
