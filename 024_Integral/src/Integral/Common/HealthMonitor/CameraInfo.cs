/*
 * Holds one camera's name, address and status, defaulting to empty, "Analog" and Unknown.
 */
namespace Integral.Common.HealthMonitor
{
    public class CameraInfo
    {
        public string Name = "";
        public string IPAddress = "Analog";
        public CameraStatus Status = CameraStatus.Unknown;

        public CameraInfo() {}
    }
}
