/*
 * Timer that refreshes the LocalCache sync file from a configured location, which may be a local
 * path or a URL. Each tick runs Update, which copies or downloads the source to a temp file, then
 * converts a .cp source or moves the file into LocalCache.FileSyncPath. The timer stops itself
 * when the source or destination is unset or the interval is on-startup. The interval is stored in
 * LocalCache as whole minutes and mapped to and from LocalCacheUpdateInterval and localized text.
 * LoadAndReload combines these at load time and reloads the cache when the sync file changed.
 */
using System;
using System.IO;
using System.Net;

using Integral.Common.Persistence;

namespace Syraro.Timers
{
    class LocalCacheUpdater : ITimer
    {
        public LocalCacheUpdater()
        {
            // The interval is read once at construction, so later changes to the setting do not
            // reach an existing instance.
            Interval = AutoSyncIntervalTimeSpan;
        }

        /// <summary>
        /// Returns true when the sync file was written and either no previous content was given or
        /// the new content differs. Returns false when syncing was skipped or failed. File
        /// exceptions other than WebException propagate to the caller after the finally block runs.
        /// </summary>
        private bool Update(string old_content)
        {
            try
            {
                string source = AutoSyncLocation;
                if (string.IsNullOrEmpty(source))
                {
                    // Without a source, syncing cannot work, so the timer stops by zeroing its
                    // interval.
                    Disable();
                    return false;
                }

                string destination = LocalCache.FileSyncPath;
                if (string.IsNullOrEmpty(destination))
                {
                    Disable();
                    return false;
                }

                if (!SaveSyncSettings(source, destination))
                    return false;

                // Null or empty old content counts as changed, which is the case for every tick
                // because Tick calls Update(null).
                if (string.IsNullOrEmpty(old_content))
                    return true;

                string new_content = File.ReadAllText(destination);
                return old_content != new_content;
            }
            finally
            {
                // The on-startup setting runs only once, so disable the timer afterwards.
                if (AutoSyncInterval == LocalCacheUpdateInterval.OnStartup)
                    Interval = TimeSpan.Zero;
            }
        }

        /// <summary>
        /// The source is fetched into a temp file first, so a failed download leaves the existing
        /// destination in place. The destination is deleted and replaced only after the fetch
        /// succeeds.
        /// </summary>
        private static bool SaveSyncSettings(string source, string destination)
        {
            string tmp_file = GetTempLocation();

            if (!CopyOrDownloadFile(source, tmp_file))
                return false;

            // A source ending in .cp is opened through CPSettingsFile and exported as XML, while
            // any other file is moved as is.
            bool is_cp_file = source.EndsWith(".cp");

            // Delete the existent sync file
            if (File.Exists(destination))
            {
                File.Delete(destination);
            }

            if (is_cp_file)
            {
                CPSettingsFile.OpenCP(tmp_file).ExportToXmlFile(destination);
            }
            else
            {
                // If the source and the destination are on the same disk, just move it.
                // Otherwise, it will perform a copy.
                File.Move(tmp_file, destination);
            }

            return true;
        }

        private static string GetTempLocation()
        {
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        }

        /// <summary>
        /// Local files are copied, and anything else is handed to WebClient. Only a WebException is
        /// turned into a false result.
        /// </summary>
        private static bool CopyOrDownloadFile(string source, string destination)
        {
            if (File.Exists(source))
            {
                File.Copy(source, destination);
                return true;
            }

            // Probably an URL
            try
            {
                WebClient client = new WebClient();
                client.DownloadFile(source, destination);
                return true;
            }
            catch (WebException)
            {
                return false;
            }
        }

        private void Disable()
        {
            Interval = TimeSpan.Zero;
        }

        public static string AutoSyncLocation
        {
            get
            {
                return LocalCache.Instance.AutoSyncLocation;
            }
            set
            {
                LocalCache.Instance.AutoSyncLocation = value;
            }
        }

        private static TimeSpan IntervalToTimeSpan(LocalCacheUpdateInterval interval)
        {
            switch (interval)
            {
                case LocalCacheUpdateInterval.Disabled:
                    return TimeSpan.Zero;

                case LocalCacheUpdateInterval.OnStartup:
                    // OnStartup is stored as int.MaxValue minutes, an exact value that
                    // TimeSpanToInterval recognises. Update then zeroes the interval after the
                    // first run.
                    return TimeSpan.FromMinutes(int.MaxValue);

                case LocalCacheUpdateInterval.Hourly:
                    return TimeSpan.FromHours(1);

                case LocalCacheUpdateInterval.Daily:
                    return TimeSpan.FromDays(1);

                case LocalCacheUpdateInterval.Weekly:
                    return TimeSpan.FromDays(7);

                case LocalCacheUpdateInterval.Monthly:
                    return TimeSpan.FromDays(30);

                default:
                    return TimeSpan.Zero;
            }
        }

        public static string GetLocalizedText(LocalCacheUpdateInterval interval)
        {
            switch (interval)
            {
                case LocalCacheUpdateInterval.Disabled:
                    return Properties.Resources.Interval_Disabled;

                case LocalCacheUpdateInterval.OnStartup:
                    return Properties.Resources.Interval_OnStartup;

                case LocalCacheUpdateInterval.Hourly:
                    return Properties.Resources.Interval_Hourly;

                case LocalCacheUpdateInterval.Daily:
                    return Properties.Resources.Interval_Daily;

                case LocalCacheUpdateInterval.Weekly:
                    return Properties.Resources.Interval_Weekly;

                case LocalCacheUpdateInterval.Monthly:
                    return Properties.Resources.Interval_Monthly;

                default:
                    return Properties.Resources.Interval_Disabled;
            }
        }

        /// <summary>
        /// Reverses GetLocalizedText, and any unrecognised text, including the Disabled text, maps
        /// to Disabled.
        /// </summary>
        public static LocalCacheUpdateInterval LocalizedTextToInterval(string localText)
        {
            if (localText == Properties.Resources.Interval_OnStartup)
                return LocalCacheUpdateInterval.OnStartup;
            else if (localText == Properties.Resources.Interval_Hourly)
                return LocalCacheUpdateInterval.Hourly;
            else if (localText == Properties.Resources.Interval_Daily)
                return LocalCacheUpdateInterval.Daily;
            else if (localText == Properties.Resources.Interval_Weekly)
                return LocalCacheUpdateInterval.Weekly;
            else if (localText == Properties.Resources.Interval_Monthly)
                return LocalCacheUpdateInterval.Monthly;
            else
                return LocalCacheUpdateInterval.Disabled;
        }

        /// <summary>
        /// Checks run in order on truncated values. For example, 60 minutes gives TotalHours 1,
        /// which is Hourly, and 1440 minutes gives TotalHours 24 and TotalDays 1, which is Daily. A
        /// value of 90 minutes truncates to 1 hour and also gives Hourly, while 120 minutes matches
        /// nothing and yields Disabled.
        /// </summary>
        private static LocalCacheUpdateInterval TimeSpanToInterval(TimeSpan span)
        {
            if (span == TimeSpan.Zero)
                return LocalCacheUpdateInterval.Disabled;

            if ((int)span.TotalMinutes == int.MaxValue)
                return LocalCacheUpdateInterval.OnStartup;

            if ((int)span.TotalHours == 1)
                return LocalCacheUpdateInterval.Hourly;

            switch ((int)span.TotalDays)
            {
                case 1:
                    return LocalCacheUpdateInterval.Daily;

                case 7:
                    return LocalCacheUpdateInterval.Weekly;

                case 30:
                    return LocalCacheUpdateInterval.Monthly;
            }

            return LocalCacheUpdateInterval.Disabled;
        }

        public static LocalCacheUpdateInterval AutoSyncInterval
        {
            get
            {
                return TimeSpanToInterval(AutoSyncIntervalTimeSpan);
            }
            set
            {
                AutoSyncIntervalTimeSpan = IntervalToTimeSpan(value);
            }
        }

        private static TimeSpan AutoSyncIntervalTimeSpan
        {
            get
            {
                return TimeSpan.FromMinutes((double)AutoSyncIntervalValue);
            }
            set
            {
                // Fractions of a minute are dropped when the value is stored.
                AutoSyncIntervalValue = (int)value.TotalMinutes;
            }
        }

        private static int AutoSyncIntervalValue
        {
            get
            {
                return LocalCache.Instance.AutoSyncInterval;
            }
            set
            {
                LocalCache.Instance.AutoSyncInterval = value;
            }
        }

        #region ITimer Members

        public Action Tick
        {
            // Each tick passes null, so any successful sync reports a change, and the result is
            // discarded.
            get { return delegate { Update(null); }; }
        }

        public TimeSpan Interval { get; private set; }

        public TimeSpan InitialDelay
        {
            get { return TimeSpan.Zero; }
        }

        #endregion

        public static void LoadAndReload()
        {
            // The old content must be read before Update overwrites the sync file, otherwise no
            // change could be detected.
            string old_content = null;
            // Read the previous sync file contents
            if (File.Exists(LocalCache.FileSyncPath))
                old_content = File.ReadAllText(LocalCache.FileSyncPath);

            // Load the local cache
            LocalCache.Load();

            // Update the cache against non-existent or outdated sync file
            LocalCacheUpdater updater = new LocalCacheUpdater();
            if (updater.Update(old_content))
                // If there was an update... reload the cache again because the auto sync file now has content
                LocalCache.Load();
        }
    }
}
