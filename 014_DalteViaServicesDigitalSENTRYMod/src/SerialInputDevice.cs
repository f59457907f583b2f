/*
 * Describes one serial input device: its COM port, baud rate, parity, stop bits, line size,
 * end-of-line codes and optional PTZ type. It also links the camera assignments, zone configs and
 * text lists that belong to it. SerialAlarmText, SerialFilter, SerialNormalText and
 * SerialResetText each point back here through SerialId.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    using System.Collections.Generic;
    
    public class SerialInputDevice
    {
        /// <summary>
        /// All six collections start as empty sets, so children can be added to a new device
        /// without checking for null.
        /// </summary>
        public SerialInputDevice()
        {
            this.CameraAssignments = new HashSet<CameraAssignment>();
            this.SerialAlarmTexts = new HashSet<SerialAlarmText>();
            this.SerialFilters = new HashSet<SerialFilter>();
            this.SerialNormalTexts = new HashSet<SerialNormalText>();
            this.SerialResetTexts = new HashSet<SerialResetText>();
            this.ZoneSerialConfigs = new HashSet<ZoneSerialConfig>();
        }
    
        public int SerialId { get; set; }
        public string Description { get; set; }
        public int ComPortId { get; set; }
        public int Baudrate { get; set; }
        public short Parity { get; set; }
        public short StopBits { get; set; }
        public short MaxLineSize { get; set; }
        /// <summary>
        /// Up to three end-of-line codes. Each is nullable, so an unused slot holds null rather
        /// than a code.
        /// </summary>
        public Nullable<short> EndOfLine1 { get; set; }
        public Nullable<short> EndOfLine2 { get; set; }
        public Nullable<short> EndOfLine3 { get; set; }
        public bool ChangedFlag { get; set; }
        public int SerialComTypeId { get; set; }
        public bool Active { get; set; }
        public Nullable<System.DateTime> LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
        /// <summary>
        /// Nullable because a device need not have a PTZ type; when set, it matches the short
        /// PTZType.PTZTypeId.
        /// </summary>
        public Nullable<short> PTZTypeId { get; set; }
        public System.Guid DMSID { get; set; }
    
        public virtual ICollection<CameraAssignment> CameraAssignments { get; set; }
        public virtual ComPort ComPort { get; set; }
        public virtual DM DM { get; set; }
        public virtual PTZType PTZType { get; set; }
        public virtual ICollection<SerialAlarmText> SerialAlarmTexts { get; set; }
        public virtual ICollection<SerialFilter> SerialFilters { get; set; }
        public virtual ICollection<SerialNormalText> SerialNormalTexts { get; set; }
        public virtual ICollection<SerialResetText> SerialResetTexts { get; set; }
        public virtual ICollection<ZoneSerialConfig> ZoneSerialConfigs { get; set; }
    }
}
