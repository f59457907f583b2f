using System;
using System.Drawing;

namespace DXSharp
{
    /// <summary>
    /// One frame received from a recorder, live or from a search. The recorder-specific classes
    /// (DX8100FrameData, DX4600FrameData) fill it from the native buffers and add their own fields.
    /// </summary>
    public abstract class FrameData
    {
        protected FrameData(ChannelInfo channel)
        {
            ChannelInfo = channel;
        }

        /// <summary>
        /// The channel the frame belongs to; handlers are looked up by it.
        /// </summary>
        public ChannelInfo ChannelInfo { get; private set; }

        /// <summary>
        /// The frame bytes, copied out of the native buffer.
        /// </summary>
        public byte[] Data { get; set; }

        /// <summary>
        /// Number of bytes in Data, 0 while no data is set.
        /// </summary>
        public int Length
        {
            get { return Data == null ? 0 : Data.Length; }
        }

        /// <summary>
        /// Local time of the frame; searches may adjust it to smooth playback.
        /// </summary>
        public DateTime Time { get; set; }

        public bool IsKeyFrame { get; set; }

        /// <summary>
        /// Picture size; Size.Empty for audio or when the recorder does not report it.
        /// </summary>
        public Size Resolution { get; set; }
    }
}
