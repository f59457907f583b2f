/*
 * Holds a native audio buffer pointer with its current size and its maximum size.
 */
using System;

namespace ObraNia.Sources
{
    struct AudioInfo
    {
        public IntPtr pBuffer;
        public uint BufferSize;
        public uint MaxBufferSize;
    }
}
