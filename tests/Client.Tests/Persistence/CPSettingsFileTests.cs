using System;
using System.IO;
using System.Linq;
using Integral.Common.Persistence;
using ObraNia.Sources.UI;
using Xunit;

namespace Client.Tests.Persistence
{
    /// <summary>
    /// The settings sync job (012's SyncTab and LocalCacheUpdater): one client's settings exported
    /// to a .cp file, imported by another into the sync file that its next load applies.
    /// </summary>
    [Collection("LocalCache")]
    public class CPSettingsFileTests : IDisposable
    {
        private readonly string _dir;

        public CPSettingsFileTests()
        {
            _dir = Path.Combine(Path.GetTempPath(), "CPSettings-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dir);
            LocalCache.CustomApplicationData = Path.Combine(_dir, "AppData");
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        private static void SaveLocalCache(ClientTimeFormat timeFormat, params string[] systems)
        {
            LocalCache.Load();
            File.Delete(LocalCache.FileName);
            LocalCache.Load();
            LocalCache.Instance.TimeFormat = timeFormat;
            foreach (string system in systems)
                LocalCache.Instance.Systems.Add(new IntegralSystem(system, "10.0.0." + system.Length));
            LocalCache.Instance.Save();
        }

        private string ExportFromAnotherClient()
        {
            SaveLocalCache(ClientTimeFormat.GMT, "Alpha");
            string cp = Path.Combine(_dir, "CPSettings.cp");
            CPSettingsFile.OpenFromLocalCache().ExportToCPFile(cp);
            return cp;
        }

        private static void Import(string cp, bool merge)
        {
            CPSettingsFile imported = CPSettingsFile.OpenCP(cp);
            imported.MergeXmlFile(LocalCache.FileName, merge);
            imported.ExportToXmlFile(LocalCache.FileSyncPath);
            LocalCache.Load();
        }

        [Fact]
        public void MergedImportKeepsTheLocalSystemsAndTakesTheImportedSettings()
        {
            string cp = ExportFromAnotherClient();
            SaveLocalCache(ClientTimeFormat.Local, "Charlie");

            Import(cp, true);

            Assert.Equal(new[] { "Alpha", "Charlie" }, LocalCache.Instance.Systems.Select(s => s.Name).OrderBy(n => n).ToArray());
            Assert.Equal(ClientTimeFormat.GMT, LocalCache.Instance.TimeFormat);
        }

        [Fact]
        public void ReplacingImportTakesTheImportedSystemsOnly()
        {
            string cp = ExportFromAnotherClient();
            SaveLocalCache(ClientTimeFormat.Local, "Charlie", "Delta");

            Import(cp, false);

            Assert.Equal(new[] { "Alpha" }, LocalCache.Instance.Systems.Select(s => s.Name).ToArray());
        }

        [Fact]
        public void AFileWithoutSettingsIsRefused()
        {
            string cp = Path.Combine(_dir, "empty.cp");
            File.WriteAllText(cp, string.Empty);

            Assert.Throws<InvalidDataException>(() => CPSettingsFile.OpenCP(cp));
        }
    }
}
