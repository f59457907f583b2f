/*
 * One camera row with id, name, display text, host computer, description and whether it is a PTZ
 * camera.
 */
namespace DalteViaServices.DigitalSENTRYModel
{
    public class sp_GetActiveCameras_Result
    {
        public int CameraID { get; set; }
        public string CameraName { get; set; }
        public string DisplayText { get; set; }
        public string computername { get; set; }
        public string Description { get; set; }
        public bool PTZCamera { get; set; }
    }
}
