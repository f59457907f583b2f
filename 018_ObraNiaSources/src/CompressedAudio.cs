/*
 * One compressed audio sample: a native buffer and its size, the sample time, the media subtype,
 * and format fields for frequency, bit depth, bitrate and channel count.
 */
using System;

namespace ObraNia.Sources
{
    struct CompressedAudio
    {
        public IntPtr pBuffer;
        public uint BufferSize;
        public long SampleTime;
        public MediaSubType MediaSubType;
        public UInt32 Frequency;
        public UInt16 BitsPerSample;
        public UInt32 Bitrate;
        public UInt16 Channels;

    }
}
