/*
 * Read-only descriptive properties that extend ICamera with name, type, compression, description,
 * resolution, frame rate, quality, motion and PTZ flags, network address, manufacturer and stream
 * number. IStream and IServiceProvider are already inherited through ICamera.
 */
using System;

namespace ObraNia.Sources
{
    public interface ICameraDetails : ICamera, IStream, IServiceProvider
    {
        string CameraName { get; }
        string CameraType { get; }
        string Compression { get; }
        string Description { get; }
        int FrameRate { get; }
        int Height { get; }
        bool InCameraMotionEnabled { get; }
        bool IsPtzCamera { get; }
        string IPAddress { get; }
        string Manufacturer { get; }
        int Quality { get; }
        int StreamNumber { get; }
        int Width { get; }
    }
}
