using System;
using System.Collections.Generic;
using System.Xml;
using Dranetia.DSReports.Reports;
using Dranetia.DSReports.Data;

namespace Dranetia.DSReports.Reports
{
    /// <summary>
    /// Collects the zone configuration and VAU configuration of a system and writes them as XML.
    /// GetInfo asks the base class for the zone ids and loads one ZoneConfig per id, then does the
    /// same for the VAU ids with VAUConfig. WriteOutXml writes the lists under "ZoneVauReport".
    /// InitFromXml and ReadInXml do nothing, so the report needs no options.
    /// </summary>
    internal class ZoneVauReport : Report
    {
        /// <summary>
        /// Both lists are public and settable, so outside code can set one to null. That makes
        /// IsConfigured false, and GetInfo and WriteOutXml then do nothing.
        /// </summary>
        public List<ZoneConfig> ZoneConfigurations { get; set; }
        public List<VAUConfig> VauConfigurations { get; set; }

        public ZoneVauReport()
        {
            ZoneConfigurations = new List<ZoneConfig>();
            VauConfigurations = new List<VAUConfig>();
        }

        protected override bool IsConfigured
        {
            get
            {
                bool configured = true;
                configured = configured && ZoneConfigurations != null;
                configured = configured && VauConfigurations != null;

                return configured;
            }
        }

        protected override void InitFromXml(XmlNode element)
        {
        }

        public override void GetInfo()
        {
            if (!IsConfigured) { return; }

            var zoneIds = GetSystemInfo(Report.SystemInfo.ZoneIds) as List<int>;
            // The id is set before GetInfo is called, so GetInfo loads the zone with that id.
            foreach (var zoneId in zoneIds)
            {
                var zoneConfig = new ZoneConfig();
                zoneConfig.Id = zoneId;
                zoneConfig.GetInfo(this.System);
                ZoneConfigurations.Add(zoneConfig);
            }

            var vauIds = GetSystemInfo(Report.SystemInfo.VauIds) as List<int>;
            foreach (var vauId in vauIds)
            {
                var vauConfig = new VAUConfig();
                vauConfig.ComputerId = vauId;
                // The DMS id is fetched again for every VAU. The unboxing cast throws
                // InvalidCastException if the value is not a Guid, and NullReferenceException if
                // it is null.
                vauConfig.GetInfo(this.System, (Guid) GetSystemInfo(Report.SystemInfo.DmsId));
                VauConfigurations.Add(vauConfig);
            }
        }

        /// <summary>
        /// Writes ZoneVauReport containing ZoneConfigs, with one ZoneConfig per zone, followed by
        /// VauConfigs, with one VauConfig per VAU. Empty lists still produce their wrapper
        /// elements.
        /// </summary>
        protected override void WriteOutXml(XmlWriter writer)
        {
            if (!IsConfigured) { return; }

            writer.WriteStartElement("ZoneVauReport");

            writer.WriteStartElement("ZoneConfigs");
            for (int i = 0; i < ZoneConfigurations.Count; ++i)
            {
                writer.WriteStartElement("ZoneConfig");
                ZoneConfigurations[i].WriteXml(writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            writer.WriteStartElement("VauConfigs");
            for (int i = 0; i < VauConfigurations.Count; ++i)
            {
                writer.WriteStartElement("VauConfig");
                VauConfigurations[i].WriteXml(writer);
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
