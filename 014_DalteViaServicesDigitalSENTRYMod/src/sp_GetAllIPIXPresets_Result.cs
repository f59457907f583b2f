/*
 * One stored preset as camera id, preset number and integer pan, tilt and zoom, matching
 * IPIX_Presets.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class sp_GetAllIPIXPresets_Result
    {
        public int CameraId { get; set; }
        public int PresetNumber { get; set; }
        public int Pan { get; set; }
        public int Tilt { get; set; }
        public int Zoom { get; set; }
    }
}
