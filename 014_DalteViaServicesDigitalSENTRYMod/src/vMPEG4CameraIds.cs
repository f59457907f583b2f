/*
 * One camera id per instance, the same shape as vAllMPEG4CameraIds.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class vMPEG4CameraIds
    {
        public int CameraId { get; set; }
    }
}
