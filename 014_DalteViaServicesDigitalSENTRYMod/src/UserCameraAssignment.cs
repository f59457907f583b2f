/*
 * Links a user name to a camera name by strings rather than ids, with audit fields and a DM
 * reference keyed by DMSID.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    using System;
    
    public class UserCameraAssignment
    {
        public string UserName { get; set; }
        public string CameraName { get; set; }
        public Nullable<System.DateTime> LastUpdated { get; set; }
        public string UpdatedBy { get; set; }
        public System.Guid DMSID { get; set; }
    
        public virtual DM DM { get; set; }
    }
}
