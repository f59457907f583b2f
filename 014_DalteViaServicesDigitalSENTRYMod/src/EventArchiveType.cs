namespace DalteViaServices.DigitalSENTRYModel
{
    using System;

    /// <summary>
    /// This tables defines the type of events that could occur.  This information drives different reporting metrics such as activity reports, and overall system quality reports
    /// </summary>
    public class EventArchiveType
    {
        /// <summary>
        /// EventTypeId is the value that EventArchive2.EventTypeId refers to.
        /// </summary>
        public int EventTypeId { get; set; }//primary key
        public string Description { get; set; }//Alarm, Sequence, Diagnostics, etc.
        public System.Guid DMSID { get; set; }
    
        public virtual DM DM { get; set; }
    }
}
