/*
 * One frame handed over from native code: the video and audio data come as raw pointers with their
 * sizes, alongside timestamps and format details.
 */
using System;

namespace DXSharp.DX8100
{
    public struct FrameInfo
    {
        public RecordMode RecordMode;
        public Win32.SYSTEMTIME VideoTimeStamp;
        public VideoFormat VideoFormat;
        public uint Width;
        public uint Height;
        /// <summary>
        /// This is an IntPtr, not an array, so reading it takes Marshal.Copy with the length from
        /// VideoBufferSize.
        /// </summary>
        public IntPtr VideoBuffer;
        public uint VideoBufferSize;
        public Win32.SYSTEMTIME AudioTimeStamp;
        public IntPtr AudioBuffer;
        public uint AudioBufferSize;
        public Int32 AudioLength;
        public Int32 AudioFormat;
        public Int32 SamplePerSecond;
        public Int32 SamplePerBit;
        public Int32 AudioChannels;
    }
}
