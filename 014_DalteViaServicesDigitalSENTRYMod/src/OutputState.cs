/*
 * Stores short-valued output and input bounds for one video input device type, linked to that type
 * and to a DM row by their keys.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class OutputState
    {
        public int VideoInputDeviceTypeId { get; set; }
        public short MaxOutput { get; set; }
        public short MinInput { get; set; }
        public short MaxInput { get; set; }
        public System.Guid DMSID { get; set; }
    
        public virtual DM DM { get; set; }
        public virtual VideoInputDeviceType VideoInputDeviceType { get; set; }
    }
}
