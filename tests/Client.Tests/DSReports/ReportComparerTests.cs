using System.IO;
using System.Linq;
using System.Net;
using Dranetia.DSReports.Reports;
using Xunit;
using DSSystem = Dranetia.DSReports.BasicTypes.DSSystem;

namespace Client.Tests.DSReports
{
    public class ReportComparerTests
    {
        /// <summary>
        /// Every field matches except the one that differs names: "type" swaps the report class and
        /// "ip" the system address.
        /// </summary>
        private static Report Make(string differs)
        {
            Report report = differs == "type" ? (Report)new ZoneVauReport() : new CameraUsageReport();
            report.Destination = new DirectoryInfo("/tmp/a");
            report.Style = "a.xsl";
            report.System = new DSSystem { IPAddress = IPAddress.Parse(differs == "ip" ? "10.0.0.2" : "10.0.0.1") };
            return report;
        }

        /// <summary>
        /// As ReportManager uses them: ReportComparer keeps one of two identical reports, and
        /// ReportTypeComparer one report of each type on a system.
        /// </summary>
        [Theory]
        [InlineData("nothing", true, true)]
        [InlineData("ip", false, true)]
        [InlineData("type", false, false)]
        public void Comparers_MatchOnTheirFields(string differs, bool sameReport, bool sameType)
        {
            Report x = Make("nothing");
            Report y = Make(differs);

            // A Distinct count of 1 means the comparer took the two as equal. ReportTypeComparer
            // still equates reports that differ only in IP address; only the class tells them
            // apart here.
            Assert.Equal(sameReport ? 1 : 2, new[] { x, y }.Distinct(new ReportComparer()).Count());
            Assert.Equal(sameType ? 1 : 2, new[] { x, y }.Distinct(new ReportTypeComparer()).Count());
        }
    }
}
