/*
 * Gives a computer id, an optional video server port and an IP address.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class vs_getComputerInfo_Result
    {
        public int ComputerId { get; set; }
        public Nullable<int> VideoServerPort { get; set; }
        public string IPAddress { get; set; }
    }
}
