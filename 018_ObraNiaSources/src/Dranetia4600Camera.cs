/*
 * Wraps one recorder channel as a camera that belongs to a Dranetia4600Source and hands live-video
 * provider creation back to that source. The PTZ control is built from the source's connection the
 * first time it is read, and only if the camera was constructed with PTZ enabled; otherwise the
 * property returns null. Snapshots are requested at the channel's own resolution.
 */
using System;
using System.Drawing;
using DXSharp;
using DXSharp.DX4600;
using System.Windows.Forms;
using Integral.ErrorHandler;
using ObraNia.Sources;

namespace ObraNia.Sources
{
    /// <summary>
    /// Represents a 4x00 video camera.
    /// </summary>
    [Serializable]
    internal sealed class Dranetia4600Camera : Camera
    {
        /// <summary>
        /// Creates the camera with PTZ disabled, so PTZControl always returns null for it.
        /// </summary>
        internal Dranetia4600Camera(
            Dranetia4600Source source,
            IChannel channel,
            string name,
            int number)
            : this(source, channel, name, number, false) { }

        internal Dranetia4600Camera(
            Dranetia4600Source source,
            IChannel channel,
            string name,
            int number,
            bool ptzEnabled)
            : base(source, name, number, 1)
        {
            this._ptzEnabled = ptzEnabled;
            this.DxChannel = channel;
        }

        public IChannel DxChannel { get; private set; }

        internal override object CreateProvider(RenderParameter parameter)
        {
            // The cast assumes the camera was built with a Dranetia4600Source; any other source
            // type throws InvalidCastException here.
            Dranetia4600Source source = (Dranetia4600Source)this.Source;
            return source.CreateProvider(this);
        }

        private IPTZControl _ptzControl;
        private bool _ptzEnabled;
        public override IPTZControl PTZControl
        {
            get
            {
                // Once created, the control is cached, so later reads return the same instance
                // bound to the connection of that moment.
                if (_ptzControl == null && this._ptzEnabled)
                {
                    DX4600System conn = ((Dranetia4600Source)this.Source).Connection.Connection;
                    _ptzControl = new Dranetia4600PTZControl(conn, this.DxChannel);
                }
                return _ptzControl;
            }
        }

        public override Image GetImage(DateTime imageTime)
        {
            return SnapshotProvider.GetSnapshot(this, new Size(this.DxChannel.Resolution.Width, this.DxChannel.Resolution.Height), imageTime);
        }

        public override ObraNia.Sources.CameraSourceType CameraSourceType
        {
            get
            {
                return ObraNia.Sources.CameraSourceType.DX4x00;
            }
        }
    }
}
