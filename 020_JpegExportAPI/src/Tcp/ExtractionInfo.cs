using System;

namespace JpegExportAPI.Tcp
{
    /// <summary>
    /// Everything the jpeg export service needs to export the images of one alarm.  It is serialized
    /// (Utils.SerializeExtractionInfo) into every request sent to the service and read back there
    /// (Utils.DeserializeExtractionInfo).  All values are kept as the strings the client hands in.
    /// </summary>
    [Serializable]
    public class ExtractionInfo
    {
        public string Site { get; private set; }
        public string CameraNumber { get; private set; }
        public string Quality { get; private set; }
        public string Width { get; private set; }
        public string Height { get; private set; }
        public string Username { get; private set; }
        public string Password { get; private set; }
        public string FtpUrl { get; private set; }
        public string SavePath { get; private set; }
        public string UseFtp { get; private set; }
        public string AlarmIds { get; private set; }
        public string PreAlarmStart { get; private set; }
        public string PreAlarmEnd { get; private set; }
        public string IpAddress { get; private set; }
        public string DvrPort { get; private set; }
        public string FtpUsername { get; private set; }
        public string FtpPassword { get; private set; }

        public ExtractionInfo(string site, string cameraNumber, string quality, string width, string height, string username, string password, string ftpUrl, string savePath, string useFtp, string alarmIds, string preAlarmStart, string preAlarmEnd, string ipAddress, string dvrPort, string ftpUsername, string ftpPassword)
        {
            Site = site;
            CameraNumber = cameraNumber;
            Quality = quality;
            Width = width;
            Height = height;
            Username = username;
            Password = password;
            FtpUrl = ftpUrl;
            SavePath = savePath;
            UseFtp = useFtp;
            AlarmIds = alarmIds;
            PreAlarmStart = preAlarmStart;
            PreAlarmEnd = preAlarmEnd;
            IpAddress = ipAddress;
            DvrPort = dvrPort;
            FtpUsername = ftpUsername;
            FtpPassword = ftpPassword;
        }
    }
}
