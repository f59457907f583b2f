using System;
using System.IO;
using System.Net;
using Dranetia.DSReports;
using Dranetia.DSReports.Reports;
using Xunit;

namespace Client.Tests.DSReports
{
    public class XmlImportTests
    {
        private const string Times = "<starttime>2026-01-01T08:00:00</starttime><endtime>2026-01-08T17:30:00</endtime>";

        [Fact]
        public void Import_ReadsEveryReportWithItsSystemAndOptions()
        {
            using (var config = new ConfigFile())
            {
                config.Write(true,
                    ConfigFile.Report("camerausagereport", "127.0.0.1", "secret", Times, "html", config.Destination, "CameraUsageReport.xsl"),
                    ConfigFile.Report("activityreport", "127.0.0.1", "secret", Times + "<username>operator</username>", "pdf", config.Destination, "ActivityReport.xsl"));

                ReportManager manager = XmlUtility.Instance.Import(config.Path);

                Assert.True(manager.SeparateFiles);
                Assert.Equal(2, manager.Reports.Count);

                var usage = Assert.IsType<CameraUsageReport>(manager.Reports[0]);
                Assert.Equal(Report.ReportFormat.Html, usage.Format);
                Assert.Equal(new DirectoryInfo(config.Destination).FullName, usage.Destination.FullName);
                Assert.Equal("CameraUsageReport.xsl", usage.Style);
                Assert.Equal(IPAddress.Loopback, usage.System.IPAddress);
                Assert.Equal("admin", usage.System.Username);
                Assert.Equal("secret", usage.System.Password);
                Assert.Equal("Local", usage.System.Name);
                Assert.False(usage.System.UseWinAuth);
                Assert.Equal(new DateTime(2026, 1, 1, 8, 0, 0), usage.StartTime);
                Assert.Equal(new DateTime(2026, 1, 8, 17, 30, 0), usage.EndTime);

                var activity = Assert.IsType<ActivityReport>(manager.Reports[1]);
                Assert.Equal(Report.ReportFormat.Pdf, activity.Format);
                Assert.Equal("operator", activity.User);
                Assert.Equal("admin", activity.System.Username);
            }
        }

        [Fact]
        public void Import_DropsAReportThatFailsToLoadAndSkipsUnknownElements()
        {
            using (var config = new ConfigFile())
            {
                config.Write(false,
                    ConfigFile.Report("zonevaureport", "not-an-address", "secret", null, "html", config.Destination, "ZoneVauReport.xsl"),
                    "<notareport><ip>127.0.0.1</ip></notareport>",
                    ConfigFile.Report("configurationreport", "127.0.0.1", "secret", null, "xml", config.Destination, "ConfigurationReport.xsl"));

                ReportManager manager = XmlUtility.Instance.Import(config.Path);

                Assert.False(manager.SeparateFiles);
                var report = Assert.Single(manager.Reports);
                Assert.IsType<ConfigReport>(report);
                // Only "html" and "pdf" name a format.
                Assert.Equal(Report.ReportFormat.None, report.Format);
            }
        }

        [Fact]
        public void Import_OfMalformedOrMissingFileGivesNoManager()
        {
            using (var config = new ConfigFile())
            {
                File.WriteAllText(config.Path, "<reports><camerausagereport>");

                Assert.Null(XmlUtility.Instance.Import(config.Path));
                Assert.Null(XmlUtility.Instance.Import(Path.Combine(config.Folder, "none.xml")));
            }
        }
    }
}
