/*
 * Pairs a camera port name with a camera id.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class sp_GetAssignedCameras_Result
    {
        public string CameraPortName { get; set; }
        public int CameraId { get; set; }
    }
}
