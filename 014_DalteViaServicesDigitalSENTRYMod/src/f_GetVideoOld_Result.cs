/*
 * Row shape for a video query with start and end times, image, alarm and motion counts, size, file
 * status and record info, every column nullable.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;

    public class f_GetVideoOld_Result
    {
        public Nullable<System.DateTime> StartTime { get; set; }
        public Nullable<System.DateTime> EndTime { get; set; }
        public Nullable<int> ImageCount { get; set; }
        public Nullable<int> AlarmCount { get; set; }
        public Nullable<int> MotionCount { get; set; }
        public Nullable<int> VideoSize { get; set; }
        public Nullable<System.Int16> FileStatus { get; set; }
        public Nullable<System.Int16> RecordInfo { get; set; }
    }
}
