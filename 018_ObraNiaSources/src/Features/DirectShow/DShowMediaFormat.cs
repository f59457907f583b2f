/*
 * Holds a DirectShow media type and its video format block as two blittable structs, so they can
 * be read from and written back to raw byte arrays. An instance is either rebuilt from existing
 * bytes through Raw.Deserialize, or built with the parameterless constructor and then filled in
 * through property setters. GetAMMediaType and GetVideoInfoHeader serialize the two structs
 * separately. Some setters keep related fields in step: FormatType writes cbFormat, and Width and
 * Height also write the source and target rectangles.
 */
using System;
using System.Runtime.InteropServices;
using Integral.Common;

namespace ObraNia.Sources.Features.DirectShow
{
    /// <summary>
    /// This class represent a media format structure GMFBridgeLib.AM_MEDIA_TYPE with
    /// associated info in the form of body format byte array (Example: VIDEOINFOHEADER)
    /// </summary>
    internal sealed class DShowMediaFormat
    {
        /// <summary>
        /// Sequential layout keeps the fields in declaration order, so reordering or retyping a
        /// field changes the bytes that GetAMMediaType returns and how incoming arrays are read.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct AM_MEDIA_TYPE
        {
            internal Guid majortype;
            internal Guid subtype;
            [MarshalAs(UnmanagedType.Bool)]
            internal bool bFixedSizeSamples;
            [MarshalAs(UnmanagedType.Bool)]
            internal bool bTemporalCompression;
            internal uint lSampleSize;
            internal Guid formattype;
            /// <summary>
            /// Declared as IntPtr, so this field takes the native pointer size, and the struct's size
            /// and the offset of pbFormat depend on it.
            /// </summary>
            internal IntPtr pUnk;
            /// <summary>
            /// Set only by the FormatType setter. pbFormat is not assigned anywhere in this class,
            /// so it keeps the value deserialized from the input array, or zero after the
            /// parameterless constructor.
            /// </summary>
            internal uint cbFormat;
            internal IntPtr pbFormat;
        }

        /// <summary>
        /// The fields add up to nine ints and two Int16s, which is 40 bytes; the parameterless
        /// constructor stores that size in biSize.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct BITMAPINFOHEADER
        {
            internal int biSize;
            internal int biWidth;
            internal int biHeight;
            internal Int16 biPlanes;
            internal Int16 biBitCount;
            internal int biCompression;
            internal int biSizeImage;
            internal int biXPelsPerMeter;
            internal int biYPelsPerMeter;
            internal int biClrUsed;
            internal int biClrImportant;
        }


        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            internal int left;
            internal int top;
            internal int right;
            internal int bottom;
        }

        /// <summary>
        /// With 8-byte alignment for the long, the size works out to two 16-byte RECTs, plus 8
        /// bytes of ints, plus 8 bytes of AvgTimePerFrame, plus the 40-byte bitmap header, for 88
        /// bytes. This is the value Marshal.SizeOf gives the FormatType setter.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct VIDEOINFOHEADER
        {
            internal RECT rcSource;
            internal RECT rcTarget;
            internal int dwBitRate;
            internal int dwBitErrorRate;
            internal long AvgTimePerFrame;
            internal BITMAPINFOHEADER bmiHeader;
        }

        #region VARIABLES
        private AM_MEDIA_TYPE mediaType;
        private VIDEOINFOHEADER header;
        #endregion

        /// <summary>
        /// MEDIASUBTYPE_INTEGRAL_DECODER_MPEG4 and MEDIASUBTYPE_3IVX_MPEG4 hold the same value, so
        /// comparing a subtype against either one gives the same result.
        /// </summary>
        internal static Guid MEDIASUBTYPE_INTEGRAL_MPEG4 = new Guid("1293C241-944F-4bcc-8962-96C1589C30F9"); 
        internal static Guid MEDIASUBTYPE_INTEGRAL_H263 = new Guid("57A52323-F284-4214-9624-ACB991E4064E"); // This is the old one
        internal static Guid MEDIASUBTYPE_INTEGRAL_H264 = new Guid("405EACD5-25B9-4209-A4C2-117C3A428B6F");
        internal static Guid MEDIASUBTYPE_4600XVID = new Guid("A87A4C7C-844D-4142-B4A5-6C479F7B28F0");
        internal static Guid MEDIASUBTYPE_4100H264 = new Guid("564FB275-5FE3-47c4-8BAB-5F1ECDEA2591");
        internal static Guid MEDIASUBTYPE_DX8100 = new Guid("62712A37-EC3B-4528-8E62-48BF69120661");  // Dx's MJPEG
        internal static Guid MEDIASUBTYPE_MJPG = new Guid("47504A4D-0000-0010-8000-00AA00389B71");  // Avi's Motion JPEG
        internal static Guid MEDIASUBTYPE_INTEGRAL_DECODER_MPEG4 = new Guid("7634706D-0000-0010-8000-00AA00389B71");
        internal static Guid MEDIASUBTYPE_INTEGRAL_DECODER_H264 = new Guid("D0367674-09D7-4385-B7F6-8C632C519381");
        internal static Guid MEDIASUBTYPE_INTEGRAL_DECODER_H263 = new Guid("D268E0B5-0705-4561-9ED9-7F1FEEA63D17");
        internal static Guid MEDIASUBTYPE_3IVX_MPEG4= new Guid("7634706D-0000-0010-8000-00AA00389B71");
        internal static Guid FORMAT_VideoInfo = new Guid("05589f80-c356-11ce-bf01-00aa0055595a");
        internal static Guid MEDIATYPE_Video = new Guid("73646976-0000-0010-8000-00AA00389B71");
        internal static Guid MEDIATYPE_Stream = new Guid("e436eb83-524f-11ce-9f53-0020af0ba770");

        #region CONSTRUCTOR
        /// <summary>
        /// Each array must hold bytes laid out as the matching private struct; the first array
        /// fills the media type and the second fills the video header.
        /// </summary>
        public DShowMediaFormat(byte[] amMediaType, byte[] videoHeader)
        {
            this.mediaType = Raw.Deserialize<AM_MEDIA_TYPE>(amMediaType);
            this.header = Raw.Deserialize<VIDEOINFOHEADER>(videoHeader);		
        }
        /// <summary>
        /// Every field starts at zero except biSize. The caller must still set the type GUIDs,
        /// FormatType and the dimensions before serializing. An exception here is only traced,
        /// which leaves whatever fields were already assigned.
        /// </summary>
        public DShowMediaFormat()
        {
            try
            {
                mediaType = new AM_MEDIA_TYPE();
                header = new VIDEOINFOHEADER();

                header.bmiHeader.biSize = Marshal.SizeOf(typeof(BITMAPINFOHEADER));
                header.rcSource.top = 0;
                header.rcSource.left = 0;
                header.rcTarget.top = 0;
                header.rcTarget.left = 0;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
            }
        }
        #endregion

        #region PROPERTIES

        // AM_MEDIA_TYPE
        public Guid MajorType
        {
            get { return mediaType.majortype; }
            set { mediaType.majortype = value; }
        }
        public Guid SubType
        {
            get { return mediaType.subtype; }
            set { mediaType.subtype = value; }
        }
        public bool FixedSizeSamples
        {
            get { return mediaType.bFixedSizeSamples; }
            set { mediaType.bFixedSizeSamples = value; }
        }
        public bool TemporalCompression
        {
            get { return mediaType.bTemporalCompression; }
            set { mediaType.bTemporalCompression = value; }
        }
        public uint SampleSize
        {
            get { return mediaType.lSampleSize; }
            set { mediaType.lSampleSize = value; }
        }
        public Guid FormatType
        {
            get { return mediaType.formattype; }
            set 
            { 
                mediaType.formattype = value;
                // For any other format type cbFormat is left unchanged, so it keeps its previous
                // value.
                if (value == FORMAT_VideoInfo)
                {
                    mediaType.cbFormat = (uint)Marshal.SizeOf(typeof(VIDEOINFOHEADER));
                }
            }
        }

        // format chunk VIDEOINFOHEADER
        public int Width
        {
            get { return header.bmiHeader.biWidth; }
            set 
            { 
                // Since left stays at zero, both rectangles then span the full width; for example,
                // Width = 640 makes both right edges 640.
                header.bmiHeader.biWidth = value;
                header.rcSource.right = value;
                header.rcTarget.right = value;
            }
        }
        public int Height
        {
            get { return header.bmiHeader.biHeight; }
            set 
            { 
                // Height writes bottom the same way, and it keeps the sign of the value: a
                // negative height gives a negative bottom edge.
                header.bmiHeader.biHeight = value;
                header.rcSource.bottom = value;
                header.rcTarget.bottom = value;
            }
        }
        public Int16 Planes
        {
            get { return header.bmiHeader.biPlanes; }
            set { header.bmiHeader.biPlanes = value; }
        }
        public Int16 BitCount
        {
            get { return header.bmiHeader.biBitCount; }
            set { header.bmiHeader.biBitCount = value; }
        }
        public int Compression
        {
            get { return header.bmiHeader.biCompression; }
            set { header.bmiHeader.biCompression = value; }
        }
        public int SizeImage
        {
            get { return header.bmiHeader.biSizeImage; }
            set { header.bmiHeader.biSizeImage = value; }
        }
        public int XPelsPerMeter
        {
            get { return header.bmiHeader.biXPelsPerMeter; }
            set { header.bmiHeader.biXPelsPerMeter = value; }
        }
        public int YPelsPerMeter
        {
            get { return header.bmiHeader.biYPelsPerMeter; }
            set { header.bmiHeader.biYPelsPerMeter = value; }
        }

        #endregion

        #region METHODS

        public byte[] GetAMMediaType()
        {
            // Returns only the media type struct. The video header bytes come from
            // GetVideoInfoHeader and must be carried alongside it.
            return Raw.Serialize(mediaType);
        }
        public byte[] GetVideoInfoHeader()
        {
            return Raw.Serialize(header);
        }

        internal static int MakeFourCC(int ch0, int ch1, int ch2, int ch3)
		{
			// Each argument is cut to its low byte, and ch0 goes in the least significant
			// position: MakeFourCC(0x41, 0x42, 0x43, 0x44) gives 0x44434241. A ch3 of 0x80 or more
			// makes the result negative.
			return ((byte)ch0) | ((byte)ch1 << 8) | ((byte)ch2 << 16) |( (byte)ch3 << 24 );
		}
		#endregion
	}
}
