/*
 * Describes a zone with its alarm timing values, priority and boolean switches, plus links to its
 * type, location and current assignment. It also collects the per-zone rows for alarm schedules,
 * cameras, digital inputs, email, serial input and video configs. Each of those child types
 * carries a ZoneId together with a ZoneAssignment reference that points back here.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    using System.Collections.Generic;
    
    public partial class ZoneAssignment
    {
        /// <summary>
        /// Starts every collection as an empty HashSet, so a new zone can be enumerated or given
        /// children without null checks; the public setters can still replace a collection, with
        /// null as well.
        /// </summary>
        public ZoneAssignment()
        {
            this.EventArchive2 = new HashSet<EventArchive2>();
            this.ZoneAlarmSchedules = new HashSet<ZoneAlarmSchedule>();
            this.ZoneCameraAssignments = new HashSet<ZoneCameraAssignment>();
            this.ZoneDigitalConfigs = new HashSet<ZoneDigitalConfig>();
            this.ZoneEmailAssignments = new HashSet<ZoneEmailAssignment>();
            this.ZoneSerialConfigs = new HashSet<ZoneSerialConfig>();
            this.ZoneVideoLossConfigs = new HashSet<ZoneVideoLossConfig>();
            this.ZoneVideoMotionConfigs = new HashSet<ZoneVideoMotionConfig>();
        }
    
        /// <summary>
        /// This is the value the child rows such as ZoneCameraAssignment and ZoneDigitalConfig hold
        /// in their own ZoneId.
        /// </summary>
        public int ZoneId { get; set; }
        public string ZoneName { get; set; }
        public string Description { get; set; }
        public string DisplayText { get; set; }
        public int PreAlarmTime { get; set; }
        public int PostAlarmTime { get; set; }
        public int ReAlarmTime { get; set; }
        public bool Audible { get; set; }
        /// <summary>
        /// Priority is a short, so it holds values only up to 32767.
        /// </summary>
        public short Priority { get; set; }
        public bool ReportAlarm { get; set; }
        public bool ReportRestoration { get; set; }
        public bool Active { get; set; }
        public int ZoneTypeId { get; set; }
        public bool AutoDial { get; set; }
        public int LocationId { get; set; }
        public Nullable<System.DateTime> LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
        public System.Guid DMSID { get; set; }
    
        public virtual CurrentZoneAssignment CurrentZoneAssignment { get; set; }
        public virtual DM DM { get; set; }
        public virtual ICollection<EventArchive2> EventArchive2 { get; set; }
        public virtual Location Location { get; set; }
        public virtual ICollection<ZoneAlarmSchedule> ZoneAlarmSchedules { get; set; }
        public virtual ZoneType ZoneType { get; set; }
        public virtual ICollection<ZoneCameraAssignment> ZoneCameraAssignments { get; set; }
        public virtual ICollection<ZoneDigitalConfig> ZoneDigitalConfigs { get; set; }
        public virtual ICollection<ZoneEmailAssignment> ZoneEmailAssignments { get; set; }
        public virtual ICollection<ZoneSerialConfig> ZoneSerialConfigs { get; set; }
        public virtual ICollection<ZoneVideoLossConfig> ZoneVideoLossConfigs { get; set; }
        public virtual ICollection<ZoneVideoMotionConfig> ZoneVideoMotionConfigs { get; set; }
    }
}
