/*
 * Holds one camera entry for a device: camera id, image size and cached pre-alarm time, picture
 * adjustments from brightness to gain, motion change values, a reference count, a disabled flag,
 * camera type and video loss interval.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class vs_getCamerasForDevice_Result
    {
        public int CameraId { get; set; }
        /// <summary>
        /// Column1 and Column2 have no descriptive names; their meaning is not stated in this
        /// class.
        /// </summary>
        public string Column1 { get; set; }
        public Nullable<int> NormalImageSize { get; set; }
        public Nullable<int> CachedPreAlarmTime { get; set; }
        public Nullable<short> Brightness { get; set; }
        public Nullable<short> Contrast { get; set; }
        public Nullable<short> Saturation { get; set; }
        public Nullable<short> Hue { get; set; }
        public Nullable<short> Sharpness { get; set; }
        public Nullable<short> Gain { get; set; }
        public Nullable<short> MotionSensitivityChange { get; set; }
        public Nullable<short> MotionAreaChange { get; set; }
        public Nullable<short> RefCount { get; set; }
        public string Column2 { get; set; }
        public bool Disabled { get; set; }
        public Nullable<int> CameraTypeId { get; set; }
        public Nullable<int> VideoLossInterval { get; set; }
    }
}
