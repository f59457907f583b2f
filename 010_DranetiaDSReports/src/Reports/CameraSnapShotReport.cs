using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Xml;
using Dranetia.DSReports.Data;

namespace Dranetia.DSReports.Reports
{
    /// <summary>
    /// Collects every camera's general, motion and audio settings, plus the audio channels
    /// configured in the database. It takes a base64 JPEG snapshot of each active camera and writes
    /// all of this as XML under "SnapShotReport". GetInfo fills the lists and WriteOutXml writes
    /// them, so GetInfo must run first. The three per-camera lists are filled in step, so index i
    /// in each list belongs to the same camera input. InitFromXml and ReadInXml do nothing, so the
    /// report needs no options from the config file.
    /// </summary>
    internal class CameraSnapShotReport : Report
    {
        /// <summary>
        /// These three lists are parallel. Each camera input appends one entry to each list in the
        /// same loop pass.
        /// </summary>
        private List<CameraGeneralSettings> GeneralSettings { get; set; }
        private List<CameraMotionSettings> MotionSettings { get; set; }
        private List<AudioChannelSettings> AudioSettings { get; set; }

        /// <summary>
        /// Built from the database audio channel rows and not tied to camera order. It is written
        /// in its own section ahead of the cameras.
        /// </summary>
        private List<AudioChannelSettings> ConfiguredAudioChannels { get; set; }

        public CameraSnapShotReport()
        {
            GeneralSettings = new List<CameraGeneralSettings>();
            MotionSettings = new List<CameraMotionSettings>();
            AudioSettings = new List<AudioChannelSettings>();
            ConfiguredAudioChannels = new List<AudioChannelSettings>();
        }

        /// <summary>
        /// The constructor creates all three lists and only this class can reach them, so this
        /// stays true unless the class itself sets one to null.
        /// </summary>
        protected override bool IsConfigured
        {
            get
            {
                return GeneralSettings != null && MotionSettings != null && AudioSettings != null;
            }
        }

        protected override void InitFromXml(XmlNode element)
        {
        }

        /// <summary>
        /// The lists are never cleared, so calling GetInfo a second time appends a second full set
        /// of entries.
        /// </summary>
        public override void GetInfo()
        {
            if (!IsConfigured) { return; }

            // only care about cameras in this version, so get only those channle ids
            var cameraInputs = GetSystemInfo(Report.SystemInfo.CameraInputs) as List<int>;

            // Each returned row becomes one AudioChannelSettings. Convert.ToInt32 and
            // Convert.ToBoolean throw on a DBNull value, so a row with an empty numeric or flag
            // column stops the whole report.
            var audioChannels = DBHelper.Instance.GetAudioChannels(this.System);

            AudioChannelSettings audioChannelData = null;
            foreach (System.Data.DataRow row in audioChannels.Rows)
            {
                audioChannelData = new AudioChannelSettings();
                audioChannelData.ChannelName = row["ChannelName"].ToString();
                audioChannelData.ChannelNumber = Convert.ToInt32(row["ChannelNumber"]);
                audioChannelData.IsActive = Convert.ToBoolean(row["Active"]);
                audioChannelData.VideoInputDeviceId = Convert.ToInt32(row["VideoInputDeviceId"]);
                ConfiguredAudioChannels.Add(audioChannelData);
            }

            CameraGeneralSettings generalSettings;
            CameraMotionSettings motionSettings;
            AudioChannelSettings audioSettings;
            // One DsvrInvoke is shared by all cameras. The using block disposes it after the loop,
            // and also when a settings lookup throws.
            using (var dsvr = new DsvrInvoke(this.System))
            {
                foreach (var cameraInput in cameraInputs)
                {
                    generalSettings = new CameraGeneralSettings();
                    motionSettings = new CameraMotionSettings();
                    audioSettings = new AudioChannelSettings();

                    generalSettings.GetInfo(this.System, cameraInput);
                    motionSettings.GetInfo(this.System, cameraInput);
                    audioSettings.GetInfo(this.System, cameraInput);


                    // The snapshot is requested by the CameraId from the general settings, not by
                    // the camera input number used for the lookups.
                    var cameraId = generalSettings.CameraId;

                    // An inactive camera keeps its default ScreenShot, so no image request is made
                    // for it.
                    if (generalSettings.IsActive)
                    {
                        generalSettings.ScreenShot = dsvr.GetBase64EncodedJpeg(cameraId);
                    }

                    // The three lists are appended together so that their indexes stay aligned for
                    // WriteOutXml.
                    GeneralSettings.Add(generalSettings);
                    MotionSettings.Add(motionSettings);
                    AudioSettings.Add(audioSettings);
                }
            }
        }

        /// <summary>
        /// Writes SnapShotReport, holding GenericAudioChannelInformation with one AudioChannel per
        /// configured channel, then CameraConfigs with one CameraConfig per camera. Each
        /// CameraConfig holds GeneralSettings, MotionSettings and AudioSettings. Empty lists still
        /// produce their empty wrapper elements. Each WriteStartElement is matched by a
        /// WriteEndElement, so the caller's writer is left at the same depth.
        /// </summary>
        protected override void WriteOutXml(XmlWriter writer)
        {
            if (!IsConfigured) { return; }

            writer.WriteStartElement("SnapShotReport");

            writer.WriteStartElement("GenericAudioChannelInformation");
            for (int i = 0; i < ConfiguredAudioChannels.Count; ++i)
            {
                writer.WriteStartElement("AudioChannel");
                ConfiguredAudioChannels[i].WriteXml(writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            writer.WriteStartElement("CameraConfigs");
            // The loop count comes from GeneralSettings only, and MotionSettings[i] and
            // AudioSettings[i] are read by the same index. This works because GetInfo adds to all
            // three lists together.
            for (int i = 0; i < GeneralSettings.Count; ++i)
            {
                writer.WriteStartElement("CameraConfig");

                writer.WriteStartElement("GeneralSettings");
                GeneralSettings[i].WriteXml(writer);
                writer.WriteEndElement();

                writer.WriteStartElement("MotionSettings");
                MotionSettings[i].WriteXml(writer);
                writer.WriteEndElement();

                writer.WriteStartElement("AudioSettings");
                AudioSettings[i].WriteXml(writer);
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        protected override void ReadInXml(XmlReader reader)
        {
        }
    }
}
