/*
 * Plain record for one archive media item: label and bar code strings, InLibrary and Mounted
 * flags, an int Available value, and three optional timestamps that may each be null.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class ArchiveMedia
    {
        public int ArchiveMediaId { get; set; }
        public string MediaLabel { get; set; }
        public string MediaBarCode { get; set; }
        public bool InLibrary { get; set; }
        public bool Mounted { get; set; }
        public int Available { get; set; }
        public Nullable<System.DateTime> LabelChangeDate { get; set; }
        public Nullable<System.DateTime> CreationDate { get; set; }
        public Nullable<System.DateTime> LastUpdated { get; set; }
    }
}
