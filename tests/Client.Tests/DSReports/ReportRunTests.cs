using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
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
        /// Imports one report and writes its own XML into the intermediate file laid out as
        /// ReportManager writes it (the combined file, or the numbered one of separate files).
        /// </summary>
        private static Report ImportAndWriteXml(ConfigFile config, string report, int reportNumber)
        {
            config.Write(reportNumber != 0, report);
            Report imported = XmlUtility.Instance.Import(config.Path).Reports.Single();
            imported.ReportNumber = reportNumber;

            using (var writer = XmlWriter.Create(IntermediateXml(reportNumber)))
            {
                writer.WriteStartElement("Systems");
                writer.WriteElementString("ReportCreatedAt", "now");
                writer.WriteStartElement("System");
                writer.WriteElementString("IPAddress", imported.System.IPAddress.ToString());
                writer.WriteElementString("Name", imported.System.Name);
                writer.WriteStartElement("Reports");
                imported.WriteXml(writer);
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            return imported;
        }

        private static string IntermediateXml(int reportNumber)
        {
            return XmlUtility.Instance.XmlPath + (reportNumber == 0 ? "" : reportNumber.ToString());
        }

        /// <summary>The styles are read from Styles\ under the working directory.</summary>
        private static void RunInOutputFolder(Report report)
        {
            string currentDirectory = Environment.CurrentDirectory;
            try
            {
                Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
                report.Run();
            }
            finally
            {
                Environment.CurrentDirectory = currentDirectory;
                File.Delete(IntermediateXml(report.ReportNumber));
            }
        }

        [Theory]
        [InlineData(0, "CameraUsageReport_")]
        [InlineData(2, "Local_CameraUsageReport_")]
        public void Run_TransformsTheIntermediateXmlIntoHtmlInTheDestination(int reportNumber, string outputPrefix)
        {
            using (var config = new ConfigFile())
            {
                Report report = ImportAndWriteXml(config,
                    ConfigFile.Report("camerausagereport", "127.0.0.1", "secret", Times, "html", config.Destination, "CameraUsageReport.xsl"),
                    reportNumber);

                RunInOutputFolder(report);

                string html = Assert.Single(Directory.GetFiles(config.Destination));
                Assert.StartsWith(outputPrefix, Path.GetFileName(html));
                Assert.EndsWith(".html", html);
                string text = File.ReadAllText(html);
                Assert.Contains("Camera Usage Report", text);
                Assert.Contains("Local (127.0.0.1)", text);
                Assert.Contains("TotalFrameSettings", text);
            }
        }

        /// <summary>
        /// A Windows-authentication system as 012 stores it, a domain user name and no password,
        /// still gets its report.
        /// </summary>
        [Fact]
        public void Run_WritesTheReportOfAWindowsAuthenticationSystemWithoutPassword()
        {
            using (var config = new ConfigFile())
            {
                string settings = ConfigFile.Report("camerausagereport", "127.0.0.1", "", Times, "html", config.Destination, "CameraUsageReport.xsl")
                    .Replace("<username>admin</username>", @"<username>OFFICE\operator</username>")
                    .Replace("<usewinauth>false</usewinauth>", "<usewinauth>true</usewinauth>");
                Report report = ImportAndWriteXml(config, settings, 0);

                RunInOutputFolder(report);

                Assert.StartsWith("CameraUsageReport_", Path.GetFileName(Assert.Single(Directory.GetFiles(config.Destination))));
            }
        }

        /// <summary>
        /// The PDF step runs the converter at Resources.HtmlToPdfPath on the HTML written to the temp
        /// folder, then deletes that HTML. The .resx holds no converter: the README's command links
        /// Debian's wkhtmltopdf there. The output name is built with a backslash, which Linux keeps
        /// in the file name, so the PDF is looked for below the test folder.
        /// </summary>
        [Fact]
        public void Run_ConvertsTheHtmlIntoPdfWithTheConverterAtHtmlToPdfPath()
        {
            Assert.True(File.Exists(Resources.Instance.HtmlToPdfPath), "no converter at " + Resources.Instance.HtmlToPdfPath + " (see the README)");
            using (var config = new ConfigFile())
            {
                Report report = ImportAndWriteXml(config,
                    ConfigFile.Report("zonevaureport", "127.0.0.1", "secret", null, "pdf", config.Destination, "ZoneVauReport.xsl"),
                    0);

                RunInOutputFolder(report);

                FileInfo pdf = Assert.Single(new DirectoryInfo(config.Folder).GetFiles("*.pdf", SearchOption.AllDirectories));
                Assert.Matches(@"ZoneVauReport_\d+\.pdf$", pdf.Name);
                Assert.True(pdf.Length > 1000);
                Assert.False(File.Exists(Path.Combine(Resources.Instance.DestDir, "ZoneVauReport.html")));
            }
        }

        /// <summary>
        /// The program as a user starts it: the report fails at the database connection (no SQL
        /// Server here), the details go to a temp file and the traced message names it.
        /// </summary>
        [Fact]
        public void Program_WritesAFailingReportsErrorToATempFileAndNamesIt()
        {
            using (var config = new ConfigFile())
            {
                config.Write(false,
                    ConfigFile.Report("zonevaureport", "127.0.0.1", "secret", null, "html", config.Destination, "ZoneVauReport.xsl"));
                // The test host runs a shadow copy of the assemblies: start the built program.
                string program = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DSReports.exe");
                var psi = new ProcessStartInfo("mono", "\"" + program + "\" -xmlfile \"" + config.Path + "\"")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                };
                psi.EnvironmentVariables["MONO_TRACE_LISTENER"] = "Console.Out";

                using (Process process = Process.Start(psi))
                {
                    string output = process.StandardOutput.ReadToEnd();
                    Assert.True(process.WaitForExit(60000));

                    Match message = Regex.Match(output, @"An error has occurred while creating the report\. See (\S+) for details\.");
                    Assert.True(message.Success, output);
                    string details = File.ReadAllText(message.Groups[1].Value);
                    File.Delete(message.Groups[1].Value);
                    Assert.Contains("DBHelper", details);
                    Assert.Empty(Directory.GetFiles(config.Destination));
                }
            }
        }
    }
}
