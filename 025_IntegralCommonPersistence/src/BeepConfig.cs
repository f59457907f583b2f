using System.Runtime.Serialization;

namespace Integral.Common.Persistence
{
    /// <summary>
    /// Beep settings for incoming alarms.
    /// </summary>
    [DataContract(Name = "BeepConfig", Namespace = "http://schemas.vendor.example/2007/07/Persistence", IsReference = false)]
    public sealed class BeepConfig : IExtensibleDataObject
    {
        /// <summary>
        /// Order fixes where each element is written and where it is expected on read. Give a new
        /// member the next unused Order; every member is optional, so a file without it still
        /// loads.
        /// </summary>
        [DataMember(Name = "IsEnabled", Order = 0, IsRequired = false)]
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Seconds between beeps.
        /// </summary>
        [DataMember(Name = "Delay", Order = 1, IsRequired = false)]
        public double Delay { get; set; }

        [DataMember(Name = "SilenceOnPausedNotifications", Order = 2, IsRequired = false)]
        public bool SilenceOnPausedNotifications { get; set; }

        [DataMember(Name = "SilenceOnAlarmTab", Order = 3, IsRequired = false)]
        public bool SilenceOnAlarmTab { get; set; }

        /// <summary>
        /// Bit mask of the alarm kinds that beep.
        /// </summary>
        [DataMember(Name = "EnabledAlarmTypes", Order = 4, IsRequired = false)]
        public int EnabledAlarmTypes { get; set; }

        /// <summary>
        /// Keeps elements this contract does not know, so they survive a read and a save.
        /// </summary>
        ExtensionDataObject IExtensibleDataObject.ExtensionData { get; set; }
    }
}
