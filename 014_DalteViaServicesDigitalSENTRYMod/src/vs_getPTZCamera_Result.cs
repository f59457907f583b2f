/*
 * Holds PTZ settings for one camera: camera number, type id, port, address, active flag, dwell
 * seconds and preset number, every one nullable.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class vs_getPTZCamera_Result
    {
        public Nullable<short> PTZCameraNumber { get; set; }
        public Nullable<short> PTZTypeId { get; set; }
        public Nullable<short> Port { get; set; }
        public Nullable<short> PTZAddress { get; set; }
        public Nullable<bool> Active { get; set; }
        public Nullable<short> DwellSeconds { get; set; }
        public Nullable<short> PresetNumber { get; set; }
    }
}
