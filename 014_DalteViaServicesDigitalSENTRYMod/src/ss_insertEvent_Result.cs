/*
 * Carries one ss_insertEvent result: record and PTZ computer ids, camera, PTZ camera number and
 * preset, then Column1 to Column6. Every field is nullable, so each read must allow for null.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class ss_insertEvent_Result
    {
        public Nullable<int> RecordComputerId { get; set; }
        public Nullable<int> Camera { get; set; }
        public Nullable<int> PTZComputerId { get; set; }
        public Nullable<int> PTZCameraNumber { get; set; }
        public Nullable<short> PTZPreset { get; set; }
        public Nullable<int> Column1 { get; set; }
        public Nullable<int> Column2 { get; set; }
        public Nullable<int> Column3 { get; set; }
        public Nullable<bool> Column4 { get; set; }
        public Nullable<int> Column5 { get; set; }
        public Nullable<int> Column6 { get; set; }
    }
}
