using System;
using Integral.Common.Persistence;

namespace Syraro.Alarms.Searcher
{
    /// <summary>
    /// An alarm found by the alarm search in a DS system's database (AlarmCompiler). Times are
    /// local; a missing time is DateTime.MinValue, which shows as empty text. Alarms sort newest
    /// start first, as the search pages them.
    /// </summary>
    internal abstract class AlarmBase : IComparable<AlarmBase>
    {
        protected AlarmBase()
        {
            Name = string.Empty;
            Description = string.Empty;
            AcknowledgeUser = string.Empty;
            AcknowledgeComment = string.Empty;
            StartTime = DateTime.MinValue;
            EndTime = DateTime.MinValue;
            AcknowledgeTime = DateTime.MinValue;
        }

        public string Name { get; set; }
        public string Description { get; set; }
        public AlarmDateTime StartTime { get; set; }
        public AlarmDateTime EndTime { get; set; }
        public AlarmDateTime AcknowledgeTime { get; set; }
        public string AcknowledgeUser { get; set; }
        public string AcknowledgeComment { get; set; }
        public IIntegralSystem AlarmSystem { get; set; }

        public int CompareTo(AlarmBase other)
        {
            if (other == null)
                return -1;
            return other.StartTime.AlmDateTime.CompareTo(StartTime.AlmDateTime);
        }
    }

    /// <summary>
    /// A zone alarm of the event archive.
    /// </summary>
    internal class ZoneAlarm : AlarmBase
    {
        public int ZoneId { get; set; }
    }

    /// <summary>
    /// An entry of the system's error log.
    /// </summary>
    internal class SystemAlarm : AlarmBase
    {
        public AlarmFilter.Severity AlarmSeverity { get; set; }
    }
}
