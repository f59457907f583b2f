using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using ObraNia.Sources.Features.DirectShow;

namespace ObraNia.Sources
{
	/// <summary>
	/// Wrapper for IntegralCodec.
	/// </summary>
	internal class IntegralCodec : IDisposable
	{
		#region SetDllDirectory

		[DllImport( "kernel32.dll", SetLastError = true )]
		private static extern bool SetDllDirectory( string lpPathName );

		#endregion

		#region Static constructors/Initialize/Private Variables

		/// <summary>
		/// Points the native loader at the codec folder only while binding the P/Invoke entry
		/// points, then restores the default search path. PrelinkAll must run inside that window,
		/// or the DLL is looked up elsewhere.
		/// </summary>
		static IntegralCodec()
		{
			string s = Application.StartupPath;
			string s1 = s.ToLower();
			int si = s1.IndexOf( "\\appsw\\integral" );
			// Running from a development tree uses the codec's debug build beside it. Otherwise
			// the shared common-files folder is used.
			if( si >= 0 )
			{
				s = s.Substring(0, si) + "\\appsw\\integral\\common\\integralcodec\\debug";
			}
			else
			{
				s = Environment.GetFolderPath( Environment.SpecialFolder.ProgramFiles );

				s = System.IO.Path.Combine( s, "Dranetia" );
				s = System.IO.Path.Combine( s, "Common Files" );
			}

			// If the DLL is not found nothing is prelinked, and the first codec call falls back to
			// the normal DLL search.
			if( System.IO.File.Exists( System.IO.Path.Combine( s, "IntegralCodec.dll" ) ) == true )
			{
				SetDllDirectory( s );
				Marshal.PrelinkAll( typeof( IntegralCodecInvoke ) );
				SetDllDirectory( null );
			}
		}

		/// <summary>
		/// Empty on purpose. Calling it forces the static constructor to run, so the DLL path is
		/// set up before first use.
		/// </summary>
		public static void Initialize()
		{
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Opens a native codec handle that only Dispose closes. There is no finalizer, so an
		/// undisposed instance leaks the handle.
		/// </summary>
		public IntegralCodec()		//User should implement dispose...
		{
			Handle = IntegralCodecInvoke.Codec_Open();
		}

		#endregion

		#region PixelFormat convert

		/// <summary>
		/// Return the matching PixelFormat for the specified ImageFormat.
		/// </summary>
		/// <param name="format">Image format to convert.</param>
		/// <returns>PixelFormat matching the ImageFormat.</returns>
		public static PixelFormat GetPixelFormatFromImageFormat( ImageFormat format )
		{
			switch( format )
			{
				case ImageFormat.RGB24:
					return PixelFormat.Format24bppRgb;
				case ImageFormat.RGB32:
					return PixelFormat.Format32bppArgb;
				default:
					throw new NotSupportedException( "The specified ImageFormat is not compatible with any PixelFormats." );
			}
		}

		/// <summary>
		/// Return the matching MediaSubType for the specified guid.
		/// </summary>
		/// <param name="guid">Guid to convert.</param>
		/// <returns>MediaSubType matching the specified guid.</returns>
		public static MediaSubType GetMediaSubTypeFromGuid( Guid guid )
		{
			// Several input GUIDs map to the same subtype. Later duplicate branches repeat earlier
			// checks and are never reached.
			if( guid == DShowMediaFormat.MEDIASUBTYPE_INTEGRAL_DECODER_MPEG4 )
				return MediaSubType.MediaSubType_3IVX_MPEG4;
			else if( guid == DShowMediaFormat.MEDIASUBTYPE_INTEGRAL_MPEG4 )
				return MediaSubType.MediaSubType_3IVX_MPEG4;
			else if( guid == DShowMediaFormat.MEDIASUBTYPE_INTEGRAL_H263 )
				return MediaSubType.MediaSubType_INTEGRAL_DECODER_H263;
			else if( guid == DShowMediaFormat.MEDIASUBTYPE_INTEGRAL_H264 )
				return MediaSubType.MediaSubType_INTEGRAL_DECODER_H264;
			else if( guid == DShowMediaFormat.MEDIASUBTYPE_4600XVID )
				return MediaSubType.MediaSubType_4600XVID;
			else if( guid == DShowMediaFormat.MEDIASUBTYPE_4100H264 )
				return MediaSubType.MediaSubType_4100H264;
			else if( guid == DShowMediaFormat.MEDIASUBTYPE_DX8100 )
				return MediaSubType.MediaSubType_DX8100;
			else if( guid == DShowMediaFormat.MEDIASUBTYPE_MJPG )
				return MediaSubType.MediaSubType_MJPG;
			else if( guid == DShowMediaFormat.MEDIASUBTYPE_INTEGRAL_DECODER_MPEG4 )
				return MediaSubType.MediaSubType_3IVX_MPEG4;
			else if( guid == DShowMediaFormat.MEDIASUBTYPE_INTEGRAL_DECODER_H264 )
				return MediaSubType.MediaSubType_INTEGRAL_DECODER_H264;
			else if( guid == DShowMediaFormat.MEDIASUBTYPE_INTEGRAL_DECODER_H263 )
				return MediaSubType.MediaSubType_INTEGRAL_DECODER_H263;
			else if( guid == DShowMediaFormat.MEDIASUBTYPE_3IVX_MPEG4 )
				return MediaSubType.MediaSubType_3IVX_MPEG4;
			else
				return MediaSubType.UnknownSubType;
		}

		#endregion

		#region A block

		/// <summary>
		/// Wraps the Codec_Decompress method. A new bitmap is allocated to contain the decoded pixel data and return
		/// as output of the function. Output pixel format is inherited from the buffer data.
		/// </summary>
		/// <param name="buffer">The compressed buffer to decode.</param>
		/// <param name="mediaSubType">Subtype matching the data in the buffer.</param>
		/// <param name="outputSize">Size to decompress the buffer to.</param>
		/// <param name="outputFormat">Format to decompress the buffer to.</param>
		/// <returns>Bitmap containing the decompressed data.</returns>
		public Bitmap DecodeFrame( byte[] buffer, MediaSubType mediaSubType, Size outputSize, ImageFormat outputFormat )
		{
			return DecodeFrame( buffer, 0, mediaSubType, outputSize, outputFormat );
		}

		/// <summary>
		/// Wraps the Codec_Decompress method. A new bitmap is allocated to contain the decoded pixel data and return
		/// as output of the function. Output pixel format is inherited from the buffer data.
		/// </summary>
		/// <param name="buffer">The compressed buffer to decode.</param>
		/// <param name="offset">The offset within the buffer to skip.</param>
		/// <param name="mediaSubType">Subtype matching the data in the buffer.</param>
		/// <param name="outputSize">Size to decompress the buffer to.</param>
		/// <param name="outputFormat">Format to decompress the buffer to.</param>
		/// <returns>Bitmap containing the decompressed data.</returns>
		public Bitmap DecodeFrame( byte[] buffer, int offset, MediaSubType mediaSubType, Size outputSize, ImageFormat outputFormat )
		{
			// Decodes everything from offset to the end of the buffer.
			return DecodeFrame( buffer, offset, buffer.Length - offset, mediaSubType, outputSize, outputFormat );
		}

		/// <summary>
		/// Wraps the Codec_Decompress method. A new bitmap is allocated to contain the decoded pixel data and return
		/// as output of the function. Output pixel format is inherited from the buffer data.
		/// </summary>
		/// <param name="buffer">The compressed buffer to decode.</param>
		/// <param name="offset">The offset within the buffer to skip.</param>
		/// <param name="length">The size of data to decode from the buffer.</param>
		/// <param name="mediaSubType">Subtype matching the data in the buffer.</param>
		/// <param name="outputSize">Size to decompress the buffer to.</param>
		/// <param name="outputFormat">Format to decompress the buffer to.</param>
		/// <returns>Bitmap containing the decompressed data.</returns>
		public Bitmap DecodeFrame( byte[] buffer, int offset, int length, MediaSubType mediaSubType, Size outputSize, ImageFormat outputFormat )
		{
			// Pins the array so the native decoder sees a stable address. It is always freed, even
			// if decoding throws.
			GCHandle handle = GCHandle.Alloc( buffer, GCHandleType.Pinned );

			Bitmap bmp;
			try
			{
				// Pointer arithmetic through ToInt64 suits 32-bit and 64-bit processes.
				bmp = DecodeFrame( new IntPtr( handle.AddrOfPinnedObject().ToInt64() + offset ), (uint)length, mediaSubType, outputSize, outputFormat, DeinterlaceMode.DIMode_MotionAdaptive );
			}
			finally
			{
				handle.Free();
			}

			return bmp;
		}

		/// <summary>
		/// The given buffer must contain one complete compressed frame. Client provides desired output size and
		/// pixel format, and this function allocates a bitmap and decodes the compressed data into it.
		/// </summary>
		/// <param name="buffer">Buffer holding compressed data.</param>
		/// <param name="size">Size of compressed data to decode.</param>
		/// <param name="mediaSubType">Subtype of media.</param>
		/// <param name="outputSize">Client requested output size.</param>
		/// <param name="outputFormat">Client requested output pixel format.</param>
		/// <param name="deinterlaceMode">Deinterlace mode used by the decoder.</param>
		/// <returns>Decoded bitmap, or null if decoding failed.</returns>
		public Bitmap DecodeFrame( IntPtr buffer, uint size, MediaSubType mediaSubType, Size outputSize, ImageFormat outputFormat, DeinterlaceMode deinterlaceMode = DeinterlaceMode.DIMode_MotionAdaptive )
		{
			CompressedImage compressedParams = new CompressedImage();
			compressedParams.pBuffer = buffer;
			compressedParams.dwBufferSize = size;
			compressedParams.mediaSubType = mediaSubType;

			// Output is always a fresh bitmap at the requested size. An ImageFormat other than
			// RGB24 or RGB32 throws before anything is decoded.
			Bitmap bmp = new Bitmap( outputSize.Width, outputSize.Height, GetPixelFormatFromImageFormat( outputFormat ) );
			BitmapData bits = null;
			try
			{
				//Lock bits
				bits = bmp.LockBits( new Rectangle( 0, 0, bmp.Width, bmp.Height ), ImageLockMode.WriteOnly, bmp.PixelFormat );

				ImageInfo outputImageInfo = new ImageInfo();
				outputImageInfo.pBuffer = bits.Scan0;
				// The decoder writes row by row using Stride, which may include padding. The
				// buffer limit is therefore Stride times Height, not Width times bytes per pixel.
				outputImageInfo.dwMaxBufferSize = (uint)( bits.Stride * bits.Height );
				outputImageInfo.guidMediaType = outputFormat;
				outputImageInfo.Width = bmp.Width;
				outputImageInfo.Height = bmp.Height;
				outputImageInfo.Pitch = bits.Stride;

				ImageReturnCode returnCode = IntegralCodecInvoke.Codec_Decompress( Handle, ref compressedParams, ref outputImageInfo, deinterlaceMode );
				// On failure the bitmap is unlocked but not disposed before null is returned.
				if( returnCode != ImageReturnCode.Success )
					return null;
			}
			finally
			{
				if( bits != null )
					bmp.UnlockBits( bits );
			}

			return bmp;
		}

		#endregion

		protected System.IntPtr Handle { get; set; }

		#region IDisposable Members

		public void Dispose()
		{
			// Zeroing the handle makes repeated Dispose calls harmless.
			if( Handle != IntPtr.Zero )
			{
				IntegralCodecInvoke.Codec_Close( Handle );
				Handle = IntPtr.Zero;
			}
		}

		#endregion
	}
}
