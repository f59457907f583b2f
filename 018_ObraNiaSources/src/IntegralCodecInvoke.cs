/*
 * Binds native image and audio decompression entry points in IntegralCodec.dll, together with the
 * enums and the ImageInfo layout passed across. The IntPtr returned by Codec_Open is the handle
 * that Codec_Decompress and Codec_Close take. Codec_Decompress reads a compressed source into an
 * ImageInfo destination and reports through ImageReturnCode. The audio functions have the same
 * shape. All imports use the Cdecl convention, and their signatures and struct field order must
 * match the native declarations exactly.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;
using System.Security.Permissions;
using Microsoft.Win32.SafeHandles;

namespace ObraNia.Sources
{
    /// <summary>
    /// Only 0 and 3 are named, but any other int still casts to this enum.
    /// </summary>
    internal enum ServerType
    {
        MasterControl = 0,
        DigitalSENTRY = 3
    }

    /// <summary>
    /// Describes the image pixel format
    /// </summary>
    internal enum ImageFormat
    {
        UnknownFormat = 0,
        YV12 = 1,           ///<summary>YUV 4:2:0 - Planar, U and V interleaved</summary>
        UYVY = 2,           ///<summary>YUV 4:2:2 - Packed</summary>
        YUY2 = 3,           ///<summary>YUV 4:2:2 - Packed</summary>
        RGB32 = 4,          ///<summary>RGB 8-8-8 - 32 bits per pixel</summary>
        RGB24 = 5,          ///<summary>RGB 8-8-c - 24 bits per pixel</summary>
    }

    /// <summary>
    /// Describes the possible image return codes.
    /// </summary>
    internal enum ImageReturnCode
    {
        Success = 0,
        AllocationError = 1,
        ConversionError = 2,
        UnknownImageFormat = 3,
    }

    /// <summary>
    /// media sub types supported by the Wavelet codecs
    /// </summary>
    internal enum MediaSubType
    {
        UnknownSubType = 0,
        MediaSubType_3IVX_MPEG4 = 1,
        MediaSubType_DX50 = 2,
        MediaSubType_MJPG = 3,
        MediaSubType_INTEGRAL_DECODER_H263 = 4,
        MediaSubType_INTEGRAL_DECODER_H264 = 5,
        MediaSubType_4600XVID = 6,
        MediaSubType_Wavelet = 7,
        MediaSubType_IPEG = 8,
        MediaSubType_DX8100 = 9,
        MediaSubType_4100H264 = 10,
        MediaSubType_PCMU = 11,
        MediaSubType_PCMA = 12,
        MediaSubType_PCM_S16BE = 13,
        MediaSubType_G721Audio = 14,
        MediaSubType_G723Audio = 15,
        MediaSubType_G726Audio = 16,
        MediaSubType_AACAudio = 17,
    }
 
    /// <summary>
    /// A struct's layout defaults to sequential, so this field order and these types are exactly
    /// what the native side reads and writes; reordering or retyping a field changes that.
    /// guidMediaType holds an ImageFormat, an int-sized enum, not a Guid.
    /// </summary>
    internal struct ImageInfo
    {
        public ImageFormat guidMediaType;
        public Int32 Width;
        public Int32 Height;
        public IntPtr pBuffer;
        public IntPtr pBuffer1;
        public IntPtr pBuffer2;
        public UInt32 dwMaxBufferSize;
        public Int32 Pitch;
        public Int32 Pitch1;
        public Int32 Pitch2;
    }

    internal static class IntegralCodecInvoke
    {
        /// <summary>
        /// The returned IntPtr is the handle that Codec_Decompress and Codec_Close take.
        /// </summary>
        [DllImport("IntegralCodec.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr Codec_Open();

        [DllImport("IntegralCodec.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Codec_Close(IntPtr handle);

        /// <summary>
        /// Source and destination pass by ref, so the native code gets pointers to the caller's
        /// structs and can write results into pDst. Failure comes back as the return code, not as
        /// an exception.
        /// </summary>
        [DllImport("IntegralCodec.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern ImageReturnCode Codec_Decompress(IntPtr hDecompressor, ref CompressedImage pSrc, ref ImageInfo pDst, DeinterlaceMode mode);

        [DllImport("IntegralCodec.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr AudioCodec_Open();

        [DllImport("IntegralCodec.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void AudioCodec_Close(IntPtr handle);

        /// <summary>
        /// Audio decoding reuses ImageReturnCode for its result.
        /// </summary>
        [DllImport("IntegralCodec.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern ImageReturnCode AudioCodec_Decompress(IntPtr hDecompressor, ref CompressedAudio pSrc, ref AudioInfo pDst);
    }
}
