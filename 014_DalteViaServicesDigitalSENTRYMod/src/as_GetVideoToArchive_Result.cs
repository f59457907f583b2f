/*
 * Row naming a video file and its drive, with a file size that may be null.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;

    public class as_GetVideoToArchive_Result
    {
        public string VideoFileName { get; set; }
        public string Drive { get; set; }
        public Nullable<int> FileSize { get; set; }
    }
}
