/*
 * One camera row with an IP address, a name and a camera number that may be null.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class spGetEasyEvidenceCameras_Result
    {
        public string IPAddress { get; set; }
        public string CameraName { get; set; }
        public Nullable<int> CameraNumber { get; set; }
    }
}
