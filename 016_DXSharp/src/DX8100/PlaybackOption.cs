/*
 * Playback request: 32 channel bytes, the audio channels, a start time, an output format, a float
 * speed and the callback delegate.
 */
using System;
using System.Runtime.InteropServices;

namespace DXSharp.DX8100
{
    public struct PlaybackOption
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public byte[] Channels;
        public Int32 PlayAudioChannels;
        public Win32.SYSTEMTIME StartTime;
        public VideoFormat VideoFormat;
        public float PlaybackSpeed;
        public DX8100Invoke.VideoCallback SearchCallback;
    }
}
