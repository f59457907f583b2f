using System;

namespace Integral.SampleExtraData
{
    /// <summary>
    /// Sequential layout read from frame bytes; field order must match the native header.
    /// </summary>
    internal struct INTEGRAL_DX8100_FRAME_HEADER
    {
        /// <summary>
        /// dwStartCode is compared with this value to recognise a header.
        /// </summary>
        public const int INTEGRAL_DX8100_FRAME_STARTCODE = 0x00000001;

        public UInt32 dwStartCode;    // Start code
        public UInt16 wHeaderSize;    // Size of frame header
        public UInt32 dwVideoFormat;  // DX8100_VIDEO_FORAMT
        public UInt16 wKeyFrame;      // DX81000_KEY_DATA
    }
}
