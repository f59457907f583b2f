/*
 * Holds one user camera entry: camera, Live, Recorded and Admin as nullable ints, an exempt flag,
 * an IP address and a PTZ camera number.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class vs_getUserCameras_Result
    {
        public Nullable<int> Camera { get; set; }
        public Nullable<int> Live { get; set; }
        public Nullable<int> Recorded { get; set; }
        public Nullable<int> Admin { get; set; }
        public Nullable<bool> Exempt { get; set; }
        public string IPAddress { get; set; }
        public Nullable<short> PTZCameraNumber { get; set; }
    }
}
