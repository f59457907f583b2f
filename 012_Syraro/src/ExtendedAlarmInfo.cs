/*
 * Pairs an alarm number with a camera export object. A new instance starts with number 0 and no
 * camera.
 */
namespace Syraro
{
    class ExtendedAlarmInfo
    {
        int _alarmNumber;
        JpegExportAPI.CameraExport _exportingCam;

        public int AlarmNumber
        {
            get { return this._alarmNumber; }
            set { this._alarmNumber = value; }
        }

        public JpegExportAPI.CameraExport ExportingCam
        {
            get { return this._exportingCam; }
            set { this._exportingCam = value; }
        }

        public ExtendedAlarmInfo()
        {
            AlarmNumber = 0;
            ExportingCam = null;
        }
    }
}
