namespace DalteViaServices.DigitalSENTRYModel
{
    using System;

    /// <summary>
    /// This table (at the core level) defines a local hardware configuration for an (typically) IP camera that was set up by DigitalSENTRY in the server room. This table has a one-to-one relationship
    /// with the CameraAssignment table.  DigitalSENTRY embedded hardware is specifically identified on the table tblCameraAssignments (DigitalSENTRY devices include DVR, Pinnacle...etc).  All other 
    /// configuration for IP type cameras resides on this table
    /// </summary>
    public class IPCamera
    {
        /// <summary>
        /// One to one with CameraAssignment through CameraID.
        /// </summary>
        public int CameraID { get; set; }
        public int InputNumber { get; set; }
        public string IPAddress { get; set; }
        public int PortNumber { get; set; }
        public int EventPortNumber { get; set; }
        public int IPType { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// The camera password is held here as a plain string property.
        /// </summary>
        public string Password { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        /// <summary>
        /// Nullable, so a camera can have no frame rate cap.
        /// </summary>
        public Nullable<int> MaxFrameRate { get; set; }
        /// <summary>
        /// Quality is a short, while Width and Height are ints.
        /// </summary>
        public short Quality { get; set; }
        public bool MotionDetectionDoneInCamera { get; set; }
        /// <summary>
        /// RTSPTunneling is an int, not a bool.
        /// </summary>
        public int RTSPTunneling { get; set; }
        public int StreamNumber { get; set; }
        public bool IFrameOnlyMotion { get; set; }
        /// <summary>
        /// CustomUrl is a string stored with the camera settings.
        /// </summary>
        public string CustomUrl { get; set; }
        public bool RecordAudio { get; set; }
        public int AudioPort { get; set; }
        public bool AnalyticDetectionDoneInCamera { get; set; }
        public bool MotionDetectionDoneOnServer { get; set; }
        /// <summary>
        /// CompressionTypeId must match an existing CompressionType.
        /// </summary>
        public int CompressionTypeId { get; set; }
    
        public virtual CameraAssignment CameraAssignment { get; set; }
        public virtual CompressionType CompressionType { get; set; }
        public virtual IPCameraDescription IPCameraDescription { get; set; }
    }
}
