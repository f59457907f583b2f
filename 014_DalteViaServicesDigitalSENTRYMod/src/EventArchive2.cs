namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The main event archive that tracks all events occurrences such as motion detection, sequence and alarm events
    /// </summary>
    public class EventArchive2
    {
        /// <summary>
        /// The collection starts empty, so CameraAssignments is never null on a new instance.
        /// </summary>
        public EventArchive2()
        {
            this.CameraAssignments = new HashSet<CameraAssignment>();
        }
    
        public int EventId { get; set; }//primary key
        public int EventTypeId { get; set; }//this relates back to the tblEventArchiveType
        public int ZoneId { get; set; }//associates this to a specific zone
        public DateTime EventTime { get; set; }//occurrence time
        /// <summary>
        /// Null ResetTime, display times or EventCleared mean that step has not happened for this
        /// event.
        /// </summary>
        public Nullable<System.DateTime> ResetTime { get; set; }
        public Nullable<System.DateTime> StartDisplayTime { get; set; }//the start display time for event playback and default RED bar alignment
        public Nullable<System.DateTime> EndDisplayTime { get; set; }//the end display time for event playback
        public Nullable<System.DateTime> EventCleared { get; set; }//the time an event has been cleared
        public string ClearanceUser { get; set; }//the person clearance the event and archived into this table
        public string EventDescription { get; set; }//the text for the event
        public string IntegralNote { get; set; }
    
        /// <summary>
        /// This navigation is the row that ZoneId refers to.
        /// </summary>
        public virtual ZoneAssignment ZoneAssignment { get; set; }
        public virtual ICollection<CameraAssignment> CameraAssignments { get; set; }
    }
}
