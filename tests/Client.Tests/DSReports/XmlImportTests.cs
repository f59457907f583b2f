using System;
using System.IO;
using System.Linq;
using System.Net;
using Dranetia.DSReports;
using Dranetia.DSReports.Reports;
using Xunit;

namespace Client.Tests.DSReports
{
    public class XmlImportTests
    {
        /// <summary>
        /// Option elements for the reports that take a time range.
        /// </summary>
        private const string Times = "<starttime>2026-01-01T08:00:00</starttime><endtime>2026-01-08T17:30:00</endtime>";

        [Fact]
        public void Import_ReadsEveryReportTypeWithItsSystemAndOptions()
        {
            using (var config = new ConfigFile())
            {
                // Five report elements, one per known tag. The asserted type order shows that
                // Import keeps file order.
                config.Write(true,
                    ConfigFile.Report("configurationreport", "127.0.0.1", "secret", null, "html", config.Destination, "ConfigurationReport.xsl"),
                    ConfigFile.Report("camerasnapshotreport", "127.0.0.1", "secret", null, "pdf", config.Destination, "SnapShotReport.xsl"),
                    ConfigFile.Report("camerausagereport", "127.0.0.1", "secret", Times, "html", config.Destination, "CameraUsageReport.xsl"),
                    ConfigFile.Report("zonevaureport", "127.0.0.1", "secret", null, "html", config.Destination, "ZoneVauReport.xsl"),
                    ConfigFile.Report("activityreport", "127.0.0.1", "secret", Times + "<username>operator</username>", "pdf", config.Destination, "ActivityReport.xsl"));

                ReportManager manager = XmlUtility.Instance.Import(config.Path);

                Assert.True(manager.SeparateFiles);
                Assert.Equal(new[] { typeof(ConfigReport), typeof(CameraSnapShotReport), typeof(CameraUsageReport), typeof(ZoneVauReport), typeof(ActivityReport) },
                    manager.Reports.Select(report => report.GetType()));

                var usage = (CameraUsageReport)manager.Reports[2];
                Assert.Equal(Report.ReportFormat.Html, usage.Format);
                // Compared by FullName, because DirectoryInfo instances are not equal by value.
                Assert.Equal(new DirectoryInfo(config.Destination).FullName, usage.Destination.FullName);
                Assert.Equal("CameraUsageReport.xsl", usage.Style);
                Assert.Equal(IPAddress.Loopback, usage.System.IPAddress);
                Assert.Equal("admin", usage.System.Username);
                // Stored encrypted, kept decrypted.
                Assert.Equal("secret", usage.System.Password);
                Assert.Equal("Local", usage.System.Name);
                Assert.False(usage.System.UseWinAuth);
                Assert.Equal(new DateTime(2026, 1, 1, 8, 0, 0), usage.StartTime);
                Assert.Equal(new DateTime(2026, 1, 8, 17, 30, 0), usage.EndTime);

                var activity = (ActivityReport)manager.Reports[4];
                Assert.Equal(Report.ReportFormat.Pdf, activity.Format);
                // The username inside options sets User, while the one under system stays the
                // login.
                Assert.Equal("operator", activity.User);
                Assert.Equal("admin", activity.System.Username);
            }
        }

        [Fact]
        public void Import_DropsAReportThatFailsToLoadAndSkipsUnknownElements()
        {
            using (var config = new ConfigFile())
            {
                // The unparsable address makes the zonevau report fail to load, so it is dropped.
                // The unknown element is skipped, and the configuration report still loads.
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
                // A truncated document and a nonexistent path both give null rather than an
                // exception.
                File.WriteAllText(config.Path, "<reports><camerausagereport>");

                Assert.Null(XmlUtility.Instance.Import(config.Path));
                Assert.Null(XmlUtility.Instance.Import(Path.Combine(config.Folder, "none.xml")));
            }
        }

        [Fact]
        public void Import_OfAWellFormedFileWithoutReportsGivesNoManager()
        {
            using (var config = new ConfigFile())
            {
                // The file is well-formed, but its root is not reports, so the result is still
                // null.
                File.WriteAllText(config.Path, "<?xml version=\"1.0\"?><settings><separatefiles>false</separatefiles></settings>");

                Assert.Null(XmlUtility.Instance.Import(config.Path));
            }
        }
    }
}
