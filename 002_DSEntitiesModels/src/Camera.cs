using System;

namespace DSEntities.Models
{
    /// <summary>
    /// Plain settings model for one camera; unlike the other models it does not derive from
    /// DsEntity, so it has no Clone. A camera is identified by Id, or by RecorderIp together with
    /// Number, since Number alone repeats across recorders.
    /// </summary>
    public class Camera
    {
        /// <summary> Id for this camera </summary>
        public string Id { get; set; }


        /// <summary>Address of the recorder that controls this camera.</summary>
        public string RecorderIp { get; set; }

        /// <summary> The sequential number of the camera on its recorder (the same number may be assigned to cameras on multiple recorders).
        /// </summary>
        public int Number { get; set; }

        /// <summary>The Address for the camera.</summary>
        public string Ip { get; set; }

        /// <summary> The recording format required to be sent back from the camera.</summary>
        public string StreamType { get; set; }

        /// <summary>Name of the camera.</summary>
        public string Name { get; set; }

        /// <summary>Type of destiny camera. </summary>
        public string Type { get { return "video"; } }

        /// <summary>Camera's compression type.</summary>
        public string Compression { get; set; }

        /// <summary>The text set in the administration console on the camera to describe it.</summary>
        public string Description { get; set; }

        /// <summary>Frame rate at which the camera is set to record.</summary>
        public int FrameRate { get; set; }

        /// <summary>Resolution height at which the camera is set to record (in pixels).</summary>
        public int Height { get; set; }

        /// <summary>Whether motion is turned on in the camera's settings.</summary>
        public bool InCameraMotionEnabled { get; set; }

        /// <summary>Whether the camera has PTZ support.</summary>
        public bool IsPtzCamera { get; set; }

        /// <summary>Camera's IP.</summary>
        public string IPAddress { get; set; }

        /// <summary>Camera's manufacturer.</summary>
        public string Manufacturer { get; set; }

        /// <summary>Quality in which the camera's set to record.</summary>
        public int Quality { get; set; }

        /// <summary>Resolution width at which the camera is set to record (in pixels).</summary>
        public int Width { get; set; }

        /// <summary>Whether the camera is an IP camera. </summary>
        public bool IsIpCamera { get; set; }

        /// <summary>Whether the camera records any video at all. </summary>
        public bool HasVideo { get; set; }
    }
}
