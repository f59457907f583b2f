/*
 * Describes one serial port on a computer, links that computer by id and by reference, and
 * collects the serial input devices attached to the port.
 */
using System;
using System.Collections.Generic;
namespace DalteViaServices.DigitalSENTRYModel
{
    public class ComPort
    {
        public ComPort()
        {
            // A new port starts with an empty device set, so the collection is not null before
            // anything is added.
            this.SerialInputDevices = new HashSet<SerialInputDevice>();
        }
        public int ComPortId { get; set; }
        public int ComputerId { get; set; }
        public string ComPortName { get; set; }
        public Nullable<System.DateTime> LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
        
        public virtual Computer Computer { get; set; }
        public virtual ICollection<SerialInputDevice> SerialInputDevices { get; set; }
    }
}
