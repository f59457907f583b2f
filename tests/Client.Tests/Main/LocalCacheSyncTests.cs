using System;
using System.IO;
using Integral.Common.Persistence;
using Syraro.Timers;
using Xunit;

namespace Client.Tests.Main
{
    // The start's settings sync (LocalCacheUpdater): App's static constructor runs LoadAndReload,
    // App.InitializeContext hands the updater to the TimeoutDispatcher.
    [Collection("LocalCache")]
    public class LocalCacheSyncTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "Sync-" + Guid.NewGuid().ToString("N"));
        private readonly string _source;

        public LocalCacheSyncTests()
        {
            Directory.CreateDirectory(_dir);
            _source = Path.Combine(_dir, "shared.xml");
            // LocalCache is static; every test class that uses it shares the "LocalCache"
            // collection, so they never run in parallel.
            LocalCache.CustomApplicationData = _dir;
            LocalCache.Load();

            // The shared settings name another keyboard port than this computer's.
            LocalCache.Instance.KBDSerialPort = "COM9";
            // The shared copy holds COM9 and the local file COM2; seeing COM9 afterwards shows the
            // shared settings were loaded.
            LocalCache.Instance.Save(_source);
            LocalCache.Instance.KBDSerialPort = "COM2";
            LocalCache.Instance.AutoSyncLocation = _source;
            LocalCache.Instance.Save();
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void TheStartLoadsTheSettingsOfTheSyncLocation()
        {
            LocalCacheUpdater.AutoSyncInterval = LocalCacheUpdateInterval.Daily;
            LocalCache.Instance.Save();

            LocalCacheUpdater.LoadAndReload();

            // The fetched copy is taken into the cache file, so FileSyncPath no longer exists
            // afterwards.
            Assert.Equal("COM9", LocalCache.Instance.KBDSerialPort);
            // The fetched copy is taken into the cache file once.
            Assert.False(File.Exists(LocalCache.FileSyncPath));
        }

        [Fact]
        public void TheSyncTimerRunsOnceForOnStartupAndStopsWithoutALocation()
        {
            LocalCacheUpdater.AutoSyncInterval = LocalCacheUpdateInterval.OnStartup;
            var once = new LocalCacheUpdater();
            // OnStartup starts with a positive interval; one tick fetches the copy and sets the
            // interval to zero, which stops the timer.
            Assert.True(once.Interval > TimeSpan.Zero);
            once.Tick();
            Assert.True(File.Exists(LocalCache.FileSyncPath));
            Assert.Equal(TimeSpan.Zero, once.Interval);

            LocalCacheUpdater.AutoSyncInterval = LocalCacheUpdateInterval.Hourly;
            LocalCacheUpdater.AutoSyncLocation = null;
            var hourly = new LocalCacheUpdater();
            // Hourly gives one hour, but with no location a tick sets the interval to zero.
            Assert.Equal(TimeSpan.FromHours(1), hourly.Interval);
            hourly.Tick();
            Assert.Equal(TimeSpan.Zero, hourly.Interval);
        }
    }
}
