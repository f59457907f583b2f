using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Integral.Common.Persistence;
using ServerCacheConversionWizard;
using Xunit;

namespace Client.Tests.CacheWizard
{
    // LocalCache keeps one process-wide instance and path, so these tests run one at a time, and
    // with the Persistence tests.
    [Collection("LocalCache")]
    public class ConversionTests : IDisposable
    {
        private readonly string _dir;
        private readonly frmMain _form;
        /// <summary>
        /// Expected messages are read from the wizard's own resources, so editing a resource text
        /// does not break these tests.
        /// </summary>
        private static readonly ResourceManager Strings =
            new ResourceManager("ServerCacheConversionWizard.Properties.Resources", typeof(frmMain).Assembly);

        public ConversionTests()
        {
            _dir = Path.Combine(Path.GetTempPath(), "CacheWizard-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dir);
            // The cache lives under the user's application data; the cache reads that folder
            // through CustomApplicationData, so each test gets its own.
            LocalCache.CustomApplicationData = Path.Combine(_dir, "AppData");
            LocalCache.Load();
            _form = new frmMain();
        }

        public void Dispose()
        {
            _form.Dispose();
            Directory.Delete(_dir, true);
        }

        private string Write(string name, string text)
        {
            // Each file goes in its own folder, so two sources can have the same file name.
            string folder = Path.Combine(_dir, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, text.Replace("\n", "\r\n"));
            return path;
        }

        private T Field<T>(string name)
        {
            // The private fields of frmMain are read by reflection, so renaming one breaks these
            // tests at run time, not at compile time.
            return (T)typeof(frmMain).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_form);
        }

        private void AddSources(params string[] paths)
        {
            ListBox list = Field<SourceListPanel>("_sourceListPanel").SourceFileList;
            foreach (string path in paths)
                list.Items.Add(path);
        }

        /// <summary>Runs the wizard's worker on this thread, as Convert runs it on its own.</summary>
        private void Convert(params string[] paths)
        {
            AddSources(paths);
            // Invoking the worker directly runs it on the test thread, so the results are complete
            // when this call returns.
            typeof(frmMain).GetMethod("GetSystemsFromLegacyFile", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(_form, new object[] { LocalCache.Instance });
        }

        private string Output
        {
            get { return Field<StatusOutputPanel>("_statusOutputPanel").OutputTextBox.Text; }
        }

        /// <summary>The systems as saved: the cache file is read back from disk.</summary>
        private IntegralSystem[] SavedSystems()
        {
            // Loading again reads the file back from disk, so the assertions check what was saved
            // and not the list in memory.
            Assert.True(LocalCache.Load());
            return LocalCache.Instance.Systems.Cast<IntegralSystem>().ToArray();
        }

        /// <summary>
        /// The Servers section lists name=address, and each server's own section holds AutoConnect
        /// and PhoneNumber.
        /// </summary>
        private const string RvClient =
@"[General]
Version=3
[Servers]
Alpha=10.0.0.1
Beta=10.0.0.2
[Alpha]
AutoConnect=1
PhoneNumber=
[Beta]
AutoConnect=0
PhoneNumber=
";

        /// <summary>
        /// INIGlobal must not become a system, and Delta's lowercase "true" is expected to read as
        /// off.
        /// </summary>
        private const string DsServers =
@"[INIGlobal]
TCPIPAddress=127.0.0.1
AutoConnect=True
[Gamma]
AutoConnect=True
TCPIPAddress=10.0.0.3
[Delta]
AutoConnect=true
TCPIPAddress=10.0.0.4
";

        [Fact]
        public void ConvertBacksUpTheOldCacheAndWritesTheSystemsOfBothFiles()
        {
            // The cache file is copied before converting so it can be compared with the .backup
            // file written by the conversion.
            string oldCache = File.ReadAllText(LocalCache.FileName);
            AddSources(Write("RVClient.dat", RvClient), Write("DSServers.ini", DsServers));

            // The click starts the worker on its own thread, and the test joins that thread for up
            // to 30 seconds before reading the results.
            typeof(frmMain).GetMethod("btnConvert_Click", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(_form, new object[] { null, EventArgs.Empty });
            Assert.True(Field<System.Threading.Thread>("thread").Join(TimeSpan.FromSeconds(30)));

            Assert.Equal(oldCache, File.ReadAllText(LocalCache.FileName + ".backup"));
            Assert.Contains(string.Format(Strings.GetString("Conversion_Complete"), 0, 0), Output);
            var systems = SavedSystems();
            Assert.Equal(new[] { "Alpha", "Beta", "Gamma", "Delta" }, systems.Select(s => s.Name));
            Assert.Equal(new[] { "10.0.0.1", "10.0.0.2", "10.0.0.3", "10.0.0.4" }, systems.Select(s => s.IpAddress));
            // RVClient.dat turns auto connect on with 1; DSServers.ini only with "True".
            Assert.Equal(new[] { true, false, true, false }, systems.Select(s => s.AutoConnect));
            Assert.All(systems, s => Assert.True(s.IsDvrSystem));
        }

        [Fact]
        public void RvClientRejectsDialUpSystemsAndSystemsWithoutAddress_AndTheMenuStepsThroughTheErrors()
        {
            // The dial-up system's section ends the file.
            Convert(Write("RVClient.dat",
@"[Servers]
NoAddress=
Alpha=10.0.0.1
Modem=10.0.0.9
[NoAddress]
AutoConnect=1
PhoneNumber=
[Alpha]
AutoConnect=1
PhoneNumber=
[Modem]
AutoConnect=1
PhoneNumber=5551234
"));

            // Only Alpha is kept: NoAddress has no address, and Modem has a phone number.
            Assert.Equal(new[] { "Alpha" }, SavedSystems().Select(s => s.Name));
            ArrayList errors = Field<ArrayList>("errorList");
            // The dial-up error is the system name, a colon and two spaces, then the resource
            // text.
            Assert.Equal(new[] { string.Format(Strings.GetString("Error_No_IPAddress"), "NoAddress"), "Modem:  " + Strings.GetString("Error_Dial_Up") },
                errors.Cast<string>());
            // Next Error selects each entry of the list in the log in turn.
            ToolStripMenuItem menu = Field<ToolStripMenuItem>("errorContextMenuItem");
            MethodInfo clicked = typeof(frmMain).GetMethod("errorContextMenuItem_DropDownItemClicked", BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (string error in errors)
            {
                // Each click on the second drop-down item selects the next error in the output, in
                // the order of the list.
                clicked.Invoke(_form, new object[] { menu, new ToolStripItemClickedEventArgs(menu.DropDownItems[1]) });
                Assert.Equal(error, Field<StatusOutputPanel>("_statusOutputPanel").OutputTextBox.SelectedText);
            }
        }

        [Fact]
        public void RvClientKeepsAServerWhoseSectionIsMissingWithDefaultSettings()
        {
            Convert(Write("RVClient.dat",
@"[Servers]
Lost=10.0.0.7
Alpha=10.0.0.1
[Alpha]
AutoConnect=1
PhoneNumber=
"));

            var systems = SavedSystems();
            // Lost keeps its place from the Servers list, and with no section of its own
            // AutoConnect is false.
            Assert.Equal(new[] { "Lost", "Alpha" }, systems.Select(s => s.Name));
            Assert.Equal("10.0.0.7", systems[0].IpAddress);
            Assert.False(systems[0].AutoConnect);
            Assert.True(systems[1].AutoConnect);
        }

        [Fact]
        public void RvClientWithoutServersSectionIsAnErrorAndStopsTheConversion()
        {
            string dsServers = Write("DSServers.ini", DsServers);
            // RVClient.dat comes first, so its error has to stop the worker before DSServers.ini
            // is opened.
            Convert(Write("RVClient.dat", "[General]\nVersion=3\n"), dsServers);

            Assert.Contains(Strings.GetString("Error_No_Servers"), Output);
            Assert.Equal(new[] { Strings.GetString("Error_No_Servers") }, Field<ArrayList>("errorList").Cast<string>());
            // The worker ends at the error: the next file is not opened and nothing is added.
            Assert.DoesNotContain("Opening " + dsServers, Output);
            // The cache in memory is checked here because the worker stopped before anything was
            // saved.
            Assert.Empty(LocalCache.Instance.Systems);
        }

        [Fact]
        public void DsServersTakesEachSystemsOwnAddressWhateverTheKeyOrder()
        {
            Convert(Write("DSServers.ini",
@"[Gamma]
TCPIPAddress=10.0.0.3
AutoConnect=True
[Delta]
AutoConnect=False
TCPIPAddress=10.0.0.4
"));

            var systems = SavedSystems();
            Assert.Equal(new[] { "Gamma", "Delta" }, systems.Select(s => s.Name));
            Assert.Equal(new[] { "10.0.0.3", "10.0.0.4" }, systems.Select(s => s.IpAddress));
            Assert.Equal(new[] { true, false }, systems.Select(s => s.AutoConnect));
        }

        [Fact]
        public void ADuplicateNameGetsTwoThreeDigitNumbersAndAWarning()
        {
            // The Alpha in DSServers.ini clashes with the Alpha from RVClient.dat, and an empty
            // End section follows it so it is not the last section.
            Convert(Write("RVClient.dat", RvClient), Write("DSServers.ini", "[Alpha]\nAutoConnect=True\nTCPIPAddress=10.0.0.5\n[End]\n"));

            var systems = SavedSystems();
            Assert.Equal(3, systems.Length);
            Assert.Equal("10.0.0.5", systems[2].IpAddress);
            // The new name carries two numbers from 100 to 999 that differ between runs, so it is
            // matched by pattern.
            Assert.Matches(new Regex(@"^Alpha-[1-9]\d\d-[1-9]\d\d$"), systems[2].Name);
            ArrayList warnings = Field<ArrayList>("warningList");
            Assert.Equal(new[] { string.Format(Strings.GetString("Warning_System_Name_Change"), systems[2].Name) }, warnings.Cast<string>());
            // The warning must also appear in the log, not only in the warning list.
            Assert.Contains((string)warnings[0], Output);
        }
    }
}
