using System;
using System.Data;
using System.Xml;
using Dranetia.DSReports.BasicTypes;

namespace Dranetia.DSReports.Data
{
    /// <summary>
    /// General settings of one camera from its assignment row, and the snapshot the report adds
    /// for an active camera.
    /// </summary>
    internal class CameraGeneralSettings : SettingsBase
    {
        public int CameraId { get; set; }

        public string CameraName { get; set; }

        public string DisplayText { get; set; }

        public string Description { get; set; }

        public string IPAddress { get; set; }

        public string VideoInputNumber { get; set; }

        public string CameraType { get; set; }

        public bool IsActive { get; set; }

        public string LastUpdated { get; set; }

        public string UpdatedBy { get; set; }

        /// <summary>
        /// Base64 JPEG of the camera's live image; empty unless the report set it.
        /// </summary>
        public string ScreenShot { get; set; }

        public CameraGeneralSettings()
        {
            CameraName = string.Empty;
            DisplayText = string.Empty;
            Description = string.Empty;
            IPAddress = string.Empty;
            VideoInputNumber = string.Empty;
            CameraType = string.Empty;
            LastUpdated = string.Empty;
            UpdatedBy = string.Empty;
            ScreenShot = string.Empty;
        }

        protected override void GetInfoInternal(DSSystem sys, int cameraNumber)
        {
            DataTable dt = DBHelper.Instance.GetCameraGeneralInformation(sys, cameraNumber);
            // With no row, every setting keeps its default and the camera counts as inactive.
            if (dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                this.CameraId = Convert.ToInt32(row["CameraId"]);
                this.CameraName = row["CameraName"].ToString().Trim();
                this.DisplayText = row["DisplayText"].ToString().Trim();
                this.Description = row["Description"].ToString().Trim();
                // Empty for a camera that is not an IP camera (left outer join).
                this.IPAddress = row["IPAddress"].ToString().Trim();
                this.VideoInputNumber = row["VideoInputNumber"].ToString().Trim();
                this.CameraType = row["CameraType"].ToString().Trim();
                this.IsActive = Convert.ToBoolean(row["Active"]);
                this.LastUpdated = row["LastUpdated"].ToString().Trim();
                this.UpdatedBy = row["UpdatedBy"].ToString().Trim();
            }
        }

        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteElementString("CameraId", CameraId.ToString());
            writer.WriteElementString("CameraName", CameraName);
            writer.WriteElementString("DisplayText", DisplayText);
            writer.WriteElementString("Description", Description);
            writer.WriteElementString("IPAddress", IPAddress);
            writer.WriteElementString("VideoInputNumber", VideoInputNumber);
            writer.WriteElementString("CameraType", CameraType);
            writer.WriteElementString("IsActive", IsActive.ToString());
            writer.WriteElementString("LastUpdated", LastUpdated);
            writer.WriteElementString("UpdatedBy", UpdatedBy);
            writer.WriteElementString("ScreenShot", ScreenShot);
        }
    }
}
