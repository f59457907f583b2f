using System;
using Integral;
using Integral.Common;
using Dranetia.Endura.Stream;
using Dranetia.Endura;

namespace ObraNia.Sources.Integration.Dranetia.DranetiaEndura
{
    [Serializable]
    internal sealed class DranetiaEnduraSeekableCamera : SeekableCamera
    {
        /// <summary>The available stream parameters.</summary>
        private DranetiaEnduraStreamParameters[] _streamParameters;

        /// <summary>Initializes a new instance of the <see cref="DranetiaEnduraSeekableCamera"/> class.</summary>
        /// <param name="originalCamera">The original camera.</param>
        /// <param name="streamParameters">The stream parameters to utilize.</param>
        public DranetiaEnduraSeekableCamera(
            DranetiaEnduraCamera originalCamera,
            DranetiaEnduraStreamParameters[] streamParameters)
            : base(originalCamera)
        {
            // The array is stored by reference, not copied. It must be non-empty, or the index 0
            // reads below throw.
            _streamParameters = streamParameters;

            // Assign the start/end time member.
            TimeStart = _streamParameters[0].StartTime.Time;
            TimeEnd = _streamParameters[0].EndTime.Time;
        }

        #region Methods =============================================================================================
        /// <summary>Creates a search video provider for this camera.</summary>
        /// <param name="parameter">The render parameter.</param>
        /// <returns>The created provider (as an object) or null.</returns>
        internal override object CreateProvider(RenderParameter parameter)
        {
            // The cast throws InvalidCastException if the parent source is not a
            // DranetiaEnduraSource.
            DranetiaEnduraSource dranetiaSource = (DranetiaEnduraSource)this.Parent.Source;
            return dranetiaSource.CreateProvider(this);
        }
        #endregion ==================================================================================================

        #region Properties ==========================================================================================

        internal DranetiaEnduraStreamParameters[] StreamParameters
        {
            get { return _streamParameters; }
        }

        /// <summary>Gets the camera source type.</summary>
        public override CameraSourceType CameraSourceType
        {
            get { return CameraSourceType.Endura; }
        }
        #endregion ==================================================================================================
    }
}
