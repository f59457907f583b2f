/*
 * Plain record for a storage location: capacity counts in whole megabytes, status flags and its
 * computer, held both as ComputerId and as the Computer reference.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class StorageLocation
    {
        public int StorageLocationId { get; set; }
        public int ComputerId { get; set; }
        public short StorageType { get; set; }
        public string Drive { get; set; }
        /// <summary>
        /// The megabyte counts are plain ints with no checks, so nothing here keeps UnusedMB at or
        /// below TotalMB.
        /// </summary>
        public int MinFreeMB { get; set; }
        public int TotalMB { get; set; }
        public int UnusedMB { get; set; }
        public Nullable<System.DateTime> LastUpdateTime { get; set; }
        public bool Available { get; set; }
        public bool ReservedForStorage { get; set; }
        public Nullable<System.DateTime> LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
        public Nullable<int> LastRequestMB { get; set; }
        public int Flags { get; set; }
    
        public virtual Computer Computer { get; set; }
    }
}
