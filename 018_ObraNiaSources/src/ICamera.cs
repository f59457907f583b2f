using System;
using System.Drawing;

namespace ObraNia.Sources
{
    /// <summary>
    /// Camera stream exposed by a recorder. GetImage with DateTime.MinValue returns the first
    /// available image.
    /// </summary>
    public interface ICamera : IStream, IServiceProvider
    {
        int Detected
        {
            get;
            set;
        }

        IAudioChannel AssociatedAudioChannel
        {
            get;
            set;
        }

        IPTZControl PTZControl { get; }
        double AspectRatio { get; }

        VideoOSDSettings OSDDefaults { get; set; }

        /// <summary>
        /// Get the type of encoder (capture card) and compression used for this camera.
        /// </summary>
        CaptureHardware CaptureHardware { get; }

        /// <summary>
        /// Integer identifier for the camera within Display Studio
        /// </summary>
        int CameraID { get; }

        /// <summary>
        /// Settable, so the source may adjust this flag after creation.
        /// </summary>
        bool IsIpCamera { get; set; }

        bool HasVideo { get; set; }

        CameraSourceType CameraSourceType { get; }

        /// <summary>
        /// Retrieves the image at the specified time.
        /// </summary>
        /// <param name="imageTime">Pass <see cref="DateTime.MinValue"/> to receive the first available image.</param>
        /// <returns>Image at the specified time</returns>
        System.Drawing.Image GetImage(DateTime imageTime);
    }
}
