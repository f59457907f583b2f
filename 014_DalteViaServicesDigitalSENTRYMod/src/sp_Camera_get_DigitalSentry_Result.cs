/*
 * One camera configuration row. It holds the camera name and display text, the host computer and
 * video server address, and the storage rates. It also holds the text, date and time overlay
 * switches with their positions, the board and input placement, and the PTZ address and preset
 * limit. Most fields are nullable, so code that reads them has to handle missing values.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class sp_Camera_get_DigitalSentry_Result
    {
        public string CameraName { get; set; }
        public string DisplayText { get; set; }
        public string ComputerName { get; set; }
        public string IPAddress { get; set; }
        public Nullable<int> VideoServerPort { get; set; }
        public int CameraId { get; set; }
        public Nullable<int> FastStorageRate { get; set; }
        public Nullable<int> MediumStorageRate { get; set; }
        public Nullable<int> SlowStorageRate { get; set; }
        public Nullable<bool> TextDisplayOn { get; set; }
        public Nullable<bool> DateDisplayOn { get; set; }
        public Nullable<bool> TimeDisplayOn { get; set; }
        /// <summary>
        /// Each overlay has an on flag and an X, Y pair, all nullable, so a position can be missing
        /// even when its flag is true.
        /// </summary>
        public Nullable<int> TextDisplayX { get; set; }
        public Nullable<int> TextDisplayY { get; set; }
        public Nullable<int> DateDisplayX { get; set; }
        public Nullable<int> DateDisplayY { get; set; }
        public Nullable<int> TimeDisplayX { get; set; }
        public Nullable<int> TimeDisplayY { get; set; }
        /// <summary>
        /// InputNumber is a non-null short, while BoardNumber may be null.
        /// </summary>
        public short InputNumber { get; set; }
        public Nullable<int> BoardNumber { get; set; }
        public Nullable<bool> LiveCam { get; set; }
        public Nullable<int> CachedPreAlarmTime { get; set; }
        public Nullable<int> VideoStandard { get; set; }
        public Nullable<int> MaxVideoInputs { get; set; }
        public string PTZIPAddress { get; set; }
        public Nullable<short> PTZAddress { get; set; }
        public string DeviceName { get; set; }
        public Nullable<int> MaxPresets { get; set; }
        public short AlarmFramesPerCamera { get; set; }
        public string CameraType { get; set; }
        public Nullable<int> CameraTypeID { get; set; }
    }
}
