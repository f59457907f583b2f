using System;
using System.Text;
using System.Runtime.InteropServices;

namespace IPCameraTest.Decoder
{
    #region Structures

    /// *********************************************************
    //
    /// <summary>
    /// Describes an image that is being returned by the Codec library 
    /// (e.g., for decompression)
    /// </summary>
    //
    /// *********************************************************
    public enum ImageFormat
    {
        /// <summary>
        /// These values cross into native code as integers starting at 0, so members must not be
        /// reordered or inserted.
        /// </summary>
        UnknownFormat,
        YV12,
        UYVY,
        YUY2,
        RGB32,
        RGB24
    }

    /// <summary>
    /// Passed by ref to Codec_Decompress. Field order and types must match the native structure
    /// exactly.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ImageInfo
    {
        public ImageFormat guidMediaType;
        public Int32 Width;
        public Int32 Height;
        public IntPtr pBuffer;      // YV12, UYVY, YUY2, RGB32, RG24
        public IntPtr pBuffer1;     // YV12 only
        public IntPtr pBuffer2;     // YV12 only
        public UInt32 dwMaxBufferSize;  // main buffer size - YV12, UYVY, YUY2, RGB32, RG24
        /// <summary>
        /// Pitch is the byte stride of one row, which can exceed Width times the bytes per pixel.
        /// </summary>
        public Int32 Pitch;             // YV12, UYVY, YUY2, RGB32, RG24
        public Int32 Pitch1;            // YV12 only
        public Int32 Pitch2;            // YV12 only
    }

    /// *********************************************************
    //
    /// <summary>
    /// Describes a buffer of compressed data that is to be 
    /// sent to the Codec library for decompression
    /// </summary>
    //
    /// *********************************************************
    public struct CompressedImage
    {
        /// <summary>
        /// There is no StructLayout attribute here, but C# structs default to sequential layout, so
        /// the field order still defines the native layout.
        /// </summary>
        public IntPtr pBuffer;          // Buffer containing the compressed image data
        public UInt32 dwBufferSize;     // Number of elements in the Buffer buffer
        /// <summary>
        /// Example: a frame one second into the stream has ftSampleTime 10,000,000.
        /// </summary>
        public Int64 ftSampleTime;      // Sample time of the frame (in 100 ns ticks)
        public MediaSubType mediaSubType;   // Media subtype of the data
    }


    /// *********************************************************
    //
    /// <summary>
    /// Describes a buffer of compressed audio data that is to be 
    /// sent to the Codec library for decompression
    /// </summary>
    //
    /// *********************************************************

	[StructLayout(LayoutKind.Sequential)]
    public struct CompressedAudio
    {
        public IntPtr pBuffer;          // Buffer containing the compressed audio data
        public UInt32 BufferSize;       // Number of elements in the Buffer buffer
        public Int64 SampleTime;        // Sample time of the frame (in 100 ns ticks)
        public MediaSubType MediaSubType; // Media subtype of the data
        /// <summary>
        /// The field order, including the UInt16 members placed between 32-bit ones, decides the
        /// padding, so it must match the native declaration.
        /// </summary>
        public UInt32 Frequency;        // Sampling rate (in Hz)
        public UInt16 BitsPerSample;    // Number of bits per sample
        public UInt32 Bitrate;          // Bitrate (in Bits/second)
        public UInt16 Channels;         // Number of audio channels
    }

    /// *********************************************************
    //
    /// <summary>
    /// Describes a buffer of ALAW audio data that is to be 
    /// received from the Codec library after decompression
    /// </summary>
    //
    /// *********************************************************
	[StructLayout(LayoutKind.Sequential)]
    public struct AudioInfo
    {
        public IntPtr pBuffer;          // PCM 16-bit buffer
        public UInt32 BufferSize;       // Number of samples in buffer
        public UInt32 MaxBufferSize;    // MaxSamples in buffer
    }
    #endregion

    #region Enums

    /// *********************************************************
    //
    /// <summary>
    /// Return codes for Codec members
    /// </summary>
    //
    /// *********************************************************
    public enum ImageReturnCode
    {
        /// <summary>
        /// Also returned by AudioCodec_Decompress. Only Success (0) indicates usable output.
        /// </summary>
        Success = 0,
        AllocationError = 1,
        ConversionError = 2,
        UnknownImageFormat = 3
    }

    /// *********************************************************
    //
    /// <summary>
    /// Enum for codec mode
    /// </summary>
    //
    /// *********************************************************
    public enum DeinterlaceMode
    {
        /// <summary>
        /// The values are 0, 1, 2 and 4 rather than consecutive. They are passed to the native
        /// decoder unchanged.
        /// </summary>
        DIMode_Off = 0,
        DIMode_FieldAverage = 1,
        DIMode_MotionAdaptive = 2,
        DIMode_Directional = 4,
    }
    #endregion

    #region External PInvokes


    /// <summary>
    /// Each Open returns a handle that must be passed to the matching Decompress and finally
    /// released with the matching Close. Handles are not interchangeable between the Codec_ and
    /// AudioCodec_ functions. All entry points use Cdecl, which must match the DLL's exports.
    /// </summary>
    public static class IntegralCodecInvoke
    {
        
            #region Video

        /// ********************************************************
        //
        /// <summary>
        ///  Creates a new video decompressor object and returns a 
        ///  handle to the instance that will need to be provided for
        ///  all future calls to the codec
        /// </summary>
        //
        /// *********************************************************
        [DllImport("IntegralCodec.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr Codec_Open();

        /// ********************************************************
        //
        /// <summary>
        ///  Closes an instance of a video decompressor object
        /// </summary>
        //
        /// *********************************************************
        [DllImport("IntegralCodec.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Codec_Close(IntPtr handle);

        /// ********************************************************
        //
        /// <summary>
        ///  Decompresses the provided video frame
        /// </summary>
        //
        /// *********************************************************
        [DllImport("IntegralCodec.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern ImageReturnCode Codec_Decompress(IntPtr hDecompressor, ref CompressedImage pSrc, ref ImageInfo pDst, DeinterlaceMode mode);


            #endregion
            #region Audio

        /// ********************************************************
        //
        /// <summary>
        ///  Creates a new audio decompressor object and returns a 
        ///  handle to the instance that will need to be provided for
        ///  all future calls to the codec
        /// </summary>
        //
        /// *********************************************************
        [DllImport("IntegralCodec.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr AudioCodec_Open();

        /// ********************************************************
        //
        /// <summary>
        ///  Closes an instance of an audio decompressor object
        /// </summary>
        //
        /// *********************************************************
        [DllImport("IntegralCodec.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void AudioCodec_Close(IntPtr handle);

        /// ********************************************************
        //
        /// <summary>
        ///  Decompresses the provided audio data
        /// </summary>
        //
        /// *********************************************************

        [DllImport("IntegralCodec.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern ImageReturnCode AudioCodec_Decompress(IntPtr hDecompressor, ref CompressedAudio pSrc, ref AudioInfo pDst);

            #endregion
        }
    #endregion
}
