/*
 * Holds a single camera id, the only member of this type.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class vAllMPEG4CameraIds
    {
        public int CameraId { get; set; }
    }
}
