/*
 * Status row for one camera: a VideoPresent flag, a required LastUpdateTime, and separate optional
 * LastUpdated and UpdatedBy audit fields.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;

    public class CameraStatu
    {
        public int CameraId { get; set; }
        public bool VideoPresent { get; set; }
        public System.DateTime LastUpdateTime { get; set; }
        public Nullable<System.DateTime> LastUpdated { get; set; }
        public string UpdatedBy { get; set; }

        public virtual CameraAssignment CameraAssignment { get; set; }
    }
}
