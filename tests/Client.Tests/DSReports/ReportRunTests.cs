using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Xml;
using Dranetia.DSReports;
using Dranetia.DSReports.Reports;
using Xunit;

namespace Client.Tests.DSReports
{
    /// <summary>
    /// Paths are built with backslashes (Styles\..., ...\Dranetia\DSReports.xml): run with
    /// MONO_IOMAP=all, as the program is.
    /// </summary>
    public class ReportRunTests
    {
        private const string Times = "<starttime>2026-01-01T08:00:00</starttime><endtime>2026-01-08T17:30:00</endtime>";

        /// <summary>
        /// The report's own XML goes into an intermediate file laid out as ReportManager writes it;
        /// Run then turns that file into HTML with the style named in the settings.
        /// </summary>
        [Theory]
        [InlineData(0, "CameraUsageReport_")]
        [InlineData(2, "Local_CameraUsageReport_")]
        public void Run_TransformsTheIntermediateXmlIntoHtmlInTheDestination(int reportNumber, string outputPrefix)
        {
            using (var config = new ConfigFile())
            {
                config.Write(reportNumber != 0,
                    ConfigFile.Report("camerausagereport", "127.0.0.1", "secret", Times, "html", config.Destination, "CameraUsageReport.xsl"));
                Report report = XmlUtility.Instance.Import(config.Path).Reports.Single();
                report.ReportNumber = reportNumber;

                string xmlPath = XmlUtility.Instance.XmlPath + (reportNumber == 0 ? "" : reportNumber.ToString());
                using (var writer = XmlWriter.Create(xmlPath))
                {
                    writer.WriteStartElement("Systems");
                    writer.WriteElementString("ReportCreatedAt", "now");
                    writer.WriteStartElement("System");
                    writer.WriteElementString("IPAddress", report.System.IPAddress.ToString());
                    writer.WriteElementString("Name", report.System.Name);
                    writer.WriteStartElement("Reports");
                    report.WriteXml(writer);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }

                string currentDirectory = Environment.CurrentDirectory;
                try
                {
                    // The styles are read from Styles\ under the working directory.
                    Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
                    report.Run();
                }
                finally
                {
                    Environment.CurrentDirectory = currentDirectory;
                    File.Delete(xmlPath);
                }

                string html = Assert.Single(Directory.GetFiles(config.Destination));
                Assert.StartsWith(outputPrefix, Path.GetFileName(html));
                Assert.EndsWith(".html", html);
                string text = File.ReadAllText(html);
                Assert.Contains("Camera Usage Report", text);
                Assert.Contains("Local (127.0.0.1)", text);
                Assert.Contains("TotalFrameSettings", text);
            }
        }

        [Fact]
        public void RunReports_WithNoDatabaseStopsAtTheConnectionFailure()
        {
            using (var config = new ConfigFile())
            {
                config.Write(false,
                    ConfigFile.Report("zonevaureport", "127.0.0.1", "secret", null, "html", config.Destination, "ZoneVauReport.xsl"));
                ReportManager manager = XmlUtility.Instance.Import(config.Path);

                Assert.Throws<SqlException>(() => manager.RunReports());
                Assert.Empty(Directory.GetFiles(config.Destination));
            }
        }
    }
}
