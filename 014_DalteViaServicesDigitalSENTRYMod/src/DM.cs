/*
 * Root entity that other configuration rows link back to: types such as EmailAccount,
 * EndOfLineChar, EventArchiveType and DigitalInputDevice carry a DMSID and a DM reference that
 * point here. Each related table is exposed as a virtual ICollection, which Entity Framework can
 * replace with a lazy-loading proxy when proxies are enabled. The constructor fills every
 * collection with an empty HashSet, so a newly created DM can have children added before it is
 * ever saved or loaded.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// This is the master Table for holding all hardware devices
    /// </summary>
    public class DM
    {
        /// <summary>
        /// Without these assignments, every collection on a DM built with new would be null and an
        /// Add call on it would throw; a HashSet also ignores a second Add of the same child
        /// instance.
        /// </summary>
        public DM()
        {
            this.CameraGroupMains = new HashSet<CameraGroupMain>();
            this.Computers = new HashSet<Computer>();
            this.ConfigurationParameters = new HashSet<ConfigurationParameter>();
            this.DigitalInputDevices = new HashSet<DigitalInputDevice>();
            this.EmailAccounts = new HashSet<EmailAccount>();
            this.EndOfLineChars = new HashSet<EndOfLineChar>();
            this.EventArchiveTypes = new HashSet<EventArchiveType>();
            this.MessageIgnores = new HashSet<MessageIgnore>();
            this.OutputStates = new HashSet<OutputState>();
            this.PTZTourDetails = new HashSet<PTZTourDetail>();
            this.PTZTypes = new HashSet<PTZType>();
            this.RecordRules = new HashSet<RecordRule>();
            this.SerialComTypes = new HashSet<SerialComType>();
            this.SerialInputDevices = new HashSet<SerialInputDevice>();
            this.TableDefaults = new HashSet<TableDefault>();
            this.ThrottleExempts = new HashSet<ThrottleExempt>();
            this.UserCameraAssignments = new HashSet<UserCameraAssignment>();
            this.VideoInputDeviceTypes = new HashSet<VideoInputDeviceType>();
            this.ZoneAlarmScheduleDefaults = new HashSet<ZoneAlarmScheduleDefault>();
            this.ZoneAssignments = new HashSet<ZoneAssignment>();
        }
    
        /// <summary>
        /// Key that child rows store in their own DMSID field to link to this DM.
        /// </summary>
        public System.Guid DMSID { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Opaque byte array kept as stored; nothing in this class reads or compares it.
        /// </summary>
        public byte[] ChangeStamp { get; set; }
    
        /// <summary>
        /// Virtual so that a lazy-loading proxy can override it; assigning a collection here
        /// replaces the empty set made by the constructor.
        /// </summary>
        public virtual ICollection<CameraGroupMain> CameraGroupMains { get; set; }
        public virtual ICollection<Computer> Computers { get; set; }
        public virtual ICollection<ConfigurationParameter> ConfigurationParameters { get; set; }
        public virtual ICollection<DigitalInputDevice> DigitalInputDevices { get; set; }
        public virtual ICollection<EmailAccount> EmailAccounts { get; set; }
        public virtual ICollection<EndOfLineChar> EndOfLineChars { get; set; }
        public virtual ICollection<EventArchiveType> EventArchiveTypes { get; set; }
        public virtual ICollection<MessageIgnore> MessageIgnores { get; set; }
        public virtual ICollection<OutputState> OutputStates { get; set; }
        public virtual ICollection<PTZTourDetail> PTZTourDetails { get; set; }
        public virtual ICollection<PTZType> PTZTypes { get; set; }
        public virtual ICollection<RecordRule> RecordRules { get; set; }
        public virtual ICollection<SerialComType> SerialComTypes { get; set; }
        public virtual ICollection<SerialInputDevice> SerialInputDevices { get; set; }
        public virtual ICollection<TableDefault> TableDefaults { get; set; }
        public virtual ICollection<ThrottleExempt> ThrottleExempts { get; set; }
        public virtual ICollection<UserCameraAssignment> UserCameraAssignments { get; set; }
        public virtual ICollection<VideoInputDeviceType> VideoInputDeviceTypes { get; set; }
        public virtual ICollection<ZoneAlarmScheduleDefault> ZoneAlarmScheduleDefaults { get; set; }
        public virtual ICollection<ZoneAssignment> ZoneAssignments { get; set; }

    }
}
