/*
 * One compressed video frame: a native buffer pointer and its size, the sample time and the media
 * subtype.
 */
using System;


namespace ObraNia.Sources
{
    struct CompressedImage
    {
        public IntPtr pBuffer;
        public uint dwBufferSize;
        public long ftSampleTime;
        public MediaSubType mediaSubType;
    }
}
