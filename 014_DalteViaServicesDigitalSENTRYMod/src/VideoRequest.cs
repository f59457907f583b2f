/*
 * Records one request for a video file: who asked, from which computer name and IP, its status,
 * the request time, and a response time that stays null until set.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class VideoRequest
    {
        public int RequestID { get; set; }
        public string VideoFileName { get; set; }
        public int RequestStatus { get; set; }
        public System.DateTime RequestTime { get; set; }
        public Nullable<System.DateTime> ResponseTime { get; set; }
        public string RequestorName { get; set; }
        public string RequestorComputer { get; set; }
        public string RequestorComputerIP { get; set; }
        public Nullable<System.DateTime> LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
    }
}
