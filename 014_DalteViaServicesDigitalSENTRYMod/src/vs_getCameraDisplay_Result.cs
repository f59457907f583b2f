/*
 * Holds on-screen display settings for a camera: position and on/off flag for time, date and text,
 * all nullable, plus a user position and flag that are not.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class vs_getCameraDisplay_Result
    {
        public Nullable<int> TimeDisplayX { get; set; }
        public Nullable<int> TimeDisplayY { get; set; }
        public Nullable<bool> TimeDisplayOn { get; set; }
        public Nullable<int> DateDisplayX { get; set; }
        public Nullable<int> DateDisplayY { get; set; }
        public Nullable<bool> DateDisplayOn { get; set; }
        public Nullable<int> TextDisplayX { get; set; }
        public Nullable<int> TextDisplayY { get; set; }
        public Nullable<bool> TextDisplayOn { get; set; }
        public int UserX { get; set; }
        public int UserY { get; set; }
        public bool UserXYOn { get; set; }
    }
}
