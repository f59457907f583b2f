namespace ObraNia.Sources
{
    /// <summary>
    /// Represents in-camera motion configuration for a <see cref="ICamera">camera</see>.
    /// Disclaimer: this interface is NOT intended to provide motion-based searching, it is only for in-camera motion configuration.
    /// Within Display Studio, use the ISmartSearch interface to implement motion-based searching of video.
    /// </summary>
    public interface IMotionConfiguration
    {
        /// <summary>
        /// Motion configurations that have been configured
        /// </summary>
        IMotionMask[] MotionMasks
        {
            get;
        }

        /// <summary>
        /// Maximum number of motion mask configurations allowed
        /// </summary>
        int MaxMotionMasks
        {
            get;
            set;
        }

        /// <summary>
        /// Maximum sensitivity allowed for a motion configuration
        /// </summary>
        int MaxSensitivity
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether motion detection is enabled.
        /// </summary>
        bool MotionEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// Reference count used to multiplex the use of configured motion on a device. Deprecated.
        /// </summary>
        ushort ReferenceCount
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the number of frames with motion that must occur to raise the camera alarm.
        /// </summary>
        ushort AlarmMotionFrames
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the number of frames with no motion that must occur to cancel the camera alarm.
        /// </summary>
        ushort AlarmResetFrames
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets an amount of time in seconds to store frames prior to the actual alarm with motion. Deprecated.
        /// </summary>
        ushort PreAlarmFrames
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets an amount of time in seconds to store frames after the actual alarm with motion. Deprecated.
        /// </summary>
        ushort PostAlarmFrames
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether Display Studio is to use in-camera motion configuration hardware for motion detection.
        /// </summary>
        bool InCameraMotion
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether Display Studio is to use on-server motion configuration hardware for motion detection.
        /// </summary>
        bool OnServerMotion
        {
            get;
            set;
        }
    }
}
