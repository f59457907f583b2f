using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace ObraNia.Sources
{
    /// <summary>
    /// Contains the Volume information for an audio input
    /// </summary>
    [Serializable]
    public class AudioChannelInfo
    {
        /// <summary>
        /// The channel number
        /// </summary>
        public int Number;

        /// <summary>
        /// The channel name
        /// </summary>
        public string Name;

        /// <summary>
        /// Enable/Disable audio recording. 
        /// </summary>
        public AudioRecordOption RecordEnable;

        /// <summary>
        /// Enable/Disable live monitoring
        /// </summary>
        public bool LiveMonitorEnable;
    }

    /// <summary>
    /// Defines an association between an audiochannel and an overlay group channel.
    /// </summary>
    public class AudioAssociation : IAudioAssociation
    {
        private int mChannelNumber;
        private string mIPAddress;

        /// <summary>
        /// Gets or sets the <see cref="ICamera.Number"/> of this audio association.
        /// </summary>
        public int ChannelNumber
        {
            get { return mChannelNumber; }
            set { mChannelNumber = value; }
        }

        /// <summary>
        /// Gets or sets the IP address of this associated audio channel.
        /// </summary>
        public string IPAddress
        {
            get { return mIPAddress; }
            set { mIPAddress = value; }
        }
    }
    /// <summary>
    /// Contains information about a given camera when defining a record event for one or more cameras.
    /// </summary>
    public class RecordCameraInfo
    {
        /// <summary>
        /// Camera description for this camera in the event.
        /// </summary>
        public string Description;
        /// <summary>
        ///  Initial delay before beginning recording.
        /// </summary>
        public TimeSpan BeginRecordDelay;
        /// <summary>
        /// Recording duration.
        /// </summary>
        public TimeSpan Duration;
        /// <summary>
        /// Sets/Gets if the camera is part of an alarm.
        /// </summary>
        public bool Alarmed;
        /// <summary>
        /// Determines whether or not the system should generate an event when a manual record event is initiated.
        /// </summary>
        public bool GenerateEventOnManualRecord;
        /// <summary>
        /// Sets/Gets the recording speed for the camera.
        /// </summary>
        public RecordSpeed Speed;
        /// <summary>
        /// Determines whether or not the system should overlay the 'Description' value onto the video.
        /// </summary>
        public bool ShowDescriptionAsOverlay;
        /// <summary>
        /// Sets/Gets the number of seconds to record before the start of the alarm. Not supported by uncompressed storage.
        /// </summary>
        public TimeSpan PreAlarm = TimeSpan.MaxValue;
        /// <summary>
        /// Sets/Gets the number of seconds to record after the start of the alarm. Not supported by uncompressed storage.
        /// </summary>
        public TimeSpan PostAlarm = TimeSpan.MaxValue;
        /// <summary>
        /// A collection of cameras to record.
        /// </summary>
        public CameraCollection Cameras = new CameraCollection();
    }
}
