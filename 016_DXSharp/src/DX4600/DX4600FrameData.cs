using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace DXSharp.DX4600
{
    public class DX4600FrameData : FrameData
    {
        /// <summary>
        /// Copies one native frame out of the callback's buffer. Frames not flagged as video (audio)
        /// get the audio ChannelInfo of the same channel and count as key frames; video frames are
        /// key frames when the recorder marks them as I-frames.
        /// </summary>
        public static DX4600FrameData CreateFrameData(DataFormat dataFormat, IntPtr realData)
        {
            // The recorder numbers channels from 0, ChannelInfo from 1.
            bool isVideo = (dataFormat.DataType & DataType.D_VIDEO) != 0;
            var frame = new DX4600FrameData(new ChannelInfo(dataFormat.Channel + 1, isVideo))
            {
                CodecType = dataFormat.CodecType,
                SaveType = dataFormat.SaveType,
                FrameType = dataFormat.FrameType,
                Time = Win32.ToDateTime(dataFormat.Time, DateTimeKind.Local),
                IsKeyFrame = !isVideo || dataFormat.FrameType == FrameType.I_FRAME,
            };
            if (isVideo)
            {
                frame.Resolution = new Size(dataFormat.Width, dataFormat.Height);
            }

            // The buffer is only valid during the callback, so the bytes are copied.
            frame.Data = new byte[dataFormat.DataSize];
            if (frame.Data.Length > 0)
            {
                Marshal.Copy(realData, frame.Data, 0, frame.Data.Length);
            }
            return frame;
        }

        public DX4600FrameData(ChannelInfo channel)
            : base(channel)
        {
        }

        public CodecType CodecType { get; set; }
        public SaveType SaveType { get; set; }
        public FrameType FrameType { get; set; }
    }
}
