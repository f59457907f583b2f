/*
 * Keeps a camera's name, address and status, and records whether an alarm has since set that
 * status.
 */
namespace Integral.Common.HealthMonitor
{
    class CameraDatum
    {
        public CameraInfo CameraInformation { get; set; }
        public bool UpdatedByAlarm { get; private set; }
        public CameraDatum(CameraInfo camInfo)
        {
            // Copies three fields into a new CameraInfo, so later status changes here leave the
            // caller's object unchanged.
            this.CameraInformation = new CameraInfo()
            {
                Name = camInfo.Name,
                IPAddress=camInfo.IPAddress,
                Status=camInfo.Status
            };
        }
        public void UpdateAlarmStatus(CameraStatus status)
        {
            this.CameraInformation.Status = status;
            this.UpdatedByAlarm = true;
        }
    }
}
