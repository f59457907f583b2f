/*
 * Reports how each camera is used over a time window given in the report's XML options. For each
 * camera input it loads the general settings and frame statistics for StartTime to EndTime. It
 * adds the per-day alarm, total and motion frame counts and disk usage into TotalFrameSettings.
 * After the loop it works out each camera's share of the total disk usage. WriteOutXml then writes
 * the totals followed by one entry per camera. InitFromXml must set both times first; otherwise
 * GetInfo and WriteOutXml do nothing.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Dranetia.DSReports.Data;
using Dranetia.DSReports.BasicTypes;

namespace Dranetia.DSReports.Reports
{
    internal class CameraUsageReport : Report
    {
        private List<CameraGeneralSettings> GeneralSettings { get; set; }
        private List<FrameInformation> FrameSettings { get; set; }
        /// <summary>
        /// Holds the per-day totals across every camera. It starts from a new FrameInformation, so
        /// the sums begin at that type's initial values.
        /// </summary>
        private FrameInformation TotalFrameSettings { get; set; }
        /// <summary>
        /// DateTime.MinValue means "not set": IsConfigured stays false until both StartTime and
        /// EndTime hold other values.
        /// </summary>
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }

        public CameraUsageReport()
        {
            GeneralSettings = new List<CameraGeneralSettings>();
            FrameSettings = new List<FrameInformation>();
            TotalFrameSettings = new FrameInformation();
            StartTime = DateTime.MinValue;
            EndTime = DateTime.MinValue;
        }

        protected override bool IsConfigured
        {
            get
            {
                bool configured = true;
                configured = configured && GeneralSettings != null;
                configured = configured && FrameSettings != null;
                configured = configured && TotalFrameSettings != null;
                configured = configured && StartTime != DateTime.MinValue;
                configured = configured && EndTime != DateTime.MinValue;

                return configured;
            }
        }

        protected override void InitFromXml(XmlNode element)
        {
            // Convert.ToDateTime parses with the current culture. Null text gives
            // DateTime.MinValue, which leaves the report unconfigured, and text that cannot be
            // parsed throws FormatException.
            var options = XmlUtility.Instance.GetSingleElement(element, XmlUtility.Tag.Options);

            StartTime = Convert.ToDateTime(XmlUtility.Instance.GetDescendantInnerText(options, XmlUtility.Tag.StartTime));
            EndTime = Convert.ToDateTime(XmlUtility.Instance.GetDescendantInnerText(options, XmlUtility.Tag.EndTime));
        }

        public override void GetInfo()
        {
            // Returns with empty lists when the time window was never set.
            if (!IsConfigured) { return; }

            // only care about cameras in this version, so get only those channle ids
            var cameraInputs = GetSystemInfo(Report.SystemInfo.CameraInputs) as List<int>;
            double totalDiskSpaceUsageMB = 0;
            CameraGeneralSettings generalSettings;
            FrameInformation frameSettings;
            foreach (int cameraInput in cameraInputs)
            {
                generalSettings = new CameraGeneralSettings();
                frameSettings = new FrameInformation();

                generalSettings.GetInfo(this.System, cameraInput);

                // Each camera gets a new QueryInfo holding the same system and time window.
                QueryInfo qInfo = new QueryInfo();
                qInfo.DsSystem = System;
                qInfo.StartTime = StartTime;
                qInfo.EndTime = EndTime;
                frameSettings.GetInfo(cameraInput, qInfo);

                // The running total is kept only to compute the percentages after the loop.
                totalDiskSpaceUsageMB += frameSettings.TotalDiskSpaceUsage;
                // Goes through every DaysOfTheWeek value, so each of the four per-day totals gains
                // this camera's figure for every day.
                foreach (DaysOfTheWeek day in Enum.GetValues(typeof(DaysOfTheWeek)))
                {
                    TotalFrameSettings.AlarmFrameCount[day] += frameSettings.AlarmFrameCount[day];
                    TotalFrameSettings.AllFrameCount[day] += frameSettings.AllFrameCount[day];
                    TotalFrameSettings.DiskSpaceUsage[day] += frameSettings.DiskSpaceUsage[day];
                    TotalFrameSettings.MotionFrameCount[day] += frameSettings.MotionFrameCount[day];
                }

                GeneralSettings.Add(generalSettings);
                FrameSettings.Add(frameSettings);
            }

            // Guards the division below. When every camera used zero disk space, the percentages
            // keep their defaults and the total is not set to 100.
            if (totalDiskSpaceUsageMB > 0)
            {
                foreach (FrameInformation frameInfo in FrameSettings)
                {
                    // Example: cameras using 30 MB and 90 MB give a total of 120, so 30 / 120 *
                    // 100 = 25 and 90 / 120 * 100 = 75. With 10 MB out of 30 MB the result is
                    // 33.333…, rounded to 33.33.
                    frameInfo.TotalDiskSpacePercentage = Math.Round(frameInfo.TotalDiskSpaceUsage / totalDiskSpaceUsageMB * 100.0, 2);
                }
                // The total is set to exactly 100 rather than summed from the rounded shares.
                // Three equal cameras at 33.33 each would add up to only 99.99.
                TotalFrameSettings.TotalDiskSpacePercentage = 100.0;
            }
        }

        /// <summary>
        /// Writes CameraUsageReport, holding TotalFrameSettings and then CameraConfigs.
        /// CameraConfigs has one CameraConfig per camera, each with GeneralSettings and
        /// FrameSettings.
        /// </summary>
        protected override void WriteOutXml(XmlWriter writer)
        {
            if (!IsConfigured) { return; }

            writer.WriteStartElement("CameraUsageReport");

            writer.WriteStartElement("TotalFrameSettings");
            TotalFrameSettings.WriteXml(writer);
            writer.WriteEndElement();

            writer.WriteStartElement("CameraConfigs");
            // GeneralSettings and FrameSettings are appended together in GetInfo, so the same
            // index i refers to the same camera in both lists.
            for (var i = 0; i < GeneralSettings.Count; ++i)
            {
                writer.WriteStartElement("CameraConfig");

                writer.WriteStartElement("GeneralSettings");
                GeneralSettings[i].WriteXml(writer);
                writer.WriteEndElement();

                writer.WriteStartElement("FrameSettings");
                FrameSettings[i].WriteXml(writer);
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
