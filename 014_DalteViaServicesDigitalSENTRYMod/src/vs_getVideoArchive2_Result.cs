/*
 * Locates recorded video for a camera: int begin and end times, image count, and the drive, date,
 * number and storage location of the file.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class vs_getVideoArchive2_Result
    {
        public Nullable<int> Camera { get; set; }
        public int BeginTime { get; set; }
        public int EndTime { get; set; }
        public int ImageCount { get; set; }
        public string Drive { get; set; }
        public short FileDate { get; set; }
        public int FileNumber { get; set; }
        public int StorageLocationId { get; set; }
    }
}
