/*
 * A camera name with its active flag.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class sp_GetCameraActive_Result
    {
        public string CameraName { get; set; }
        public bool Active { get; set; }
    }
}
