/*
 * Stores per-file counts for one camera in one video file, with BeginTime and EndTime as plain
 * ints rather than DateTime values; CameraAssignment and VideoFile are the related objects.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class VideoArchive2
    {
        public int VideoFileId { get; set; }
        public int CameraId { get; set; }
        public int BeginTime { get; set; }
        public int EndTime { get; set; }
        public int ImageCount { get; set; }
        public int AlarmCount { get; set; }
        public int MotionCount { get; set; }
        public int VideoSize { get; set; }
        public int EventCount { get; set; }
    
        public virtual CameraAssignment CameraAssignment { get; set; }
        public virtual VideoFile VideoFile { get; set; }
    }
}
