/*
 * One membership row: a camera in a named group, with CameraOrder giving its place in that group.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class sp_GetCameraGroups_Result
    {
        public int CameraGroupId { get; set; }
        public string CameraGroupName { get; set; }
        public int CameraId { get; set; }
        public short CameraOrder { get; set; }
    }
}
