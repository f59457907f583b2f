/*
 * Describes one computer: its name, location, IP and MAC addresses, several numeric settings,
 * license and audit fields, and a DMSID value next to a DM reference. The constructor fills each
 * of the six child collections with an empty set (camera group audio, COM ports, licenses, storage
 * locations, video archives and video input devices), so code can add to any of them at once. The
 * single DM reference gets no default and stays null until it is set.
 */
using System;
using System.Collections.Generic;
namespace DalteViaServices.DigitalSENTRYModel
{
    public class Computer
    {
        public Computer()
        {
            this.CameraGroupAudios = new HashSet<CameraGroupAudio>();
            this.ComPorts = new HashSet<ComPort>();
            this.ComputerLicenses = new HashSet<ComputerLicense>();
            this.StorageLocations = new HashSet<StorageLocation>();
            this.VideoArchives = new HashSet<VideoArchive>();
            this.VideoInputDevices = new HashSet<VideoInputDevice>();
        }
        public int ComputerId { get; set; }
        public string ComputerName { get; set; }
        public string Location { get; set; }
        public string IPAddress { get; set; }
        public Nullable<int> PrealarmMB { get; set; }
        public Nullable<int> VideoServerPort { get; set; }
        public Nullable<System.DateTime> LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
        public Nullable<int> CopyToServer { get; set; }
        /// <summary>
        /// A nullable byte, so the value is either absent or a whole number from 0 to 255.
        /// </summary>
        public Nullable<byte> ContinuousPercent { get; set; }
        public string MacAddress { get; set; }
        /// <summary>
        /// Unlike the nullable settings above, this short cannot be null and defaults to 0.
        /// </summary>
        public short AnalogLicense { get; set; }
        /// <summary>
        /// Guid is a struct, so this holds Guid.Empty until it is assigned and is never null.
        /// </summary>
        public System.Guid DMSID { get; set; }
        
        public virtual ICollection<CameraGroupAudio> CameraGroupAudios { get; set; }
        public virtual ICollection<ComPort> ComPorts { get; set; }
        public virtual DM DM { get; set; }
        public virtual ICollection<ComputerLicense> ComputerLicenses { get; set; }
        public virtual ICollection<StorageLocation> StorageLocations { get; set; }
        public virtual ICollection<VideoArchive> VideoArchives { get; set; }
        public virtual ICollection<VideoInputDevice> VideoInputDevices { get; set; }
    }
}
