using System;
using System.Data;
using System.Xml;
using Dranetia.DSReports.BasicTypes;

namespace Dranetia.DSReports.Data
{
    /// <summary>
    /// One audio channel: either a row of the channel list the report fills itself, or, through
    /// GetInfo, the channel associated with a camera.
    /// </summary>
    internal class AudioChannelSettings : SettingsBase
    {
        public string ChannelName { get; set; }

        public int ChannelNumber { get; set; }

        public bool IsActive { get; set; }

        public int VideoInputDeviceId { get; set; }

        public AudioChannelSettings()
        {
            ChannelName = string.Empty;
        }

        protected override void GetInfoInternal(DSSystem sys, int cameraNumber)
        {
            DataTable dt = DBHelper.Instance.GetCamAssociatedAudio(sys, cameraNumber);
            // A camera with no associated channel keeps the defaults; of several, the first row
            // is taken.
            if (dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                this.ChannelName = row["ChannelName"].ToString().Trim();
                this.ChannelNumber = Convert.ToInt32(row["ChannelNumber"]);
                this.IsActive = Convert.ToBoolean(row["Active"]);
                this.VideoInputDeviceId = Convert.ToInt32(row["VideoInputDeviceId"]);
            }
        }

        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteElementString("ChannelName", ChannelName);
            writer.WriteElementString("ChannelNumber", ChannelNumber.ToString());
            writer.WriteElementString("IsActive", IsActive.ToString());
            writer.WriteElementString("VideoInputDeviceId", VideoInputDeviceId.ToString());
        }
    }
}
