/*
 * Gathers the configuration of every camera input for a system, namely its general, motion and
 * audio settings, plus the audio channels configured in the database. A base64 JPEG is fetched for
 * each active camera. WriteOutXml writes everything under "ConfigurationReport". It has the same
 * flow and layout as CameraSnapShotReport, apart from that root element name. GetInfo has to run
 * before WriteOutXml, because only GetInfo fills the lists. InitFromXml and ReadInXml do nothing.
 */
using System;
using System.Collections.Generic;
using Dranetia.DSReports.Data;
using System.Xml;
using Dranetia.DSReports;
using System.Data.SqlClient;
using System.Data;

namespace Dranetia.DSReports.Reports
{
    internal class ConfigReport : Report
    {
        /// <summary>
        /// These three lists are parallel: the entries at index i all come from the same camera
        /// input.
        /// </summary>
        private List<CameraGeneralSettings> GeneralSettings { get; set; }
        private List<CameraMotionSettings> MotionSettings { get; set; }
        private List<AudioChannelSettings> AudioSettings { get; set; }

        /// <summary>
        /// Filled from the database audio channel rows, separately from the per-camera audio
        /// settings.
        /// </summary>
        private List<AudioChannelSettings> ConfiguredAudioChannels { get; set; }

        public ConfigReport()
        {
            GeneralSettings = new List<CameraGeneralSettings>();
            MotionSettings = new List<CameraMotionSettings>();
            AudioSettings = new List<AudioChannelSettings>();
            ConfiguredAudioChannels = new List<AudioChannelSettings>();
        }

        /// <summary>
        /// The constructor creates every list and only this class can reach them, so this is true
        /// unless the class itself nulls one.
        /// </summary>
        protected override bool IsConfigured
        {
            get
            {
                bool configured = true;
                configured = configured && GeneralSettings != null;
                configured = configured && MotionSettings != null;
                configured = configured && AudioSettings != null;

                return configured;
            }
        }

        protected override void InitFromXml(System.Xml.XmlNode element)
        {
        }

        /// <summary>
        /// Nothing is cleared before filling, so each call to GetInfo appends another entry per
        /// camera and per audio channel.
        /// </summary>
        public override void GetInfo()
        {
            if (!IsConfigured) { return; }

            // only care about cameras in this version, so get only those channle ids
            var cameraInputs = GetSystemInfo(Report.SystemInfo.CameraInputs) as List<int>;

            // One AudioChannelSettings is built from each row. A DBNull value in ChannelNumber,
            // Active or VideoInputDeviceId makes Convert throw and ends GetInfo.
            var audioChannels = DBHelper.Instance.GetAudioChannels(this.System);

            AudioChannelSettings audioChannelData = null;
            foreach(System.Data.DataRow row in audioChannels.Rows)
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
            int cameraId;
            // A single DsvrInvoke serves every snapshot. It is disposed when the block ends,
            // including when an exception leaves the loop.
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
                    

                    // Snapshots are requested by the CameraId read from the general settings,
                    // which need not equal the camera input number.
                    cameraId = generalSettings.CameraId;

                    // Only active cameras get a snapshot; an inactive one keeps its default
                    // ScreenShot.
                    if (generalSettings.IsActive)
                    {
                        generalSettings.ScreenShot = dsvr.GetBase64EncodedJpeg(cameraId);
                    }

                    // Adding to all three lists in one pass keeps them the same length and in the
                    // same order.
                    GeneralSettings.Add(generalSettings);
                    MotionSettings.Add(motionSettings);
                    AudioSettings.Add(audioSettings);
                }
            }
        }

        /// <summary>
        /// Writes ConfigurationReport. It holds GenericAudioChannelInformation with one
        /// AudioChannel per configured channel, then CameraConfigs with one CameraConfig per camera
        /// containing GeneralSettings, MotionSettings and AudioSettings. Each element is opened and
        /// closed within this method.
        /// </summary>
        protected override void WriteOutXml(XmlWriter writer)
        {
            if (!IsConfigured) { return; }

            writer.WriteStartElement("ConfigurationReport");

            writer.WriteStartElement("GenericAudioChannelInformation");
            for (int i = 0; i < ConfiguredAudioChannels.Count; ++i)
            {
                writer.WriteStartElement("AudioChannel");
                ConfiguredAudioChannels[i].WriteXml(writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            writer.WriteStartElement("CameraConfigs");
            // Counts from GeneralSettings and indexes the other two lists in step, which relies on
            // GetInfo having added to all three together.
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

        protected override void ReadInXml(System.Xml.XmlReader reader)
        {
        }

    }
}
