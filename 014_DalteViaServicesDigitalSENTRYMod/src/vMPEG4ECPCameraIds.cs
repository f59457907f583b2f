/*
 * One camera id per instance, the same shape as vMPEG4CameraIds.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class vMPEG4ECPCameraIds
    {
        public int CameraId { get; set; }
    }
}
