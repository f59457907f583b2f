/*
 * Stores one configuration value under a parent key and a subkey, with a description, a hidden
 * flag, flags for user update and delete, audit fields, and a DMSID next to its DM reference.
 */
using System;
namespace DalteViaServices.DigitalSENTRYModel
{
    public class ConfigurationParameter
    {
        public string ParentKey { get; set; }
        public string SubKey { get; set; }
        public string Value { get; set; }
        public bool Hidden { get; set; }
        public string Description { get; set; }
        public Nullable<System.DateTime> LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
        public bool UserUpdate { get; set; }
        public bool UserDelete { get; set; }
        public System.Guid DMSID { get; set; }
        
        public virtual DM DM { get; set; }
    }
}
