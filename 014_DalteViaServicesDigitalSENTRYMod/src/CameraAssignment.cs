/*
 * Central camera record. It holds many scalar settings (names, storage sizes and rates, motion and
 * analytics frame counters, picture adjustments, PTZ addressing, overlay positions and audit
 * fields) plus references to related records. The constructor fills all twenty collection
 * properties with empty HashSets, while the seven single references start null. Id properties such
 * as LocationId and VideoDeviceInputId are independent auto-properties, so changing an id never
 * updates the matching reference object, and the reverse holds too.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    using System.Collections.Generic;
    
    public class CameraAssignment
    {
        /// <summary>
        /// Every collection starts as an empty HashSet, so code can enumerate or add at once. For
        /// element classes that do not override Equals, such as CameraGroupCamera, adding the same
        /// instance twice keeps one copy, but two separate objects with equal values are both kept.
        /// </summary>
        public CameraAssignment()
        {
            this.CameraAnalyticsStorageSchedules = new HashSet<CameraAnalyticsStorageSchedule>();
            this.CameraAudioAssociations = new HashSet<CameraAudioAssociation>();
            this.CameraContinuousStorageSchedules = new HashSet<CameraContinuousStorageSchedule>();
            this.CameraGroupCameras = new HashSet<CameraGroupCamera>();
            this.CameraMotionStorageSchedules = new HashSet<CameraMotionStorageSchedule>();
            this.CameraNameHistories = new HashSet<CameraNameHistory>();
            this.CameraOSDSettings = new HashSet<CameraOSDSetting>();
            this.CameraRecordRules = new HashSet<CameraRecordRule>();
            this.IPCameras = new HashSet<IPCamera>();
            this.IPIX_Presets = new HashSet<IPIX_Presets>();
            this.PresetPtzCoordinateDatabases = new HashSet<PresetPtzCoordinateDatabase>();
            this.PTZTours = new HashSet<PTZTour>();
            this.VideoArchives = new HashSet<VideoArchive>();
            this.VideoArchive2 = new HashSet<VideoArchive2>();
            this.ZoneCameraAssignments = new HashSet<ZoneCameraAssignment>();
            this.ZoneImageAssignments = new HashSet<ZoneImageAssignment>();
            this.ZoneVideoLossConfigs = new HashSet<ZoneVideoLossConfig>();
            this.ZoneVideoMotionConfigs = new HashSet<ZoneVideoMotionConfig>();
            this.EventArchive2 = new HashSet<EventArchive2>();
            this.PTZTypes = new HashSet<PTZType>();
        }
    
        /// <summary>
        /// Other records here carry this value as their CameraId. It is a plain int, so a new
        /// object holds 0 until it is set.
        /// </summary>
        public int CameraId { get; set; }
        public string CameraName { get; set; }
        public string Description { get; set; }
        public string DisplayText { get; set; }
        /// <summary>
        /// VideoDeviceInputId and the VideoInputDevice reference are set separately. Assigning one
        /// leaves the other unchanged.
        /// </summary>
        public int VideoDeviceInputId { get; set; }
        public short VideoInputNumber { get; set; }
        public string ImageMask { get; set; }
        /// <summary>
        /// This value and the size, rate and motion fields below are nullable, so unset is distinct
        /// from zero. Check HasValue or call GetValueOrDefault before doing arithmetic with them.
        /// </summary>
        public Nullable<decimal> MaxDiskStorageSpace { get; set; }
        public Nullable<int> NormalImageSize { get; set; }
        public Nullable<int> AlarmImageSize { get; set; }
        public Nullable<int> FastStorageRate { get; set; }
        public Nullable<int> MediumStorageRate { get; set; }
        public Nullable<int> SlowStorageRate { get; set; }
        public Nullable<short> MotionSensitivityChange { get; set; }
        public Nullable<short> MotionAreaChange { get; set; }
        public Nullable<short> RefCount { get; set; }
        public Nullable<short> RepeatMotionFramesToAlarm { get; set; }
        public Nullable<int> CachedPreAlarmTime { get; set; }
        /// <summary>
        /// These bools default to false, so a freshly constructed camera is neither Active nor
        /// Disabled until a caller sets them.
        /// </summary>
        public bool ArchiveAll { get; set; }
        public bool ArchiveAlarms { get; set; }
        public bool Active { get; set; }
        public bool ChangedFlag { get; set; }
        public Nullable<int> NormalFileRetensionDays { get; set; }
        public Nullable<int> AlarmFileRetensionDays { get; set; }
        /// <summary>
        /// Each picture adjustment is a separate nullable short, so some may be set while others
        /// stay null.
        /// </summary>
        public Nullable<short> Hue { get; set; }
        public Nullable<short> Saturation { get; set; }
        public Nullable<short> Brightness { get; set; }
        public Nullable<short> Contrast { get; set; }
        public Nullable<short> Sharpness { get; set; }
        public Nullable<short> Compmono { get; set; }
        public Nullable<short> SyncMode { get; set; }
        public Nullable<short> Gain { get; set; }
        public bool RestrictedView { get; set; }
        public Nullable<int> AreaId { get; set; }
        public bool PTZCamera { get; set; }
        /// <summary>
        /// LocationId is non-nullable, while the Location reference may be null. The two are not
        /// synchronized in this class.
        /// </summary>
        public int LocationId { get; set; }
        public Nullable<System.DateTime> LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
        public bool Disabled { get; set; }
        public int ContinuousScale { get; set; }
        /// <summary>
        /// PreMotion, PostMotion and the repeat-frame shorts that follow are non-nullable and read
        /// 0 when unset, unlike the nullable RepeatMotionFramesToAlarm above.
        /// </summary>
        public int PreMotion { get; set; }
        public int PostMotion { get; set; }
        public short RepeatMotionFramesForMotion { get; set; }
        public short RepeatNonMotionFramesForNonMotion { get; set; }
        public short RepeatNonMotionFramesToReset { get; set; }
        /// <summary>
        /// The PTZ address, serial device id and camera number are nullable, so they can be null
        /// even when PTZCamera is true. The flag and these values are not checked against each
        /// other here.
        /// </summary>
        public Nullable<short> PTZAddress { get; set; }
        public Nullable<int> PTZSerialInputDeviceId { get; set; }
        public Nullable<short> PTZCameraNumber { get; set; }
        public int UserX { get; set; }
        public int UserY { get; set; }
        public bool UserXYOn { get; set; }
        public Nullable<short> EncoderPtzAddress { get; set; }
        public Nullable<short> EncoderPtzProtocol { get; set; }
        /// <summary>
        /// These two analytics thresholds are nullable, whereas AnalyticFramesForAnalytics,
        /// PreAnalytics, PostAnalytics and NonAnalyticFramesToNonAnalytics are not.
        /// </summary>
        public Nullable<short> AnalyticFramesToAlarm { get; set; }
        public Nullable<short> NonAnalyticFramesToReset { get; set; }
        public short AnalyticFramesForAnalytics { get; set; }
        public int PreAnalytics { get; set; }
        public int PostAnalytics { get; set; }
        public short NonAnalyticFramesToNonAnalytics { get; set; }
        /// <summary>
        /// CameraType is free text and CameraTypeID is a separate nullable int. Neither is derived
        /// from the other here.
        /// </summary>
        public string CameraType { get; set; }
        public Nullable<int> CameraTypeID { get; set; }
        /// <summary>
        /// Resolution comes as a high/medium/low triple of non-nullable shorts, and image quality
        /// as a fast/medium/slow triple.
        /// </summary>
        public short ResolutionHigh { get; set; }
        public short ResolutionMedium { get; set; }
        public short ResolutionLow { get; set; }
        public bool ProgressiveScan { get; set; }
        public short ImageQualityFast { get; set; }
        public short ImageQualityMedium { get; set; }
        public short ImageQualitySlow { get; set; }
        /// <summary>
        /// DMSID is a nullable Guid here, whereas CameraGroupMain declares a non-nullable DMSID.
        /// </summary>
        public Nullable<System.Guid> DMSID { get; set; }
        /// <summary>
        /// The time, text and date overlays each have nullable X, Y and On values that can be set
        /// independently, so a reader must handle any mix of null and set values.
        /// </summary>
        public Nullable<int> TimeDisplayX { get; set; }
        public Nullable<int> TimeDisplayY { get; set; }
        public Nullable<bool> TimeDisplayOn { get; set; }
        public Nullable<int> TextDisplayX { get; set; }
        public Nullable<int> TextDisplayY { get; set; }
        public Nullable<bool> TextDisplayOn { get; set; }
        public Nullable<int> DateDisplayX { get; set; }
        public Nullable<int> DateDisplayY { get; set; }
        public Nullable<bool> DateDisplayOn { get; set; }

        /// <summary>
        /// The collections are virtual, so a derived type can override them. The public setters can
        /// still replace a collection with null after construction.
        /// </summary>
        public virtual ICollection<CameraAnalyticsStorageSchedule> CameraAnalyticsStorageSchedules { get; set; }
        /// <summary>
        /// Single references such as Location, SerialInputDevice and VideoInputDevice are not
        /// filled by the constructor and start null.
        /// </summary>
        public virtual Location Location { get; set; }
        public virtual SerialInputDevice SerialInputDevice { get; set; }
        public virtual VideoInputDevice VideoInputDevice { get; set; }
        public virtual ICollection<CameraAudioAssociation> CameraAudioAssociations { get; set; }
        public virtual ICollection<CameraContinuousStorageSchedule> CameraContinuousStorageSchedules { get; set; }
        public virtual ICollection<CameraGroupCamera> CameraGroupCameras { get; set; }
        public virtual ICollection<CameraMotionStorageSchedule> CameraMotionStorageSchedules { get; set; }
        public virtual ICollection<CameraNameHistory> CameraNameHistories { get; set; }
        public virtual ICollection<CameraOSDSetting> CameraOSDSettings { get; set; }
        public virtual ICollection<CameraRecordRule> CameraRecordRules { get; set; }
        /// <summary>
        /// Reference to the CameraStatu record, whose class also carries a CameraId and a reference
        /// back to this type.
        /// </summary>
        public virtual CameraStatu CameraStatu { get; set; }
        public virtual GrandeyeCameraConfiguration GrandeyeCameraConfiguration { get; set; }
        public virtual ICollection<IPCamera> IPCameras { get; set; }
        public virtual ICollection<IPIX_Presets> IPIX_Presets { get; set; }
        public virtual IPIXSetup IPIXSetup { get; set; }
        public virtual ICollection<PresetPtzCoordinateDatabase> PresetPtzCoordinateDatabases { get; set; }
        public virtual ICollection<PTZTour> PTZTours { get; set; }
        public virtual ICollection<VideoArchive> VideoArchives { get; set; }
        public virtual ICollection<VideoArchive2> VideoArchive2 { get; set; }
        public virtual ICollection<ZoneCameraAssignment> ZoneCameraAssignments { get; set; }
        public virtual ICollection<ZoneImageAssignment> ZoneImageAssignments { get; set; }
        public virtual ICollection<ZoneVideoLossConfig> ZoneVideoLossConfigs { get; set; }
        public virtual ICollection<ZoneVideoMotionConfig> ZoneVideoMotionConfigs { get; set; }
        public virtual ICollection<EventArchive2> EventArchive2 { get; set; }
        public virtual ICollection<PTZType> PTZTypes { get; set; }
        public virtual ImmersiveCameraConfiguration ImmersiveCameraConfiguration { get; set; }
    }
}
