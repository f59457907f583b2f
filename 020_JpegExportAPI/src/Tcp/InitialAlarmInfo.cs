using System;

namespace JpegExportAPI.Tcp
{
    /// <summary>
    /// What the user confirmed about an alarm.  Utils.CreateInitialTextMessage turns it into the first text message
    /// that goes to the jpeg export service for that alarm.
    /// </summary>
    public class InitialAlarmInfo
    {
        /// <summary>
        /// Whether the user marked the alarm as a real (valid) alarm or a false one
        /// </summary>
        public enum AlmType
        {
            Valid,
            False,
        }

        public AlmType AlarmType { get; set; }
        public string AlarmMessage { get; set; }
        public string AlarmSite { get; set; }
        public DateTime AlarmDate { get; set; }
        public DateTime ConfirmDate { get; set; }
        public string User { get; set; }
        public string Comments { get; set; }
    }
}
