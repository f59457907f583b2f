/*
 * Describes one video input device on a computer: its type, capture settings, relay and
 * alarm-frame settings, serial numbers and audit fields, plus four child collections and its
 * Computer and VideoInputDeviceType references. The constructor fills each collection with an
 * empty HashSet, so a new object can take children at once. ComputerId and VideoInputDeviceTypeId
 * are nullable, so a device may exist with neither a computer nor a type set.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    using System.Collections.Generic;
    
    public class VideoInputDevice
    {
        public VideoInputDevice()
        {
            // A HashSet compares items with their Equals and GetHashCode, so adding the same
            // object twice leaves a single entry.
            this.AnalogOutputs = new HashSet<AnalogOutput>();
            this.AudioChannels = new HashSet<AudioChannel>();
            this.CameraAssignments = new HashSet<CameraAssignment>();
            this.CameraAudioAssociations = new HashSet<CameraAudioAssociation>();
        }
    
        public int VideoInputDeviceId { get; set; }
        public Nullable<int> VideoInputDeviceTypeId { get; set; }
        public Nullable<int> VideoInputDeviceNumber { get; set; }
        public Nullable<int> ComputerId { get; set; }
        public Nullable<short> MaxVideoInputs { get; set; }
        public Nullable<int> VideoStandard { get; set; }
        public int VideoType { get; set; }
        public Nullable<int> FramesPerSecond { get; set; }
        public bool UsedForCapture { get; set; }
        public bool ChangedFlag { get; set; }
        public Nullable<short> OSDBackGround { get; set; }
        public Nullable<int> DefaultOutputAlarmState { get; set; }
        public Nullable<System.DateTime> LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
        public Nullable<int> XPressSerialNum { get; set; }
        public Nullable<int> FrameServerSerialNum { get; set; }
        public Nullable<int> FrameServerVersion { get; set; }
        /// <summary>
        /// These short fields hold −32768 to 32767 and, unlike the nullable fields above, read as 0
        /// when never set.
        /// </summary>
        public short ReservedAlarmFrames { get; set; }
        public short AlarmFramesPerCamera { get; set; }
        public short RelayConfig { get; set; }
        public short RelayInterval { get; set; }
        public string BoardMiscData1 { get; set; }
    
        public virtual ICollection<AnalogOutput> AnalogOutputs { get; set; }
        public virtual ICollection<AudioChannel> AudioChannels { get; set; }
        public virtual ICollection<CameraAssignment> CameraAssignments { get; set; }
        public virtual ICollection<CameraAudioAssociation> CameraAudioAssociations { get; set; }
        public virtual Computer Computer { get; set; }
        public virtual VideoInputDeviceType VideoInputDeviceType { get; set; }
    }
}
