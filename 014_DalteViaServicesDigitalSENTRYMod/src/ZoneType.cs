/*
 * Holds a zone category with a UserType flag and the set of zones that use it, which starts empty.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    using System.Collections.Generic;
    
    public partial class ZoneType
    {
        public ZoneType()
        {
            this.ZoneAssignments = new HashSet<ZoneAssignment>();
        }
    
        public int ZoneTypeId { get; set; }
        /// <summary>
        /// The property is named ZoneType1 because C# forbids a member that shares its enclosing
        /// type's name.
        /// </summary>
        public string ZoneType1 { get; set; }
        public bool UserType { get; set; }
        public Nullable<System.DateTime> LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
    
        public virtual ICollection<ZoneAssignment> ZoneAssignments { get; set; }
    }
}
