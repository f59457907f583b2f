/*
 * Holds one IP camera's settings: address and ports, credentials, image size, frame rate and
 * quality, optional lens geometry and reference pan and tilt, stream and compression settings, PTZ
 * encoder settings, audio options and where motion or analytic detection runs.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class vs_GetIPCameras_Result
    {
        public int CameraID { get; set; }
        public int InputNumber { get; set; }
        public string IPAddress { get; set; }
        public int PortNumber { get; set; }
        public int EventPortNumber { get; set; }
        public int IPType { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        /// <summary>
        /// FrameRate and the geometry fields from VideoInputNumber to RefPan are nullable, while
        /// Width, Height and the port numbers read as 0 when never set.
        /// </summary>
        public Nullable<int> FrameRate { get; set; }
        public short Quality { get; set; }
        public Nullable<int> VideoInputNumber { get; set; }
        public Nullable<int> RadiusX { get; set; }
        public Nullable<int> RadiusY { get; set; }
        public Nullable<int> CenterX { get; set; }
        public Nullable<int> CenterY { get; set; }
        public Nullable<int> Rotation { get; set; }
        public Nullable<int> RefTilt { get; set; }
        public Nullable<int> RefPan { get; set; }
        public string DisplayText { get; set; }
        /// <summary>
        /// Motion detection has separate camera and server flags, so both may be true or both
        /// false; nothing here makes them exclusive.
        /// </summary>
        public bool MotionDetectionDoneInCamera { get; set; }
        public int CompressionTypeId { get; set; }
        public int RTSPTunneling { get; set; }
        public int StreamNumber { get; set; }
        public bool IFrameOnlyMotion { get; set; }
        public string CustomUrl { get; set; }
        public Nullable<short> EncoderPtzProtocol { get; set; }
        public Nullable<short> EncoderPtzAddress { get; set; }
        public bool RecordAudio { get; set; }
        public int AudioPort { get; set; }
        public bool AnalyticDetectionDoneInCamera { get; set; }
        public bool MotionDetectionDoneOnServer { get; set; }
    }
}
