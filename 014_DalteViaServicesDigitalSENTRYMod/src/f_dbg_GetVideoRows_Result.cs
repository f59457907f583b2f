/*
 * Row shape for a debugging query over video file rows. To the same storage, file, rule, flag and
 * fifteen-minute columns as the audio rows it adds camera, begin and end times, image, alarm,
 * motion and event counts, and size.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;

    public class f_dbg_GetVideoRows_Result
    {
        public Nullable<int> VideoFileId { get; set; }
        public Nullable<int> CameraId { get; set; }
        /// <summary>
        /// BeginTime and EndTime are ints returned alongside StartDateTime and EndDateTime; this
        /// class does not convert between them.
        /// </summary>
        public Nullable<int> BeginTime { get; set; }
        public Nullable<System.DateTime> StartDateTime { get; set; }
        public Nullable<int> EndTime { get; set; }
        public Nullable<System.DateTime> EndDateTime { get; set; }
        public Nullable<int> ImageCount { get; set; }
        public Nullable<int> AlarmCount { get; set; }
        public Nullable<int> MotionCount { get; set; }
        public Nullable<int> VideoSize { get; set; }
        public Nullable<int> EventCount { get; set; }
        public Nullable<int> StorageLocationId { get; set; }
        public Nullable<System.Int16> FileDate { get; set; }
        public Nullable<int> FileNumber { get; set; }
        public Nullable<byte> RuleNumber { get; set; }
        public Nullable<byte> Flags { get; set; }
        public Nullable<int> FifteenMinute { get; set; }
        public Nullable<System.DateTime> FifteenMinuteStartDateTime { get; set; }
        public Nullable<System.DateTime> FifteenMinuteEndDateTime { get; set; }
        public string FullFileName { get; set; }
    }
}
