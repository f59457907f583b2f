/*
 * One IP camera row covering the network address and ports, input placement, user name and
 * password, frame size and rate, and a set of centre, radius, rotation and reference pan and tilt
 * integers.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class sp_GetAllIPCameras_Result
    {
        public int CameraId { get; set; }
        public string IPAddress { get; set; }
        public int PortNumber { get; set; }
        public int IPType { get; set; }
        public short InputNumber { get; set; }
        /// <summary>
        /// BoardNumber and ComputerId may be null, while InputNumber always has a value.
        /// </summary>
        public Nullable<int> BoardNumber { get; set; }
        public Nullable<int> ComputerId { get; set; }
        public int VideoInputDeviceId { get; set; }
        public string CameraName { get; set; }
        public int IPInputNumber { get; set; }
        public int EventPortNumber { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public Nullable<int> FrameRate { get; set; }
        /// <summary>
        /// Active is a nullable int here, not a bool as in other rows, so test it for null and
        /// compare it as a number.
        /// </summary>
        public Nullable<int> Active { get; set; }
        public int RadiusX { get; set; }
        public int RadiusY { get; set; }
        public int CenterX { get; set; }
        public int CenterY { get; set; }
        public int Rotation { get; set; }
        public int RefTilt { get; set; }
        public int RefPan { get; set; }
        public int CompressionTypeId { get; set; }
    }
}
