/*
 * A named serial communication type with audit fields; SerialInputDevice refers to it through a
 * field of the same name, SerialComTypeId.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class SerialComType
    {
        public int SerialComTypeId { get; set; }
        public string SerialComTypeName { get; set; }
        public Nullable<System.DateTime> LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
        public System.Guid DMSID { get; set; }
    
        public virtual DM DM { get; set; }
    }
}
