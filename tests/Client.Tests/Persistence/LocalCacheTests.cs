using System;
using System.IO;
using System.Linq;
using System.Xml;
using Integral.Common.Persistence;
using ObraNia.Sources;
using File = System.IO.File;
using ObraNia.Sources.UI;
using Xunit;

namespace Client.Tests.Persistence
{
    // LocalCache keeps one process-wide instance and path, so these tests run one at a time.
    [Collection("LocalCache")]
    public class LocalCacheTests : IDisposable
    {
        private readonly string _dir;

        public LocalCacheTests()
        {
            _dir = Path.Combine(Path.GetTempPath(), "Persistence-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dir);
            // Each test gets its own AppData folder, so Load starts from an empty cache.
            LocalCache.CustomApplicationData = Path.Combine(_dir, "AppData");
            LocalCache.Load();
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        private static IntegralSystem System(string name, string ip)
        {
            // These systems are saved as DVR systems. After the reload, DvrPort reads 18772
            // although it was never set.
            return new IntegralSystem(name, ip) { IsDvrSystem = true };
        }

        [Fact]
        public void SaveThenLoadGivesBackTheSettingsWithThePasswordEncrypted()
        {
            LocalCache cache = LocalCache.Instance;
            IntegralSystem alpha = System("Alpha", "10.0.0.1");
            alpha.Username = "admin";
            alpha.Password = "s3cret!";
            alpha.AutoConnect = true;
            alpha.AddedFieldValues[new Guid("0f8fad5b-d9cb-469f-a165-70867728950e")] = "Branch 7";
            cache.Systems.Add(alpha);
            cache.TimeFormat = ClientTimeFormat.GMT;
            cache.Tours.Add(new Tour("Lobby"));
            cache.DragonflySettings.PtzLimit = 3;
            cache.DragonflySettings.OverlayFontName = "Arial";
            cache.AlarmPopup.ShowMotionAlarms = false;
            cache.AlarmPopup.ColumnOrder.Add("Camera");
            cache.Configurations.AddedFields.Add(new SavedCustomFields("0f8fad5b-d9cb-469f-a165-70867728950e", "Branch"));
            cache.ExportInfo.SmtpPort = 587;
            cache.RecallListCount = 80;
            cache.Save();

            // The password is stored encrypted in the file and comes back decrypted on Load.
            Assert.DoesNotContain("s3cret!", File.ReadAllText(LocalCache.FileName));
            Assert.True(LocalCache.Load());
            LocalCache loaded = LocalCache.Instance;
            // Load replaces the instance rather than filling the old one.
            Assert.NotSame(cache, loaded);

            IntegralSystem system = Assert.IsType<IntegralSystem>(Assert.Single(loaded.Systems));
            Assert.Equal("Alpha", system.Name);
            Assert.Equal("10.0.0.1", system.IpAddress);
            Assert.Equal("admin", system.Username);
            Assert.Equal("s3cret!", system.Password);
            Assert.True(system.AutoConnect);
            Assert.Equal(18772, system.DvrPort);
            Assert.Equal("Branch 7", system.AddedFieldValues.Single().Value);
            Assert.Equal(ClientTimeFormat.GMT, loaded.TimeFormat);
            Assert.Equal("Lobby", Assert.Single(loaded.Tours).Name);
            Assert.Equal(3, loaded.DragonflySettings.PtzLimit);
            Assert.Equal("Arial", loaded.DragonflySettings.OverlayFontName);
            Assert.False(loaded.AlarmPopup.ShowMotionAlarms);
            // ShowZoneAlarms was never set, and it still comes back true.
            Assert.True(loaded.AlarmPopup.ShowZoneAlarms);
            Assert.Equal(new[] { "Camera" }, loaded.AlarmPopup.ColumnOrder);
            Assert.Equal("Branch", Assert.Single(loaded.Configurations.AddedFields).StrValue);
            Assert.Equal(587, loaded.ExportInfo.SmtpPort);
            // More than 50 recall entries are clamped to 50.
            Assert.Equal(50u, loaded.RecallListCount);
        }

        [Fact]
        public void ASyncFileIsAppliedOnceAndBecomesTheMainFile()
        {
            LocalCache.Instance.Systems.Add(System("Synced", "10.0.0.8"));
            // Only the sync file exists. Load applies it, deletes it, and writes its settings into
            // the main file.
            LocalCache.Instance.Save(LocalCache.FileSyncPath);
            File.Delete(LocalCache.FileName);

            Assert.True(LocalCache.Load());

            Assert.Equal("Synced", ((IntegralSystem)Assert.Single(LocalCache.Instance.Systems)).Name);
            Assert.False(File.Exists(LocalCache.FileSyncPath));
            Assert.Contains("Synced", File.ReadAllText(LocalCache.FileName));
        }

        [Fact]
        public void AnUnreadableCacheIsSetAsideAndAFreshOneStarts()
        {
            // Truncated XML: Load still returns true, keeps the file aside with ".broken"
            // appended, and starts a fresh cache at CURRENT_VERSION.
            File.WriteAllText(LocalCache.FileName, "<ControlPointSettings><Version>");

            Assert.True(LocalCache.Load());

            Assert.True(File.Exists(LocalCache.FileName + ".broken"));
            Assert.Empty(LocalCache.Instance.Systems);
            Assert.Equal(LocalCache.CURRENT_VERSION, LocalCache.Instance.Version);
        }

        [Fact]
        public void AFileWithADocumentTypeIsNotRead()
        {
            string path = Path.Combine(_dir, "xxe.xml");
            // A file that declares a document type gives an empty string, so its entity is never
            // expanded.
            File.WriteAllText(path, "<?xml version=\"1.0\"?><!DOCTYPE r [<!ENTITY x SYSTEM \"file:///etc/passwd\">]><r>&x;</r>");

            Assert.Equal(string.Empty, LocalCache.GetValidXmlStringFromFile(path));
        }

        [Fact]
        public void AnOlderCacheIsUpgradedToTheCurrentVersionKeepingItsSettings()
        {
            LocalCache.Instance.Systems.Add(System("Old", "10.0.0.6"));
            LocalCache.Instance.Save();
            XmlDocument doc = new XmlDocument();
            doc.Load(LocalCache.FileName);
            // The version is set back to an older value. Load upgrades it to CURRENT_VERSION and
            // keeps the systems.
            doc.DocumentElement["Version"].InnerText = "1.1.0.0";
            doc.Save(LocalCache.FileName);

            Assert.True(LocalCache.Load());

            Assert.Equal(LocalCache.CURRENT_VERSION, LocalCache.Instance.Version);
            Assert.Equal("Old", ((IntegralSystem)Assert.Single(LocalCache.Instance.Systems)).Name);
        }
    }
}
