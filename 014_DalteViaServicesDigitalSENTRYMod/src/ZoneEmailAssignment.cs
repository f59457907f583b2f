/*
 * Holds an email address entry for a zone, keyed by EmailId, with a byte of Flags and the image
 * rows attached to it.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    using System.Collections.Generic;
    
    public partial class ZoneEmailAssignment
    {
        /// <summary>
        /// Starts ZoneImageAssignments empty, so images can be added straight away.
        /// </summary>
        public ZoneEmailAssignment()
        {
            this.ZoneImageAssignments = new HashSet<ZoneImageAssignment>();
        }
    
        public int EmailId { get; set; }
        public int ZoneId { get; set; }
        public string Address { get; set; }
        public byte Flags { get; set; }
    
        public virtual ZoneAssignment ZoneAssignment { get; set; }
        public virtual ICollection<ZoneImageAssignment> ZoneImageAssignments { get; set; }
    }
}
