/*
 * Ties an email entry to a camera by EmailId and CameraId, with Type, Width and Height as shorts
 * and a Quality byte ranging from 0 to 255.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public partial class ZoneImageAssignment
    {
        public int EmailId { get; set; }
        public int CameraId { get; set; }
        public short Type { get; set; }
        public short Width { get; set; }
        public short Height { get; set; }
        public byte Quality { get; set; }
    
        public virtual CameraAssignment CameraAssignment { get; set; }
        public virtual ZoneEmailAssignment ZoneEmailAssignment { get; set; }
    }
}
