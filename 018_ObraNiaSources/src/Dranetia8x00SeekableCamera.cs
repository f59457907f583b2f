/*
 * Turns a live Dranetia 8x00 camera into a seekable one. It records the output source and, when
 * that source is an ISearch, copies its time window. Playback comes from the owning
 * Dranetia8x00Source, which builds a search sample provider using this camera's TimeStart and
 * TimeEnd.
 */
using System;
using ObraNia.Sources.Features.DirectShow;
using DXSharp.DX8100;

namespace ObraNia.Sources
{
    /// <summary>
    /// Dranetia 8x00 Seekable camera
    /// </summary>
    [Serializable]
    internal sealed class Dranetia8x00SeekableCamera : SeekableCamera
    {
        #region Constructor

        public Dranetia8x00SeekableCamera(Dranetia8x00Camera originalCamera, ISource source)
            : base(originalCamera)
        {
            this.Source = source;

            ISearch search = source as ISearch;
            // For a source that is not an ISearch, TimeStart and TimeEnd keep whatever the base
            // constructor set.
            if (search != null)
            {
                this.TimeStart = search.TimeStart;
                this.TimeEnd = search.TimeEnd;
            }
        }

        #endregion Constructor

        #region SeekableCamera Members

        internal override object CreateProvider(RenderParameter parameter)
        {
            // Requires the parent to be a Dranetia8x00Camera owned by a Dranetia8x00Source; any other
            // type throws InvalidCastException.
            return ((Dranetia8x00Source)((Dranetia8x00Camera)Parent).Source).CreateProvider(this);
        }

        #endregion SeekableCamera Members

        /// <summary>
        /// Reports DX8x00 regardless of the wrapped camera.
        /// </summary>
        public override CameraSourceType CameraSourceType
        {
            get
            {
                return ObraNia.Sources.CameraSourceType.DX8x00;
            }
        }
    }
}
