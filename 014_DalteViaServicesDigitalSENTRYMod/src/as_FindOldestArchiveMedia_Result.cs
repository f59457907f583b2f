/*
 * Row with the same fields as ArchiveMedia minus ArchiveMediaId: label and bar code strings,
 * InLibrary and Mounted flags, an int Available value, and optional label-change, creation and
 * last-update times.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class as_FindOldestArchiveMedia_Result
    {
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
