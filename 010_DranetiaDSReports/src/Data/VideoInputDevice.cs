/*
 * Loads one video input device's settings and writes them as a VideoInputDevice XML element.
 * VideoInputDeviceId must be set before GetInfo, because it is the lookup key. If the query
 * returns no row, every field keeps its default. VideoDeviceNumber is written but GetInfo does not
 * assign it, so it holds whatever the caller set, or 0.
 */
using System;
using System.Data;
using System.Xml;
using Dranetia.DSReports.BasicTypes;

namespace Dranetia.DSReports.Data
{
     internal class VideoInputDevice
    {
        #region Constructor
        
        public VideoInputDevice()
        {
        }

        #endregion

        #region Public Methods

        public void GetInfo(DSSystem sys)
        {
            DataTable dt = DBHelper.Instance.GetVideoInputDevice(sys, this.VideoInputDeviceId);
            // Only the first row is read.
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                this.DeviceName = dr["DeviceName"].ToString().Trim();
                this.UpdatedBy = dr["UpdatedBy"].ToString().Trim();
                this.BoardMiscData1 = dr["BoardMiscData1"].ToString().Trim();
                // These integer columns go through Convert.ToInt32 with no DBNull check, so a null
                // in any of them throws an InvalidCastException.
                this.VideoInputDeviceTypeId = Convert.ToInt32(dr["VideoInputDeviceTypeId"]);
                this.MaxVideoInputs = Convert.ToInt32(dr["MaxVideoInputs"]);
                this.VideoStandard = Convert.ToInt32(dr["VideoStandard"]);
                this.VideoType = Convert.ToInt32(dr["VideoType"]);
                this.FPS = Convert.ToInt32(dr["FramesPerSecond"]);
                this.OSDBackGround = Convert.ToInt32(dr["OSDBackGround"]);
                this.DefaultOutputAlarmState = Convert.ToInt32(dr["DefaultOutputAlarmState"]);
                // These three columns may be null. DBNull is turned into -1, so the XML shows -1
                // instead of the conversion throwing.
                this.XPressSerialNum = (dr["XPressSerialNum"] is DBNull) ? -1 : Convert.ToInt32(dr["XPressSerialNum"]);
                this.FrameServerSerialNum = (dr["FrameServerSerialNum"] is DBNull) ? -1 : Convert.ToInt32(dr["FrameServerSerialNum"]);
                this.FrameServerVersion = (dr["FrameServerVersion"] is DBNull) ? -1 : Convert.ToInt32(dr["FrameServerVersion"]);
                this.ReservedAlarmFrames = Convert.ToInt32(dr["ReservedAlarmFrames"]);
                this.AlarmFramesPerCamera = Convert.ToInt32(dr["AlarmFramesPerCamera"]);
                this.RelayConfig = Convert.ToInt32(dr["RelayConfig"]);
                this.RelayInterval = Convert.ToInt32(dr["RelayInterval"]);
                // Converts the raw column value, such as a bit or a nonzero number, rather than
                // parsing trimmed text the way StorageLocation does.
                this.IsUsedForCapture = Convert.ToBoolean(dr["UsedForCapture"]);
                this.IsChangedFlagActive = Convert.ToBoolean(dr["ChangedFlag"]);
                // Parsed with the current culture.
                this.LastUpdated = DateTime.Parse(dr["LastUpdated"].ToString().Trim());
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("VideoInputDevice");
            writer.WriteElementString("VideoInputDeviceId", this.VideoInputDeviceId.ToString());
            writer.WriteElementString("VideoInputDeviceTypeId", this.VideoInputDeviceTypeId.ToString());
            // GetInfo never fills this value.
            writer.WriteElementString("VideoDeviceNumber", this.VideoDeviceNumber.ToString());
            writer.WriteElementString("MaxVideoInputs", this.MaxVideoInputs.ToString());
            writer.WriteElementString("VideoStandard", this.VideoStandard.ToString());
            writer.WriteElementString("VideoType", this.VideoType.ToString());
            writer.WriteElementString("FPS", this.FPS.ToString());
            writer.WriteElementString("OSDBackGround", this.OSDBackGround.ToString());
            writer.WriteElementString("DefaultOutputAlarmState", this.DefaultOutputAlarmState.ToString());
            writer.WriteElementString("XPressSerialNum", this.XPressSerialNum.ToString());
            writer.WriteElementString("FrameServerSerialNum", this.FrameServerSerialNum.ToString());
            writer.WriteElementString("FrameServerVersion", this.FrameServerVersion.ToString());
            writer.WriteElementString("ReservedAlarmFrames", this.ReservedAlarmFrames.ToString());
            writer.WriteElementString("AlarmFramesPerCamera", this.AlarmFramesPerCamera.ToString());
            writer.WriteElementString("RelayConfig", this.RelayConfig.ToString());
            writer.WriteElementString("RelayInterval", this.RelayInterval.ToString());
            writer.WriteElementString("IsUsedForCapture", this.IsUsedForCapture.ToString());
            writer.WriteElementString("IsChangedFlagActive", this.IsChangedFlagActive.ToString());
            writer.WriteElementString("LastUpdated", this.LastUpdated.ToString());
            // The string fields come last and are not null only if GetInfo found a row.
            writer.WriteElementString("DeviceName", this.DeviceName);
            writer.WriteElementString("UpdatedBy", this.UpdatedBy);
            writer.WriteElementString("BoardMiscData1", this.BoardMiscData1);
            writer.WriteEndElement();
        }

        public void ReadXml(XmlReader reader)
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// The key that GetInfo passes to the query.
        /// </summary>
        public int VideoInputDeviceId { get; set; }

        public int VideoInputDeviceTypeId { get; set; }

        public int VideoDeviceNumber { get; set; }

        public int MaxVideoInputs { get; set; }

        public int VideoStandard { get; set; }

        public int VideoType { get; set; }

        public int FPS { get; set; }

        public int OSDBackGround { get; set; }

        public int DefaultOutputAlarmState { get; set; }

        public int XPressSerialNum { get; set; }

        public int FrameServerSerialNum { get; set; }

        public int FrameServerVersion { get; set; }

        public int ReservedAlarmFrames { get; set; }

        public int AlarmFramesPerCamera { get; set; }

        public int RelayConfig { get; set; }

        public int RelayInterval { get; set; }

        public bool IsUsedForCapture { get; set; }

        public bool IsChangedFlagActive { get; set; }

        public DateTime LastUpdated { get; set; }

        public string DeviceName { get; set; }

        public string UpdatedBy { get; set; }

        public string BoardMiscData1 { get; set; }

        #endregion

    }
}
