/*
 * Carries one ss_recoverEvents result: nullable camera and PTZ ids, a required EventId, pre- and
 * post-alarm times, restoration flag, storage rules and an optional display window.
 * PTZCameraNumber is short here but int in ss_insertEvent_Result.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class ss_recoverEvents_Result
    {
        public Nullable<int> RecordComputerId { get; set; }
        public Nullable<int> Camera { get; set; }
        public Nullable<int> PTZComputerId { get; set; }
        public Nullable<short> PTZCameraNumber { get; set; }
        public Nullable<short> PTZPreset { get; set; }
        public int EventId { get; set; }
        public int PreAlarmTime { get; set; }
        public int PostAlarmTime { get; set; }
        public bool ReportRestoration { get; set; }
        public int StorageRules { get; set; }
        public Nullable<System.DateTime> StartDisplayTime { get; set; }
        public Nullable<System.DateTime> EndDisplayTime { get; set; }
    }
}
