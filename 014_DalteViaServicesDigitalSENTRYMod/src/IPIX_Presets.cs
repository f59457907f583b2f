/*
 * Holds one stored preset for a camera: integer pan, tilt and zoom values, keyed by camera and
 * preset number.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class IPIX_Presets
    {
        public int CameraID { get; set; }
        public int PresetNumber { get; set; }
        public int Pan { get; set; }
        public int Tilt { get; set; }
        public int Zoom { get; set; }
    
        public virtual CameraAssignment CameraAssignment { get; set; }
    }
}
