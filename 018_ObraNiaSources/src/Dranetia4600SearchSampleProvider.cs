using System;
using System.Drawing;
using DXSharp;
using DXSharp.DX4600;
using Integral.SampleExtraData;

namespace ObraNia.Sources
{
    /// <summary>
    /// Search Sample provider class for Dranetia4600 cameras
    /// </summary>
    public class Dranetia4600SearchSampleProvider
        :  DXSearchSampleProviderBase
    {
        /// <summary>
        /// The daylight-saving adjustment is applied only once, using the first frame's time.
        /// </summary>
        private Boolean firstFrame = true;
        public Dranetia4600SearchSampleProvider(IRecorder recorder, ISource source, DX4600System system, IChannel channel)
			: base(recorder, source, system, channel)
        {
        }
        internal override Features.DirectShow.DShowMediaFormat GetMediaFormat(FrameData data)
        {
            Size size = Channel.Resolution;
            var resolution = size;
            resolution = size;
            // With no frame data, the codec falls back to the recorder's default type.
            var codecType = CodecType.DVD;
			if (data != null)
			{
				codecType = (data as DX4600FrameData).CodecType;
				resolution = data.Resolution;
			}
			else
				codecType = Dranetia4600LiveProvider.GetDefaultCodecType(Recorder);
			if (resolution == Size.Empty)
			{
				// 720x480 is the general Resolution since some DVR's do not support queries
				resolution = new Size(720, 480);
			}

			// Bit Count: Number of bits required to store an individual pixel
			// Size Image: The Size of the media format structure in bytes
			// Compression: Number used to identify the format (mpeg2, JPEG, etc)
			// Sub Type: Format of the samples
			// Major Type: Container Format
			Features.DirectShow.DShowMediaFormat mediaFormat = new Features.DirectShow.DShowMediaFormat();
			mediaFormat.Planes = 1;
			// The FourCC is fixed to mp4v whatever the codec; only SubType follows the frame's
			// codec type.
			mediaFormat.Compression = Features.DirectShow.DShowMediaFormat.MakeFourCC('m', 'p', '4', 'v');
			// DX4600FrameData.CodecType informs us what the codec type is
			mediaFormat.SubType = Dranetia4600LiveProvider.GetMediaSubType(codecType);
			mediaFormat.Width = resolution.Width;
			mediaFormat.Height = resolution.Height;
			// 3 bytes per pixel RGB
			mediaFormat.BitCount = 24;
			// This is an uncompressed 24-bit size, for example 720 x 480 x 24 / 8 = 1,036,800
			// bytes.
			mediaFormat.SizeImage = mediaFormat.Width * mediaFormat.Height * mediaFormat.BitCount / 8;
			mediaFormat.MajorType = Features.DirectShow.DShowMediaFormat.MEDIATYPE_Video;
			// A Fixed Size of zero indicates that each sample may be a different Size
			mediaFormat.FixedSizeSamples = false;
			mediaFormat.TemporalCompression = true;
			mediaFormat.FormatType = Features.DirectShow.DShowMediaFormat.FORMAT_VideoInfo;

			return mediaFormat;
        }

        internal override DSIMAGEINFO CreateDSImageInfo(FrameData frame)
        {
            if (firstFrame)
            {
                firstFrame = false;
                // determine DST at SourceCamera time
                if (frame.Time.IsDaylightSavingTime())
                    TimezoneOffset = TimezoneOffset.Add(global::System.TimeZone.CurrentTimeZone.GetDaylightChanges(frame.Time.Year).Delta);
            }
            DSIMAGEINFO ret = base.CreateDSImageInfo(frame);
            ret.dwId = DSIMAGEINFO_ID.DX4600;
            DX4600FrameData DXFrame = frame as DX4600FrameData;
            if (DXFrame != null)
            {
                // Other save types keep the flags set by the base class.
                switch (DXFrame.SaveType)
                {
                    case SaveType.R_NORMAL:
                        ret.dwImageFlags = ImageFlags.IMAGEFLAG_CONTINUOUS;
                        break;
                    case SaveType.R_MOTION:
                        ret.dwImageFlags = ImageFlags.IMAGEFLAG_MOTION;
                        break;
                    case SaveType.R_ALARM:
                        ret.dwImageFlags = ImageFlags.IMAGEFLAG_ALARM;
                        break;
                }
            }
            return ret;
        }
    }
}
