/*
 * Row of archive configuration parameters: a parent key and a sub key naming a string value, a
 * Hidden flag, a description and optional audit fields.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class as_GetArchiveConfigurationParameters_Result
    {
        public string ParentKey { get; set; }
        public string SubKey { get; set; }
        public string Value { get; set; }
        public bool Hidden { get; set; }
        public string Description { get; set; }
        public Nullable<System.DateTime> LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
    }
}
