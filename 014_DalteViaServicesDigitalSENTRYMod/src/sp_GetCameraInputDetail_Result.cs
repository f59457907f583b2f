/*
 * Carries the full settings of one camera input in a single flat row. It covers identity and
 * display text, video input placement, storage rates and retention, motion and analytic counts,
 * and image tuning. It also covers PTZ addressing, overlay positions, resolutions, image qualities
 * and audit fields. Many settings are nullable and must be tested before use, while the pre and
 * post times and several frame counts are plain ints or shorts that always have a value.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class sp_GetCameraInputDetail_Result
    {
        public int CameraId { get; set; }
        public string CameraName { get; set; }
        public string Description { get; set; }
        public string DisplayText { get; set; }
        public int VideoDeviceInputId { get; set; }
        public short VideoInputNumber { get; set; }
        public string ImageMask { get; set; }
        /// <summary>
        /// MaxDiskStorageSpace is a nullable decimal, unlike the integer sizes beside it.
        /// </summary>
        public Nullable<decimal> MaxDiskStorageSpace { get; set; }
        public Nullable<int> NormalImageSize { get; set; }
        public Nullable<int> AlarmImageSize { get; set; }
        /// <summary>
        /// Fast, medium and slow storage rates are each nullable, while ImageQualityFast,
        /// ImageQualityMedium and ImageQualitySlow further down are not.
        /// </summary>
        public Nullable<int> FastStorageRate { get; set; }
        public Nullable<int> MediumStorageRate { get; set; }
        public Nullable<int> SlowStorageRate { get; set; }
        public Nullable<short> MotionSensitivityChange { get; set; }
        public Nullable<short> MotionAreaChange { get; set; }
        public Nullable<short> RefCount { get; set; }
        /// <summary>
        /// RepeatMotionFramesToAlarm may be null, while RepeatMotionFramesForMotion and the two
        /// non-motion counts below are plain shorts.
        /// </summary>
        public Nullable<short> RepeatMotionFramesToAlarm { get; set; }
        public Nullable<int> CachedPreAlarmTime { get; set; }
        public bool ArchiveAll { get; set; }
        public bool ArchiveAlarms { get; set; }
        public bool Active { get; set; }
        public bool ChangedFlag { get; set; }
        /// <summary>
        /// Retention days for normal and alarm files are kept separately, and either may be null.
        /// </summary>
        public Nullable<int> NormalFileRetensionDays { get; set; }
        public Nullable<int> AlarmFileRetensionDays { get; set; }
        /// <summary>
        /// Image tuning values are each a nullable short, so an unset value reads as null rather
        /// than zero.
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
        /// <summary>
        /// The setter is declared before the getter; in C# this order has no effect.
        /// </summary>
        public bool PTZCamera { set; get; }
        public int LocationId { get; set; }
        public Nullable<System.DateTime> LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
        public bool Disabled { get; set; }
        /// <summary>
        /// ContinuousScale, PreMotion and PostMotion are plain ints, so they always have a value.
        /// </summary>
        public int ContinuousScale { get; set; }
        public int PreMotion { get; set; }
        public int PostMotion { get; set; }
        public short RepeatMotionFramesForMotion { get; set; }
        public short RepeatNonMotionFramesForNonMotion { get; set; }
        public short RepeatNonMotionFramesToReset { get; set; }
        /// <summary>
        /// The PTZ address, serial input device id and camera number are all nullable;
        /// EncoderPtzAddress and EncoderPtzProtocol below form a separate nullable pair.
        /// </summary>
        public Nullable<short> PTZAddress { get; set; }
        public Nullable<int> PTZSerialInputDeviceId { get; set; }
        public Nullable<short> PTZCameraNumber { get; set; }
        /// <summary>
        /// UserX and UserY form an X, Y pair alongside the UserXYOn flag, following the same
        /// pattern as the overlay positions below.
        /// </summary>
        public int UserX { get; set; }
        public int UserY { get; set; }
        public bool UserXYOn { get; set; }
        public Nullable<short> EncoderPtzAddress { get; set; }
        public Nullable<short> EncoderPtzProtocol { get; set; }
        /// <summary>
        /// The analytic counts mirror the motion ones: frames to alarm and frames to reset may be
        /// null, while frames for analytics, the pre and post times and the non-analytic count may
        /// not.
        /// </summary>
        public Nullable<short> AnalyticFramesToAlarm { get; set; }
        public Nullable<short> NonAnalyticFramesToReset { get; set; }
        public short AnalyticFramesForAnalytics { get; set; }
        public int PreAnalytics { get; set; }
        public int PostAnalytics { get; set; }
        public short NonAnalyticFramesToNonAnalytics { get; set; }
        public string CameraType { get; set; }
        public Nullable<int> CameraTypeID { get; set; }
        /// <summary>
        /// Resolution comes as a high, medium and low triple, and image quality as a fast, medium
        /// and slow triple, all non-null shorts.
        /// </summary>
        public short ResolutionHigh { get; set; }
        public short ResolutionMedium { get; set; }
        public short ResolutionLow { get; set; }
        public bool ProgressiveScan { get; set; }
        public short ImageQualityFast { get; set; }
        public short ImageQualityMedium { get; set; }
        public short ImageQualitySlow { get; set; }
        /// <summary>
        /// Nullable here, unlike the non-null DMSID on the entity classes.
        /// </summary>
        public Nullable<System.Guid> DMSID { get; set; }
        /// <summary>
        /// The time, text and date overlays each have an X, Y pair and an on flag, all nullable, so
        /// a flag can be true while its position is missing.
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
        public string DeviceName { get; set; }
        /// <summary>
        /// A nullable short, matching SerialInputDevice.PTZTypeId.
        /// </summary>
        public Nullable<short> PTZTypeId { get; set; }
    }
}
