/*
 * Uses the same layout as IPIX_Presets: pan, tilt and zoom keyed by camera and preset number, plus
 * a text label for each preset.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class PresetPtzCoordinateDatabase
    {
        public int CameraID { get; set; }
        public int PresetNumber { get; set; }
        public int Pan { get; set; }
        public int Tilt { get; set; }
        public int Zoom { get; set; }
        public string PresetLabel { get; set; }
    
        public virtual CameraAssignment CameraAssignment { get; set; }
    }
}
