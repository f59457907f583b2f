/*
 * Converts one VideoStream from the native SDK into managed frames. Each call produces at most one
 * video frame and one audio frame, and each frame copies its native buffer into a new byte array.
 * For raw pixel formats the copy is limited by the picture size. The key-frame flag depends on the
 * format: it is read from the native header, found by one of two shared static parsers, or left
 * true.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

namespace DXSharp.DX8100
{
    public class DX8100FrameData : FrameData
    {
        #region Methods
        /// <summary>
        /// The list holds zero, one or two frames, with video before audio, and it is empty when
        /// both buffer sizes are zero. isSearchFrame decides whether timestamps are read as local
        /// time or as UTC before both are converted to local time.
        /// </summary>
        public static List<FrameData> CreateFrameData(VideoStream videoStream, bool isSearchFrame)
        {
            var frameList = new List<FrameData>();
            if (videoStream.FrameItem.VideoBufferSize > 0)
            {               
                // The channel is made one-based. The second ChannelInfo argument is true here and
                // false for the audio frame. IsKeyFrame starts true and is changed below only for
                // some formats.
                var frameInfo = new DX8100FrameData(new ChannelInfo(videoStream.Channel + 1, true))
                {
                    Resolution = new Size((int)videoStream.FrameItem.Width, (int)videoStream.FrameItem.Height),
                    Time = videoStream.FrameItem.VideoTimeStamp.ToDateTime(isSearchFrame ? DateTimeKind.Local : DateTimeKind.Utc).ToLocalTime(),
                    IsKeyFrame = true,
                    RecordMode = videoStream.FrameItem.RecordMode,
                    VideoFormat = videoStream.FrameItem.VideoFormat,
                };
                uint bufferSize = videoStream.FrameItem.VideoBufferSize;
                // The product is formed in ulong so that width times height cannot overflow 32
                // bits.
                ulong pixelCount = (ulong)videoStream.FrameItem.Width * (ulong)videoStream.FrameItem.Height;
                // For raw pixel formats the copy is limited to 2 bytes per pixel for YUV16 and 3
                // for RGB24, and never exceeds the reported size. Example: a 640x480 RGB24 frame
                // with a reported size of 1,000,000 copies 921,600 bytes. Any other format copies
                // the full reported size.
                switch (videoStream.FrameItem.VideoFormat)
                {
                    case VideoFormat.FORMAT_YUV16:
                        bufferSize = (uint)Math.Min(pixelCount * 2, (ulong)videoStream.FrameItem.VideoBufferSize);
                        break;
                    case VideoFormat.FORMAT_RGB24:
                        bufferSize = (uint)Math.Min(pixelCount * 3, (ulong)videoStream.FrameItem.VideoBufferSize);
                        break;
                }
                frameInfo.Data = new byte[bufferSize];
                // After this copy the frame's data no longer depends on the native buffer.
                Marshal.Copy(videoStream.FrameItem.VideoBuffer, frameInfo.Data, 0, frameInfo.Data.Length);

                switch (videoStream.FrameItem.VideoFormat)
                {
                    case VideoFormat.FORMAT_DXNATIVE:
                        // For the native format, the frame is a key frame when bit 0x02 of the
                        // 32-bit value at byte offset 8 of the native buffer is clear.
                        frameInfo.IsKeyFrame = (Marshal.ReadInt32(videoStream.FrameItem.VideoBuffer, 8) & 0x02) == 0;
                        break;
                    case VideoFormat.FORMAT_DXCODEC_UNI_MPEG4:
                        frameInfo.IsKeyFrame = StaticMpeg4Parser.IsKeyFrame(frameInfo.Data);
                        break;
                    case VideoFormat.FORMAT_DXCODEC_UNI_H264:
                        frameInfo.IsKeyFrame = StaticH264Parser.IsKeyFrame(frameInfo.Data);
                        break;
                    // H263 frames, and any format not listed, keep the initial IsKeyFrame of true.
                    case VideoFormat.FORMAT_DXCODEC_UNI_H263:
                        //Doesn't have I-Frame only P-Frame
                        break;
                }

                frameList.Add(frameInfo);
            }
            
            // Audio is copied at its full reported size, with no cap.
            if (videoStream.FrameItem.AudioBufferSize > 0)
            {
                
                var audioFrameInfo = new DX8100FrameData(new ChannelInfo(videoStream.Channel + 1, false))
                {
                    Time = videoStream.FrameItem.AudioTimeStamp.ToDateTime(isSearchFrame ? DateTimeKind.Local : DateTimeKind.Utc).ToLocalTime(),
                    IsKeyFrame = true,
                    AudioChannels = videoStream.FrameItem.AudioChannels,
                    AudioFormat = videoStream.FrameItem.AudioFormat,
                    AudioLength = videoStream.FrameItem.AudioLength,
                    RecordMode = videoStream.FrameItem.RecordMode,
                    SamplePerBit = videoStream.FrameItem.SamplePerBit,
                    SamplePerSecond = videoStream.FrameItem.SamplePerSecond,
                };
                audioFrameInfo.Data = new byte[videoStream.FrameItem.AudioBufferSize];
                Marshal.Copy(videoStream.FrameItem.AudioBuffer, audioFrameInfo.Data, 0, audioFrameInfo.Data.Length);
                frameList.Add(audioFrameInfo);
            }
            return frameList;
        }

        public DX8100FrameData(ChannelInfo channel)
            : base(channel)
        {

        }
        #endregion
        #region Data
        /// <summary>
        /// Both parsers are created once and shared by every call to CreateFrameData.
        /// </summary>
        protected static readonly Mpeg4Parser StaticMpeg4Parser = new Mpeg4Parser();
        protected static readonly H264Parser StaticH264Parser = new H264Parser();
        #endregion

        #region Properties
        public VideoFormat VideoFormat { get; set; }
        public RecordMode RecordMode { get; set; }
        public int AudioLength { get; set; }
        public int AudioFormat { get; set; }
        public int SamplePerSecond { get; set; }
        public int SamplePerBit { get; set; }
        public int AudioChannels { get; set; }
        #endregion
    }
}
