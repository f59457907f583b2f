/*
 * Holds one default value for a named table field, with Value kept as a string beside its
 * FieldType, plus audit fields and a DM reference keyed by DMSID.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class TableDefault
    {
        public string TableName { get; set; }
        public string FieldName { get; set; }
        public string Value { get; set; }
        public string FieldType { get; set; }
        public Nullable<System.DateTime> LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
        public System.Guid DMSID { get; set; }
    
        public virtual DM DM { get; set; }
    }
}
