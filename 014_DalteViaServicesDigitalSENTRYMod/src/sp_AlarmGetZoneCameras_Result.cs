/*
 * Pairs a zone name with one camera name, one row per pairing.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class sp_AlarmGetZoneCameras_Result
    {
        public string Zonename { get; set; }
        public string CameraName { get; set; }
    }
}
