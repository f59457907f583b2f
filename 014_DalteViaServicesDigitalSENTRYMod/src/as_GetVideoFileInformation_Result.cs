/*
 * Row of video file details: camera name and display text, computer and location strings, and a
 * required start time with optional end and archive times. It also holds a nullable file size and
 * nullable image counts, each of which may be missing independently.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class as_GetVideoFileInformation_Result
    {
        public string CameraName { get; set; }
        public string DisplayText { get; set; }
        public string ComputerName { get; set; }
        public string Location { get; set; }
        public System.DateTime StartTime { get; set; }
        public Nullable<System.DateTime> EndTime { get; set; }
        public Nullable<System.DateTime> ArchiveTime { get; set; }
        public Nullable<int> FileSize { get; set; }
        public Nullable<int> NumberFileImages { get; set; }
        public Nullable<int> NumberALarmImages { get; set; }
        public Nullable<int> NumberMotionImages { get; set; }
    }
}
