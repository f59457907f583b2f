/*
 * Exposes a camera's CameraInfo through IChannel under a fixed channel number, reading name,
 * audio, enabled, covert and PTZ state from it on each access.
 */
using System.Drawing;

namespace DXSharp.DX8100
{
    public class DX8100Channel : IChannel
    {
        public DX8100Channel(int channel, CameraInfo info)
        {
            ChannelNumber = channel;
            CameraInfo = info;
        }

        public CameraInfo CameraInfo { get; protected set; }

        #region IChannel Members
        public int ChannelNumber { get; protected set; }
        public string Name { get { return CameraInfo.CameraName; } }
        public bool HasVideo { get { return true; } }
        public bool HasAudio { get { return CameraInfo.AudioEnable; } }
        /// <summary>
        /// Resolution and frame rate are not taken from CameraInfo but fixed at Size.Empty and
        /// zero.
        /// </summary>
        public Size Resolution { get { return Size.Empty; } }
        public int Framerate { get { return 0; } }
        public bool IsDisabled { get { return !CameraInfo.CameraEnable; } }
        public bool IsCovert { get { return (CameraInfo.SecurePolarity != 0); } }
        public bool IsPtz { get { return CameraInfo.PTZEnable; } }
        #endregion
    }
}
