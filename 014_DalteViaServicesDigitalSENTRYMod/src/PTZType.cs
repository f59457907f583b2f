/*
 * Describes a PTZ type with an address range, a preset limit and a description, and links it to
 * the serial devices and camera assignments that use it.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    using System.Collections.Generic;
    
    public class PTZType
    {
        /// <summary>
        /// Both collections start empty, so a new type can be linked at once.
        /// </summary>
        public PTZType()
        {
            this.SerialInputDevices = new HashSet<SerialInputDevice>();
            this.CameraAssignments = new HashSet<CameraAssignment>();
        }
    
        /// <summary>
        /// A short key, which matches the Nullable&lt;short&gt; PTZTypeId on SerialInputDevice.
        /// </summary>
        public short PTZTypeId { get; set; }
        public string Description { get; set; }
        public int AddressMin { get; set; }
        public int AddressMax { get; set; }
        public int MaxPresets { get; set; }
        public System.Guid DMSID { get; set; }
    
        public virtual DM DM { get; set; }
        public virtual ICollection<SerialInputDevice> SerialInputDevices { get; set; }
        public virtual ICollection<CameraAssignment> CameraAssignments { get; set; }
    }
}
