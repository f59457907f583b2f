using System.Drawing;

namespace DXSharp.DX4600
{
    /// <summary>
    /// A channel of a DX4600 described by the CameraInfo it was built with; every IChannel property
    /// is read from it, and its numeric flags count as set when nonzero.
    /// </summary>
    public class DX4600Channel : IChannel
    {
        public DX4600Channel(int channel, CameraInfo info)
        {
            ChannelNumber = channel;
            CameraInfo = info;
        }

        public CameraInfo CameraInfo { get; protected set; }

        #region IChannel Members
        public int ChannelNumber { get; protected set; }
        public string Name { get { return CameraInfo.CameraName; } }
        public bool HasVideo { get { return true; } }
        public bool HasAudio { get { return CameraInfo.Audio != 0; } }
        public Size Resolution { get { return new Size(CameraInfo.Width, CameraInfo.Height); } }
        public int Framerate { get { return CameraInfo.Framerate; } }
        public bool IsDisabled { get { return CameraInfo.CameraDisabled != 0; } }
        public bool IsCovert { get { return CameraInfo.Covert != 0; } }
        public bool IsPtz { get { return CameraInfo.PTZ != 0; } }
        #endregion
    }
}
