/*
 * Describes one recorded video file: camera, computer, storage location and archive media ids, a
 * start time with optional end, file status, size and image counts, and a no-delete flag;
 * CameraAssignment and Computer sit beside the CameraId and ComputerId values.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class VideoArchive
    {
        public int VideoArchiveId { get; set; }
        public int CameraId { get; set; }
        public System.DateTime StartTime { get; set; }
        /// <summary>
        /// EndTime may be null, so code that computes a duration from StartTime must handle a
        /// missing end.
        /// </summary>
        public Nullable<System.DateTime> EndTime { get; set; }
        public short FileStatus { get; set; }
        public string VideoFilename { get; set; }
        public int StorageLocationId { get; set; }
        public int ArchiveMediaId { get; set; }
        public Nullable<System.DateTime> ArchiveTime { get; set; }
        public Nullable<int> FileSize { get; set; }
        public Nullable<int> NumberFileImages { get; set; }
        public Nullable<int> NumberAlarmImages { get; set; }
        public Nullable<int> NumberMotionImages { get; set; }
        public int ComputerId { get; set; }
        public bool NoDeleteFileFlag { get; set; }
        public Nullable<System.DateTime> LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
    
        public virtual CameraAssignment CameraAssignment { get; set; }
        public virtual Computer Computer { get; set; }
    }
}
