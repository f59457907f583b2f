using System;
using System.IO;
using System.Linq;
using System.Net;
using Dranetia.DSReports;
using Dranetia.DSReports.Reports;
using Integral.Common.Persistence;
using MultipleDsReports = Syraro.Tasks.Setup.MultipleDsReports;
using Xunit;

namespace Client.Tests.Main
{
    // The reports window (MultipleDsReports): what it hands DSReports' ReportManager for the
    // systems and report types chosen.
    public class ReportsTests
    {
        [Fact]
        public void EachChosenTypeOfEachSystemReachesTheReportManager()
        {
            // A folder of its own per run, so the saved XML and the report destination never meet
            // another test's files; the finally removes it with its contents.
            string folder = Path.Combine(Path.GetTempPath(), "SyraroReports_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var systems = new IIntegralSystem[]
                {
                    new IntegralSystem { Name = "North", IpAddress = "192.0.2.10", Username = "admin", Password = "secret" },
                    // No password: DSReports could not log in, so the system is left out.
                    new IntegralSystem { Name = "South", IpAddress = "192.0.2.11", Username = "admin" },
                    new IntegralSystem { Name = "West", IpAddress = "192.0.2.12", Username = @"SITE\operator", Password = "token" },
                };
                // One type that reads no time range and one that does, so both kinds of report
                // come out of CreateReportXml.
                var types = MultipleDsReports.ReportTypes.Where(t => t.Tag == "configurationreport" || t.Tag == "camerausagereport").ToList();
                var start = new DateTime(2026, 2, 1, 8, 0, 0);
                var end = new DateTime(2026, 2, 7, 18, 0, 0);
                string path = Path.Combine(folder, "reports.xml");

                // The last argument asks for separate files. The XML is read back through
                // DSReports' own importer, so the test checks what ReportManager gets rather than
                // the XML text.
                MultipleDsReports.CreateReportXml(systems, types, "pdf", folder, start, end, true).SaveXml(path);
                ReportManager manager = XmlUtility.Instance.Import(path);

                Assert.True(manager.SeparateFiles);
                Assert.Equal(4, manager.Reports.Count);
                // Reports follow the order of the systems, then the chosen types within each
                // system. South drops out, leaving 2 systems × 2 types = 4.
                Assert.Equal(new[] { "North", "North", "West", "West" }, manager.Reports.Select(r => r.System.Name));

                var config = Assert.IsType<ConfigReport>(manager.Reports[0]);
                Assert.Equal(IPAddress.Parse("192.0.2.10"), config.System.IPAddress);
                Assert.Equal("secret", config.System.Password);
                Assert.False(config.System.UseWinAuth);
                Assert.Equal(Report.ReportFormat.Pdf, config.Format);
                // Both sides go through DirectoryInfo, so the paths are compared in their full
                // form.
                Assert.Equal(new DirectoryInfo(folder).FullName, config.Destination.FullName);
                Assert.Equal("ConfigurationReport.xsl", config.Style);

                // Only the types that read a time range get one.
                var usage = Assert.IsType<CameraUsageReport>(manager.Reports[3]);
                Assert.Equal(start, usage.StartTime);
                Assert.Equal(end, usage.EndTime);
                Assert.Equal("CameraUsageReport.xsl", usage.Style);
                // A domain user name logs in with Windows authentication.
                Assert.True(usage.System.UseWinAuth);
                Assert.Equal(@"SITE\operator", usage.System.Username);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ASystemWhoseHostNameDoesNotResolveIsLeftOutAndTheOthersStillGetTheirReports()
        {
            // The space in "lobby nvr" keeps it from parsing as an IP address.
            var systems = new IIntegralSystem[]
            {
                new IntegralSystem { Name = "Lobby", IpAddress = "lobby nvr", Username = "admin", Password = "secret" },
                new IntegralSystem { Name = "North", IpAddress = "192.0.2.10", Username = "admin", Password = "secret" },
            };
            var types = MultipleDsReports.ReportTypes.Where(t => t.Tag == "configurationreport").ToList();

            // The configuration report reads no time range, so the clock-based start and end do
            // not matter here.
            var reportXml = MultipleDsReports.CreateReportXml(systems, types, "pdf", Path.GetTempPath(), DateTime.Today, DateTime.Now, false);

            // A unique file name, so runs side by side never share the file.
            string path = Path.Combine(Path.GetTempPath(), "SyraroReports_" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                reportXml.SaveXml(path);
                Assert.Equal(new[] { "North" }, XmlUtility.Instance.Import(path).Reports.Select(r => r.System.Name));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
