/*
 * A named camera group with a non-nullable DMSID and a DM reference. It gathers its camera entries
 * and audio entries in two collections.
 */
namespace DalteViaServices.DigitalSENTRYModel
{ 
    using System.Collections.Generic;

    public class CameraGroupMain
    {
        public CameraGroupMain()
        {
            // Both collections start empty so entries can be added at once. The DM reference is
            // not set here and starts null.
            CameraGroupAudios = new HashSet<CameraGroupAudio>();
            CameraGroupCameras = new HashSet<CameraGroupCamera>();
        }
    
        public int CameraGroupId { get; set; }
        public string CameraGroupName { get; set; }
        public System.Guid DMSID { get; set; }

        public virtual ICollection<CameraGroupAudio> CameraGroupAudios { get; set; }
        public virtual ICollection<CameraGroupCamera> CameraGroupCameras { get; set; }
        public virtual DM DM { get; set; }
    }
}
