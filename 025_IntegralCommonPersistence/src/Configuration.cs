using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ObraNia.Sources;

namespace Integral.Common.Persistence
{
    /// <summary>
    /// General client settings: start-up, system list, alarm page, bandwidth limits and beeps.
    /// </summary>
    [DataContract(Name = "Configuration", Namespace = "http://schemas.vendor.example/2007/07/Persistence", IsReference = false)]
    public sealed class Configuration : IExtensibleDataObject
    {
        public Configuration()
        {
            SetDefaults();
        }

        /// <summary>
        /// DataContractSerializer runs no constructor; members missing from the file keep these.
        /// </summary>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            SetDefaults();
        }

        private void SetDefaults()
        {
            SystemColumnOrder = new List<string>();
            HiddenSystemColumns = new List<string>();
            AddedFields = new ObservableCollection<SavedCustomFields>();
            UserOverrides = new string[0];
            DefaultConfiguration = new DefaultConfiguration();
            BeepConfig = new BeepConfig();
        }

        [DataMember(Name = "OpenPreviousOnStart", Order = 0, IsRequired = false)]
        public bool OpenPreviousOnStart { get; set; }

        [DataMember(Name = "DisableCreatingNewGroups", Order = 1, IsRequired = false)]
        public bool DisableCreatingNewGroups { get; set; }

        [DataMember(Name = "LowBandwidthEnabled", Order = 2, IsRequired = false)]
        public bool LowBandwidthEnabled { get; set; }

        [DataMember(Name = "UpdatesEnabled", Order = 3, IsRequired = false)]
        public bool UpdatesEnabled { get; set; }

        [DataMember(Name = "RequireAlarmNote", Order = 4, IsRequired = false)]
        public bool RequireAlarmNote { get; set; }

        [DataMember(Name = "HidePlaybackOnAlarm", Order = 5, IsRequired = false)]
        public bool HidePlaybackOnAlarm { get; set; }

        [DataMember(Name = "HideLiveOnAlarm", Order = 6, IsRequired = false)]
        public bool HideLiveOnAlarm { get; set; }

        [DataMember(Name = "AlarmPageAlarmSelect", Order = 7, IsRequired = false)]
        public bool AlarmPageAlarmSelect { get; set; }

        [DataMember(Name = "AlarmPageLiveLayout", Order = 8, IsRequired = false)]
        public LayoutFormat AlarmPageLiveLayout { get; set; }

        [DataMember(Name = "AlarmPagePlaybackLayout", Order = 9, IsRequired = false)]
        public LayoutFormat AlarmPagePlaybackLayout { get; set; }

        [DataMember(Name = "DXNoVideoInterval", Order = 10, IsRequired = false)]
        public int DXNoVideoInterval { get; set; }

        [DataMember(Name = "SystemFilter", Order = 11, IsRequired = false)]
        public string SystemFilter { get; set; }

        [DataMember(Name = "SystemColumnOrder", Order = 12, IsRequired = false)]
        public List<string> SystemColumnOrder { get; set; }

        [DataMember(Name = "HiddenSystemColumns", Order = 13, IsRequired = false)]
        public List<string> HiddenSystemColumns { get; set; }

        /// <summary>
        /// Custom columns the user added to the system list; each system keeps its values in AddedFieldValues under the field's GuidTag.
        /// </summary>
        [DataMember(Name = "AddedFields", Order = 14, IsRequired = false)]
        public ObservableCollection<SavedCustomFields> AddedFields { get; set; }

        [DataMember(Name = "BWRemoteMode", Order = 15, IsRequired = false)]
        public bool BWRemoteMode { get; set; }

        [DataMember(Name = "BWRestrictCameras", Order = 16, IsRequired = false)]
        public bool BWRestrictCameras { get; set; }

        [DataMember(Name = "BWAllow1Camera", Order = 17, IsRequired = false)]
        public bool BWAllow1Camera { get; set; }

        [DataMember(Name = "BWAllow4Cameras", Order = 18, IsRequired = false)]
        public bool BWAllow4Cameras { get; set; }

        [DataMember(Name = "BWAllow9Cameras", Order = 19, IsRequired = false)]
        public bool BWAllow9Cameras { get; set; }

        [DataMember(Name = "BWMaxRemoteCameraStreams", Order = 20, IsRequired = false)]
        public int BWMaxRemoteCameraStreams { get; set; }

        [DataMember(Name = "BWAllowOverride", Order = 21, IsRequired = false)]
        public bool BWAllowOverride { get; set; }

        [DataMember(Name = "BWOverrideSystem", Order = 22, IsRequired = false)]
        public bool BWOverrideSystem { get; set; }

        /// <summary>
        /// Seconds a bandwidth override lasts.
        /// </summary>
        [DataMember(Name = "BWOverrideLength", Order = 23, IsRequired = false)]
        public int BWOverrideLength { get; set; }

        /// <summary>
        /// Seconds before an override may be made again.
        /// </summary>
        [DataMember(Name = "BWReOverrideLength", Order = 24, IsRequired = false)]
        public int BWReOverrideLength { get; set; }

        /// <summary>
        /// Addresses of the systems whose bandwidth the user has overridden.
        /// </summary>
        [DataMember(Name = "UserOverrides", Order = 25, IsRequired = false)]
        public string[] UserOverrides { get; set; }

        /// <summary>
        /// The tabs open at the last exit, reopened when OpenPreviousOnStart is set.
        /// </summary>
        [DataMember(Name = "DefaultConfiguration", Order = 26, IsRequired = false)]
        public DefaultConfiguration DefaultConfiguration { get; set; }

        /// <summary>
        /// When and for which alarms the client beeps.
        /// </summary>
        [DataMember(Name = "BeepConfig", Order = 27, IsRequired = false)]
        public BeepConfig BeepConfig { get; set; }

        /// <summary>
        /// Set at run time when a newer client is found; not saved.
        /// </summary>
        public bool UpdateAvailable { get; set; }

        ExtensionDataObject IExtensibleDataObject.ExtensionData { get; set; }
    }
}
