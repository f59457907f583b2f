/*
 * Join record placing a camera in a camera group. CameraOrder gives the camera's position, and the
 * record references both the camera and the group.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class CameraGroupCamera
    {
        public int CameraGroupId { get; set; }
        public int CameraId { get; set; }
        public short CameraOrder { get; set; }

        public virtual CameraAssignment CameraAssignment { get; set; }
        public virtual CameraGroupMain CameraGroupMain { get; set; }
    }
}
