/*
 * Wraps one DX8100 channel as a camera of a Dranetia8x00Source, with live-provider creation
 * handled by that source. A PTZ control is built from the source's connection on first read, only
 * when PTZ was enabled at construction, and then cached. Snapshots use the channel's reported
 * resolution.
 */
using System;
using System.Drawing;
using DXSharp;
using DXSharp.DX8100;
using System.Windows.Forms;
using Integral.ErrorHandler;

namespace ObraNia.Sources
{
    /// <summary>
    /// Represents a 8100 video camera.
    /// </summary>
    [Serializable]
    internal sealed class Dranetia8x00Camera : Camera
    {
        internal Dranetia8x00Camera(
            Dranetia8x00Source source,
            IChannel channel,
            string name,
            int number,
            bool ptzEnabled)
            : base(source, name, number, 1)
        {
            this._ptzEnabled = ptzEnabled;
            this.DxChannel = channel;
        }

        internal override object CreateProvider(RenderParameter parameter)
        {
            // The cast assumes a Dranetia8x00Source; a camera built with any other source throws
            // InvalidCastException here.
            Dranetia8x00Source source = (Dranetia8x00Source)this.Source;
            return source.CreateProvider(this);
        }
        public IChannel DxChannel { get; private set; }


        private IPTZControl _ptzControl;
        private bool _ptzEnabled;
        public override IPTZControl PTZControl
        {
            get
            {
                // With PTZ disabled this stays null on every read; otherwise the first read binds
                // the control to the connection's current DX8100System.
                if (_ptzControl == null && this._ptzEnabled)
                {
                    DX8100System conn = ((Dranetia8x00Source)this.Source).Connection.Connection;
                    _ptzControl = new Dranetia8x00PTZControl(conn, this.DxChannel);
                }
                return _ptzControl;
            }
        }

        public override Image GetImage(DateTime imageTime)
        {
            return SnapshotProvider.GetSnapshot(this, new Size(this.DxChannel.Resolution.Width, this.DxChannel.Resolution.Height), imageTime);
        }

        public override CameraSourceType CameraSourceType
        {
            get
            {
                return CameraSourceType.DX8x00;
            }
        }
    }
}
