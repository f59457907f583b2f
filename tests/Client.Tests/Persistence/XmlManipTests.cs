/*
 * Tests merging and replacing two saved settings caches, and importing exported .cp settings
 * files, using files in a fresh temporary folder. Cache builds each file through LocalCache
 * itself: it resets the static LocalCache.Instance, fills it and saves it under a name, so each
 * call overwrites the instance the previous call built. The merge routine is reached by
 * reflection. The import path copies a cache over LocalCache.FileName, merges the .cp into it,
 * writes the sync file and loads again. LocalCache is static, so the tests share one xUnit
 * collection, which makes them run one at a time.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Client.Tests.SourcesContext;
using Integral.Common.Persistence;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using Xunit;
using File = System.IO.File;

namespace Client.Tests.Persistence
{
    [Collection("LocalCache")]
    public class XmlManipTests : IDisposable
    {
        private readonly string _dir;
        /// <summary>
        /// The class is found by name in the assembly that holds LocalCache. The true argument
        /// makes a wrong name throw instead of giving a null type.
        /// </summary>
        private static readonly Type XmlManip =
            typeof(LocalCache).Assembly.GetType("Integral.Common.Persistence.XmlConfig.XmlManip", true);

        public XmlManipTests()
        {
            // xUnit builds a new instance for each test, so each test gets its own GUID-named
            // folder, and Dispose removes it.
            _dir = Path.Combine(Path.GetTempPath(), "XmlManip-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dir);
            LocalCache.CustomApplicationData = Path.Combine(_dir, "AppData");
        }

        public void Dispose()
        {
            // The delete is recursive, so the AppData folder and every cache the test wrote go
            // with it.
            Directory.Delete(_dir, true);
        }

        /// <summary>Writes a cache file through LocalCache itself.</summary>
        private string Cache(string name, ClientTimeFormat timeFormat, params string[] systems)
        {
            // The file is deleted between two loads so that the second load builds the instance
            // without the file a previous call or test saved. The systems added below are then the
            // only ones.
            LocalCache.Load();
            File.Delete(LocalCache.FileName);
            LocalCache.Load();
            LocalCache.Instance.TimeFormat = timeFormat;
            foreach (string system in systems)
                LocalCache.Instance.Systems.Add(new IntegralSystem(system, "10.0.0." + system.Length));
            string path = Path.Combine(_dir, name + ".xml");
            LocalCache.Instance.Save(path);
            return path;
        }

        private static void Combine(string left, string right, string merged, string action)
        {
            // ActionOption is a nested enum of the merge class, and the value is parsed from the
            // name given, "Merge" or "Replace".
            Type actionOption = XmlManip.GetNestedType("ActionOption");
            // Choosing the method by parameter types selects the four-argument form. The call is
            // static, hence the null target, and anything it throws reaches the caller wrapped in
            // TargetInvocationException.
            MethodInfo combine = XmlManip.GetMethod("CombineTwoCacheFiles",
                new[] { typeof(string), typeof(string), typeof(string), actionOption });
            combine.Invoke(null, new[] { left, right, merged, Enum.Parse(actionOption, action) });
        }

        private static XmlDocument Read(string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            return doc;
        }

        private static string[] SystemNames(XmlDocument doc)
        {
            // Each child of the Systems element is one system, and its Name child gives the name,
            // in document order.
            return doc.DocumentElement["Systems"].ChildNodes.Cast<XmlNode>().Select(n => n["Name"].InnerText).ToArray();
        }

        [Fact]
        public void MergeAddsTheLeftSystemsMissingOnTheRightAndTakesTheLeftValues()
        {
            string left = Cache("left", ClientTimeFormat.GMT, "Alpha", "Bravo");
            string right = Cache("right", ClientTimeFormat.Local, "Alpha", "Charlie");
            string merged = Path.Combine(_dir, "merged.xml");

            Combine(left, right, merged, "Merge");

            XmlDocument doc = Read(merged);
            // The right file's systems come first in their own order, and Bravo, which is missing
            // on the right, is appended; Alpha appears once.
            Assert.Equal(new[] { "Alpha", "Charlie", "Bravo" }, SystemNames(doc));
            Assert.Equal("GMT", doc.DocumentElement["TimeFormat"].InnerText);
        }

        [Fact]
        public void MergeTakesTheLeftAlarmPopupSettingsBesideASystemThatShowsAlarmPopups()
        {
            LocalCache.Load();
            File.Delete(LocalCache.FileName);
            LocalCache.Load();
            // The left cache is built by hand so that it holds a system with alarm popups on and
            // has motion alarms turned off in its popup settings; the right cache keeps the
            // defaults.
            LocalCache.Instance.Systems.Add(new IntegralSystem("Alpha", "10.0.0.5") { AlarmPopup = true });
            LocalCache.Instance.AlarmPopup.ShowMotionAlarms = false;
            string left = Path.Combine(_dir, "left.xml");
            LocalCache.Instance.Save(left);
            string right = Cache("right", ClientTimeFormat.Local, "Alpha");
            string merged = Path.Combine(_dir, "merged.xml");

            Combine(left, right, merged, "Merge");

            Assert.Equal("false", Read(merged).DocumentElement["AlarmPopup"]["ShowMotionAlarms"].InnerText);
        }

        [Fact]
        public void ReplaceTakesTheLeftSections()
        {
            string left = Cache("left", ClientTimeFormat.GMT, "Bravo");
            string right = Cache("right", ClientTimeFormat.Local, "Alpha", "Charlie");
            string merged = Path.Combine(_dir, "merged.xml");

            Combine(left, right, merged, "Replace");

            XmlDocument doc = Read(merged);
            // Replace drops both of the right file's systems, Alpha and Charlie.
            Assert.Equal(new[] { "Bravo" }, SystemNames(doc));
            Assert.Equal("GMT", doc.DocumentElement["TimeFormat"].InnerText);
        }

        [Fact]
        public void AMalformedCacheFileFailsTheMergeAndWritesNoMergedFile()
        {
            string left = Path.Combine(_dir, "left.xml");
            // An unclosed document, which cannot be parsed.
            File.WriteAllText(left, "<LocalCache><Systems>");
            string right = Cache("right", ClientTimeFormat.Local, "Alpha");
            string merged = Path.Combine(_dir, "merged.xml");

            TargetInvocationException e = Assert.Throws<TargetInvocationException>(() => Combine(left, right, merged, "Merge"));

            // Reflection wraps the parser's exception, so the inner exception is the one checked.
            Assert.IsType<XmlException>(e.InnerException);
            Assert.False(File.Exists(merged));
        }

        [Fact]
        public void ASharedCpSettingsFileIsMergedIntoTheSyncFile()
        {
            string cp = ExportFromAnotherClient();
            // The local cache holds only Charlie in local time, while the exported file holds
            // Alpha in GMT.
            File.Copy(Cache("local", ClientTimeFormat.Local, "Charlie"), LocalCache.FileName, true);
            SharedCache shared = new SharedCache();
            shared.Create(cp, true);

            Assert.True(shared.LoadSharedSettings());

            LocalCache.Load();
            // Names are sorted because the order after the import is not what is being tested.
            Assert.Equal(new[] { "Alpha", "Charlie" }, LocalCache.Instance.Systems.Select(s => s.Name).OrderBy(n => n).ToArray());
            Assert.Equal(ClientTimeFormat.GMT, LocalCache.Instance.TimeFormat);
        }

        // The settings sync (012's SyncTab and LocalCacheUpdater): one client's settings exported
        // to a .cp file, imported by another into the sync file that its next load applies.
        private string ExportFromAnotherClient()
        {
            File.Copy(Cache("other", ClientTimeFormat.GMT, "Alpha"), LocalCache.FileName, true);
            string cp = Path.Combine(_dir, "CPSettings.cp");
            CPSettingsFile.OpenFromLocalCache().ExportToCPFile(cp);
            return cp;
        }

        private static void Import(string cp, string localCache, bool merge)
        {
            // The .cp is merged into a copy of the local cache at LocalCache.FileName. With merge
            // false the imported settings replace the local ones instead.
            File.Copy(localCache, LocalCache.FileName, true);
            CPSettingsFile imported = CPSettingsFile.OpenCP(cp);
            imported.MergeXmlFile(LocalCache.FileName, merge);
            imported.ExportToXmlFile(LocalCache.FileSyncPath);
            LocalCache.Load();
        }

        [Fact]
        public void AMergedSettingsImportKeepsTheLocalSystemsAndTakesTheImportedSettings()
        {
            string cp = ExportFromAnotherClient();

            Import(cp, Cache("local", ClientTimeFormat.Local, "Charlie"), true);

            Assert.Equal(new[] { "Alpha", "Charlie" }, LocalCache.Instance.Systems.Select(s => s.Name).OrderBy(n => n).ToArray());
            Assert.Equal(ClientTimeFormat.GMT, LocalCache.Instance.TimeFormat);
        }

        [Fact]
        public void AReplacingSettingsImportTakesTheImportedSystemsOnly()
        {
            string cp = ExportFromAnotherClient();

            Import(cp, Cache("local", ClientTimeFormat.Local, "Charlie", "Delta"), false);

            // Charlie and Delta are gone, and with a single name no sorting is needed.
            Assert.Equal(new[] { "Alpha" }, LocalCache.Instance.Systems.Select(s => s.Name).ToArray());
        }

        // A cache with an OSD entry for each camera given and two presets, as the program saves it.
        private string Cache(string name, ICamera door, params ICamera[] osdCameras)
        {
            // Saves a plain cache first, then adds OSD entries and two presets on the door camera
            // to the same instance and saves over that file.
            string path = Cache(name, ClientTimeFormat.Local);
            foreach (ICamera camera in osdCameras)
                LocalCache.Instance.OSDSettings.Add(camera, new VideoOSDSettings());
            LocalCache.Instance.NamedPtzPresets.Add(new NamedPtzPreset("Gate", door, 4));
            LocalCache.Instance.NamedPtzPresets.Add(new NamedPtzPreset("Alley", door, 2));
            LocalCache.Instance.Save(path);
            return path;
        }

        [Fact]
        public void AMergedSettingsImportKeepsEveryOsdEntryAndEachPresetOnce()
        {
            using (TestDvrSystem system = new TestDvrSystem("10.0.0.9", ConnectionState.Connected))
            using (TestRecorder recorder = new TestRecorder(system, "Rec", "10.0.0.9", ConnectionState.Connected))
            {
                ICamera door = new TestCamera(recorder, "Door", 1), yard = new TestCamera(recorder, "Yard", 2);
                // The other client's cache has OSD entries for Door and Yard, and the local one
                // for Door only; both hold the Gate and Alley presets on Door.
                File.Copy(Cache("other", door, door, yard), LocalCache.FileName, true);
                string cp = Path.Combine(_dir, "CPSettings.cp");
                CPSettingsFile.OpenFromLocalCache().ExportToCPFile(cp);

                Import(cp, Cache("local", door, door), true);

                // Door's entry is present on both sides but counts once, leaving Door and Yard.
                Assert.Equal(2, LocalCache.Instance.OSDSettings.Cast<object>().Count());
                Assert.Equal(new[] { "Gate", "Alley" }, LocalCache.Instance.NamedPtzPresets.Select(p => p.Name));
            }
        }

        [Fact]
        public void ASettingsFileWithoutSettingsIsRefused()
        {
            string cp = Path.Combine(_dir, "empty.cp");
            // An empty file, which holds no settings at all.
            File.WriteAllText(cp, string.Empty);

            Assert.Throws<InvalidDataException>(() => CPSettingsFile.OpenCP(cp));
        }
    }
}
