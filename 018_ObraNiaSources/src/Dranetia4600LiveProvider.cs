/*
 * Live provider for DX4600System channels. Frame buffering comes from DXLiveSampleProviderBase,
 * and this class supplies the media format and the DSIMAGEINFO details. The format uses a frame's
 * own codec and resolution when a frame is given, and otherwise the codec chosen by the recorder's
 * server type and the channel resolution. Static helpers map server type to a default codec and
 * codec to a DirectShow subtype.
 */
using System;
using System.Drawing;
using DXSharp;
using DXSharp.DX4600;
using ObraNia.Sources.Features.DirectShow;
using Integral.SampleExtraData;

namespace ObraNia.Sources
{
    public class Dranetia4600LiveProvider : DXLiveSampleProviderBase
    {
        #region Constructors

        public Dranetia4600LiveProvider(IRecorder recorder, DX4600System system, IChannel channel)
            : base(recorder, system, channel)
        {}


        #endregion

        #region Public static methods

        internal static CodecType GetDefaultCodecType(IRecorder recorder)
        {
            var codec = CodecType.XVID;
            // The recorder must be a Dranetia4600Source, or this cast throws.
            switch (((Dranetia4600Source)recorder).Connection.ServerType)
            {
                case DXSharp.DX4600.ServerType.SERVER_DX8000:
                case DXSharp.DX4600.ServerType.SERVER_DX4000:
                    codec = CodecType.XVID;
                    break;

                case DXSharp.DX4600.ServerType.SERVER_DX8100:
                    codec = CodecType.DRANETIA;
                    break;
                
                // ENDURANVR and any server type not listed fall back to H264.
                case DXSharp.DX4600.ServerType.SERVER_ENDURANVR:
                default:
                    codec = CodecType.H264;
                    break;
            }
            return codec;
        }

        internal static Guid GetMediaSubType(CodecType codec)
        {
            // Both MPEG4 variants share the H264 subtype; XVID and any codec not listed map to the
            // 4600 XVID subtype.
            switch (codec)
            {
                case CodecType.MPEG4:
                case CodecType.MPEG4_2:
                case CodecType.H264:
                    return DShowMediaFormat.MEDIASUBTYPE_INTEGRAL_H264;

                case CodecType.DRANETIA:
                    return DShowMediaFormat.MEDIASUBTYPE_DX8100;

                case CodecType.MJPEG:
                    return DShowMediaFormat.MEDIASUBTYPE_MJPG;

                default:
                    return DShowMediaFormat.MEDIASUBTYPE_4600XVID;

            }
        }
        #endregion

        #region Internal methods

        internal override DShowMediaFormat GetMediaFormat(FrameData data)
        {
            var resolution = this.Channel.Resolution;

            // Both branches below overwrite this initial value.
            CodecType codec = CodecType.XVID;
            if (data != null)
            {
                // A non-null frame has to be a DX4600FrameData, or this cast throws.
                codec = ((DX4600FrameData)data).CodecType;

                resolution = data.Resolution;
            }
            else
            {
                codec = GetDefaultCodecType(this.Recorder);
            }

            // A missing resolution falls back to 720 x 480.
            if (resolution == Size.Empty)
            {
                resolution = new Size(720, 480);
            }

            var format = new DShowMediaFormat();

            format.Planes = 1;
            // The FourCC is the same for every codec, so for this provider a codec change reaches
            // HasFormatChanged only through SubType.
            format.Compression = DShowMediaFormat.MakeFourCC('m', 'p', '4', 'v');
            format.SubType = GetMediaSubType(codec);
            format.Width = resolution.Width;
            format.Height = resolution.Height;
            format.BitCount = 24;
            // 24 bits per pixel: 720 x 480 x 24 / 8 gives 1,036,800 bytes.
            format.SizeImage = format.Width * format.Height * format.BitCount / 8;
            
            format.MajorType = DShowMediaFormat.MEDIATYPE_Video;
            format.FixedSizeSamples = false;
            format.TemporalCompression = true;
            format.FormatType = DShowMediaFormat.FORMAT_VideoInfo;

            return format;
        }

        internal override DSIMAGEINFO CreateDSImageInfo(FrameData frame)
        {
            var imageInfo = base.CreateDSImageInfo(frame);
            imageInfo.dwSize = (uint)DSImageInfoSize;
            // The id marks the info as coming from a 4600 source; the size repeats the base value.
            imageInfo.dwId = DSIMAGEINFO_ID.DX4600;

            var f4600 = frame as DX4600FrameData;
            if (f4600 != null)
            {
                // Save types other than the three listed, or a frame of another type, leave
                // dwImageFlags at its default.
                switch (f4600.SaveType)
                {
                    case SaveType.R_NORMAL:
                        imageInfo.dwImageFlags = ImageFlags.IMAGEFLAG_CONTINUOUS;
                        break;

                    case SaveType.R_MOTION:
                        imageInfo.dwImageFlags = ImageFlags.IMAGEFLAG_MOTION;
                        break;

                    case SaveType.R_ALARM:
                        imageInfo.dwImageFlags = ImageFlags.IMAGEFLAG_ALARM;
                        break;
                }
            }

            return imageInfo;
        }

        
        #endregion
    }
}
