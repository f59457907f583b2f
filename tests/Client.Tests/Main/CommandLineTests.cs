using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using LayoutFormat = ObraNia.Sources.LayoutFormat;
using Syraro;
using Xunit;

namespace Client.Tests.Main
{
    // What the program reads from its command line without a window: the -multimonitorxml file
    // (MainPage.LoadCmdLineOptions) and the "search" file (App.Main). The switches themselves are
    // read by CommandLineParser (Common tests) inside App.Main and MainPage, which need WPF.
    public class CommandLineTests : IDisposable
    {
        /// <summary>
        /// GetTempFileName creates the empty file; each test overwrites it and Dispose deletes it.
        /// </summary>
        private readonly string _file = Path.GetTempFileName();

        public void Dispose()
        {
            File.Delete(_file);
        }

        [Fact]
        public void MultiMonitorFileGivesEachNumberedMonitorItsOptions()
        {
            File.WriteAllText(_file,
                "<monitors>" +
                "<monitor number=\"2\"><fullscreen>True</fullscreen><group>Lobby</group></monitor>" +
                "<monitor number=\"1\"><tour>Night</tour></monitor>" +
                "<monitor><group>ignored</group></monitor>" +
                "</monitors>");

            var parsed = new XmlCmdParser(_file);

            Assert.Equal(2, parsed.MonitorInfo.Count);
            // The value comes back lower case whatever case the file used.
            Assert.Equal("true", parsed.MonitorInfo[2][XmlCmdParser.XmlElem.FULLSCREEN]);
            Assert.Equal("Lobby", parsed.MonitorInfo[2][XmlCmdParser.XmlElem.GROUP]);
            // An option the file leaves out is an empty string, not a missing key.
            Assert.Equal(string.Empty, parsed.MonitorInfo[2][XmlCmdParser.XmlElem.TOUR]);
            // The number is kept among the monitor's own options too.
            Assert.Equal("1", parsed.MonitorInfo[1][XmlCmdParser.XmlElem.NUMBER]);
            Assert.Equal("Night", parsed.MonitorInfo[1][XmlCmdParser.XmlElem.TOUR]);
        }

        [Fact]
        public void MultiMonitorFileThatIsMissingOrBrokenGivesNoMonitors()
        {
            // With no monitors MainPage falls back to the fullscreen, group and tour switches.
            File.WriteAllText(_file, "<monitors><monitor number=\"1\">");

            // Broken XML and a missing file both give an empty map, without throwing.
            Assert.Empty(new XmlCmdParser(_file).MonitorInfo);
            Assert.Empty(new XmlCmdParser(_file + ".missing").MonitorInfo);
        }

        [Fact]
        public void SearchFileNamesTheSystemTimesLayoutAndCameras()
        {
            File.WriteAllText(_file,
                "<BlackjackSystemReference>" +
                "<NameOrIpAddress>10.1.2.3</NameOrIpAddress><Port>18772</Port>" +
                "<UserName>admin</UserName><Password>secret</Password>" +
                "<BeginSearch>2024-03-01T08:00:00</BeginSearch><EndSearch>2024-03-01T09:30:00</EndSearch>" +
                "<Layout>_2x2</Layout><Camera>Door</Camera><Camera>Till</Camera>" +
                "</BlackjackSystemReference>");

            // Read as App.Main reads it.
            BlackjackSystemReference reference;
            // No DTD processing and no resolver: entities the file declares or points to are not
            // loaded.
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
            using (TextReader reader = new StreamReader(_file))
            using (XmlReader xmlReader = XmlReader.Create(reader, settings))
                reference = (BlackjackSystemReference)new XmlSerializer(typeof(BlackjackSystemReference)).Deserialize(xmlReader);

            // The element names differ from the property names they fill, such as NameOrIpAddress
            // and Port.
            Assert.Equal("10.1.2.3", reference.SystemNameOrIp);
            Assert.Equal(18772, reference.PortNumber);
            Assert.Equal("admin", reference.UserName);
            Assert.Equal(new DateTime(2024, 3, 1, 9, 30, 0), reference.EndSearch);
            // The layout is read as the enum member of the same name.
            Assert.Equal(LayoutFormat._2x2, reference.Layout);
            Assert.Equal(new[] { "Door", "Till" }, reference.CameraList);
        }
    }
}
