/*
 * Row describing one restore request: drive, video file name and media bar code, an int status,
 * and a required request time with an optional response time. It also holds requester name,
 * computer and IP strings, audit fields and an optional archive time.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class as_GetRestoreRequests_Result
    {
        public int RequestID { get; set; }
        public string Drive { get; set; }
        public string VideoFileName { get; set; }
        public string MediaBarCode { get; set; }
        public int RequestStatus { get; set; }
        public System.DateTime RequestTime { get; set; }
        public Nullable<System.DateTime> ResponseTime { get; set; }
        public string RequestorName { get; set; }
        public string RequestorComputer { get; set; }
        public string RequestorComputerIP { get; set; }
        public Nullable<System.DateTime> LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
        public Nullable<System.DateTime> ArchiveTime { get; set; }
    }
}
