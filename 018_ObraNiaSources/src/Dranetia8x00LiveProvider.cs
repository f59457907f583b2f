/*
 * Supplies the DirectShow media format and per-frame image info for live video from a DX8100
 * channel. GetMediaFormat picks a frame size and describes it as YUY2 video with two bytes per
 * pixel. CreateDSImageInfo stamps each frame's info with the DX8100 id and an image flag taken
 * from the frame's record mode.
 */
using DXSharp;
using DXSharp.DX8100;
using ObraNia.Sources.Features.DirectShow;
using Integral.SampleExtraData;
using System.Drawing;
namespace ObraNia.Sources
{
    public class Dranetia8x00LiveProvider : DXLiveSampleProviderBase
    {
        public Dranetia8x00LiveProvider(IRecorder recorder, DX8100System system, IChannel channel)
            : base(recorder, system, channel)
        {
            MaxCachedFrames = 10;
        }
        /// <summary>
        /// The resolution comes from the frame when one is given, otherwise from the channel, then
        /// from the channel's IP camera settings, and finally defaults to 720x480. A null frame
        /// with no channel resolution needs Channel to be a DX8100Channel, because the cast is
        /// dereferenced.
        /// </summary>
        internal override DShowMediaFormat GetMediaFormat(FrameData data)
        {
            Size resolution = Size.Empty;
            if (data != null)
            {
                resolution = data.Resolution;
            }
            else
            {
                if (Channel.Resolution != Size.Empty)
                {
                    resolution = Channel.Resolution;
                }
                else
                {
                    if ((Channel as DX8100Channel).CameraInfo.IPCameraSettings.Resolution != Size.Empty)
                    {
                        resolution = (Channel as DX8100Channel).CameraInfo.IPCameraSettings.Resolution;
                    }
                    else
                    {
                        resolution = new Size(720, 480);
                    }
                }
            }
            DShowMediaFormat format = new DShowMediaFormat();
            format.Planes = 1;
            format.Compression = DShowMediaFormat.MakeFourCC('Y', 'U', 'Y', '2');
            format.SubType = DShowMediaFormat.MEDIASUBTYPE_DX8100;
            format.Width = resolution.Width;
            format.Height = resolution.Height;
            format.BitCount = 24;
            // YUY2 packs two bytes per pixel, so 720x480 gives 691200 bytes, and FixedSizeSamples
            // false allows the sample size to vary.
            format.SizeImage = format.Width * format.Height * 2;
            format.MajorType = DShowMediaFormat.MEDIATYPE_Video;
            format.FixedSizeSamples = false;
            format.TemporalCompression = true;
            format.FormatType = DShowMediaFormat.FORMAT_VideoInfo;
            return format;
        }
        internal override DSIMAGEINFO CreateDSImageInfo(FrameData frame)
        {
            DSIMAGEINFO info = base.CreateDSImageInfo(frame);
            info.dwSize = (uint)DSImageInfoSize;
            info.dwId = DSIMAGEINFO_ID.DX8100;
            DX8100FrameData dx8100Frame = frame as DX8100FrameData;
            if (dx8100Frame != null)
            {
                // Flags are assigned, not OR-ed, so when several mode bits are set the last
                // matching check wins: Manual over Alarm over Motion over Normal. A frame that is
                // not DX8100FrameData, or that has none of these bits, keeps the flags set by the
                // base.
                if ((dx8100Frame.RecordMode & RecordMode.Normal) != 0)
                {
                    info.dwImageFlags = ImageFlags.IMAGEFLAG_CONTINUOUS;
                }
                if ((dx8100Frame.RecordMode & RecordMode.Motion) != 0)
                {
                    info.dwImageFlags = ImageFlags.IMAGEFLAG_MOTION;
                }
                if ((dx8100Frame.RecordMode & RecordMode.Alarm) != 0)
                {
                    info.dwImageFlags = ImageFlags.IMAGEFLAG_ALARM;
                }
                if ((dx8100Frame.RecordMode & RecordMode.Manual) != 0)
                {
                    info.dwImageFlags = ImageFlags.IMAGEFLAG_MANUAL;
                }
            }
            return info;
        }
    }
}
