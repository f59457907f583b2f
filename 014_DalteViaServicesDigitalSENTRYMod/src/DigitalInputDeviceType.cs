namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    using System.Collections.Generic;
    /// <summary>
    /// This is the table that defines all the hardware for the Digital Input Device such as Alarm Inputs, Relay Outputs, DO Channels, 
    /// </summary>
    public class DigitalInputDeviceType
    {
        /// <summary>
        /// The collection starts empty, so DigitalInputDevices is never null on a new instance.
        /// </summary>
        public DigitalInputDeviceType()
        {
            this.DigitalInputDevices = new HashSet<DigitalInputDevice>();
        }
    
        public int DigitalInputDeviceTypeId { get; set; }
        public string DeviceName { get; set; }//TMulti Burst or similar
        /// <summary>
        /// NumAlarmInputs and NumRelayOuputs are strings, so they must be parsed before they are
        /// used as counts.
        /// </summary>
        public string NumAlarmInputs { get; set; }
        public string NumRelayOuputs { get; set; }
        public DateTime? LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
    
        public virtual ICollection<DigitalInputDevice> DigitalInputDevices { get; set; }
    }
}
