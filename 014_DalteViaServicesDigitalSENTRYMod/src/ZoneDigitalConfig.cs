/*
 * Links a zone to a digital input point through ZoneId and DigitalInputPointId, with references to
 * both entities and LastUpdated and UpdatedBy fields.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public partial class ZoneDigitalConfig
    {
        public int ZoneId { get; set; }
        public int DigitalInputPointId { get; set; }
        public Nullable<System.DateTime> LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
    
        public virtual DigitalInputPoint DigitalInputPoint { get; set; }
        public virtual ZoneAssignment ZoneAssignment { get; set; }
    }
}
