/*
 * Holds one camera's recording settings: fast, medium and slow storage rates with matching sizes
 * and image qualities, frame counts that start and reset motion and analytic states, pre- and
 * post-event times, video standard and scan mode.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class vs_getCameraSettings_Result
    {
        /// <summary>
        /// The storage rates and sizes may be null, while the ImageQuality fields are plain shorts
        /// that read as 0 when never set.
        /// </summary>
        public Nullable<int> FastStorageRate { get; set; }
        public Nullable<int> MediumStorageRate { get; set; }
        public Nullable<int> SlowStorageRate { get; set; }
        public int ContinuousScale { get; set; }
        public Nullable<short> RepeatMotionFramesToAlarm { get; set; }
        public short RepeatNonMotionFramesToReset { get; set; }
        public short RepeatMotionFramesForMotion { get; set; }
        public short RepeatNonMotionFramesForNonMotion { get; set; }
        public int PreMotion { get; set; }
        public int PostMotion { get; set; }
        public Nullable<short> Compmono { get; set; }
        public Nullable<int> TDPreAlarmTime { get; set; }
        public Nullable<int> TDPostAlarmTime { get; set; }
        public Nullable<int> FastWidth { get; set; }
        public Nullable<int> FastHeight { get; set; }
        public Nullable<int> MediumWidth { get; set; }
        public Nullable<int> MediumHeight { get; set; }
        public Nullable<int> LowWidth { get; set; }
        public Nullable<int> LowHeight { get; set; }
        public Nullable<int> VideoStandard { get; set; }
        public short ImageQualityFast { get; set; }
        public short ImageQualityMedium { get; set; }
        public short ImageQualitySlow { get; set; }
        public bool ProgressiveScan { get; set; }
        /// <summary>
        /// The analytic block mirrors the motion block above: frames to alarm, frames to reset,
        /// frames for the state, and pre and post times.
        /// </summary>
        public Nullable<short> AnalyticFramesToAlarm { get; set; }
        public Nullable<short> NonAnalyticFramesToReset { get; set; }
        public short AnalyticFramesForAnalytics { get; set; }
        public int PreAnalytics { get; set; }
        public int PostAnalytics { get; set; }
        public short NonAnalyticFramesToNonAnalytics { get; set; }
    }
}
