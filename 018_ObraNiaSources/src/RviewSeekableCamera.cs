/*
 * Wraps a recorded RView camera for playback of search results. OSD defaults are shared with the
 * parent RViewCamera when there is one, and CreateProvider picks a multi-stream or a single-stream
 * search video provider. Either provider is bound to the stored connection value and this camera's
 * Number.
 */
using System;
using ObraNia.Sources.Integration.MultiStream;
using Integral.Common.Utility;
using IntegralRVProviders;

namespace ObraNia.Sources
{
    [Serializable]
    sealed class RviewSeekableCamera : SeekableCamera
    {
        int _connection;

        internal RviewSeekableCamera(RViewCamera originalCamera, int connection)
            : base(originalCamera)
        {
            this._connection = connection;
        }

        public override VideoOSDSettings OSDDefaults
        {
            get
            {
                // Returns the parent's settings when the parent is an RViewCamera, so the seekable
                // copy shows the same OSD defaults as the live camera.
                var rviewCamera = Parent as RViewCamera;
                if (rviewCamera != null)
                {
                    return rviewCamera.OSDDefaults;
                }
                return base.OSDDefaults;
            }
            set
            {
                var rviewCamera = Parent as RViewCamera;
                if (rviewCamera != null)
                {
                    // The value is written to both the parent and the base, so they stay equal,
                    // and the base still keeps it when the parent is not an RViewCamera.
                    rviewCamera.OSDDefaults = value;
                }
                base.OSDDefaults = value;
            }
        }

        /// <summary>
        /// Initial call to create the underlying provider for this camera
        /// </summary>
        /// <param name="parameter">Render parameters for the provider</param>
        /// <returns>New underlying provider</returns>
        internal override object CreateProvider(RenderParameter parameter)
        {
            IRVSearchVideoProvider providerInstance = null;
            if (IsMultiStream)
            {
                // A multi-stream camera gets a provider sized by its number of stream ids, e.g.
                // three ids give a provider for three streams.
                providerInstance = new RVMultiStreamSearchSampleSampleProvider(MultiStreamIds.Length);
            }
            else
            {
                providerInstance = new CRVSearchVideoProviderClass();
            }

            if (providerInstance != null)
            {
                providerInstance.SetStreamInfo(_connection, Number);
                return providerInstance;
            }

            return null;
        }

        /// <summary>
        /// Retrives the camera source type
        /// </summary>
        public override CameraSourceType CameraSourceType
        {
            get {
                // Reported as DigitalSentry whatever the parent camera is.
                return ObraNia.Sources.CameraSourceType.DigitalSentry;
            }
        }
    }
}
