/*
 * Describes one stored video file by storage location, date, number, rule and flags, and collects
 * the VideoArchive2 entries that refer to it.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    using System.Collections.Generic;
    
    public class VideoFile
    {
        public VideoFile()
        {
            // Starting with an empty set lets callers add to VideoArchive2 at once, with no null
            // check.
            this.VideoArchive2 = new HashSet<VideoArchive2>();
        }
    
        public int VideoFileId { get; set; }
        public int StorageLocationId { get; set; }
        public short FileDate { get; set; }
        public int FileNumber { get; set; }
        public byte RuleNumber { get; set; }
        public byte Flags { get; set; }
        public int FifteenMinute { get; set; }
    
        public virtual RecordRule RecordRule { get; set; }
        public virtual ICollection<VideoArchive2> VideoArchive2 { get; set; }
    }
}
