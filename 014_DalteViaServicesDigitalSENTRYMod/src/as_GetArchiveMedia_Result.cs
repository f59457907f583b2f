/*
 * Row with the same field list as as_FindOldestArchiveMedia_Result, which is ArchiveMedia minus
 * its id. The three timestamps are nullable and may each be missing.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class as_GetArchiveMedia_Result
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
