/*
 * Describes a named location with audit fields, and links it to the camera and zone assignments
 * placed in it.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    using System.Collections.Generic;
    
    public class Location
    {
        /// <summary>
        /// Both collections begin empty rather than null, so a new instance can be enumerated or
        /// added to right away.
        /// </summary>
        public Location()
        {
            this.CameraAssignments = new HashSet<CameraAssignment>();
            this.ZoneAssignments = new HashSet<ZoneAssignment>();
        }
    
        public int LocationId { get; set; }
        public string LocationName { get; set; }
        public string LocationDesc { get; set; }
        /// <summary>
        /// Null when no update time has been recorded.
        /// </summary>
        public Nullable<System.DateTime> LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
    
        public virtual ICollection<CameraAssignment> CameraAssignments { get; set; }
        public virtual ICollection<ZoneAssignment> ZoneAssignments { get; set; }
    }
}
