using System;
using System.IO;
using System.Linq;
using Integral.Common.Persistence;
using Syraro.Properties;
using Syraro.Tasks.Setup.Settings;
using Xunit;

namespace Client.Tests.Main
{
    // The settings window's tabs (Tasks/Setup/Settings) write into the local cache, which keeps
    // them across a save and the next load.
    [Collection("LocalCache")]
    public class SettingsTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "Settings-" + Guid.NewGuid().ToString("N"));

        public SettingsTests()
        {
            Directory.CreateDirectory(_dir);
            // A fresh folder and a Load give each test an empty cache. The "LocalCache" collection
            // keeps tests that share this static state from running at once.
            LocalCache.CustomApplicationData = _dir;
            LocalCache.Load();
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void TheExportTabsMailSettingsSurviveASaveWithThePasswordEncrypted()
        {
            ExportTab tab = new ExportTab();
            tab.SmtpServer = "mail.example.com";
            tab.SmtpPort = "587";
            // A port that does not parse is ignored, so the earlier 587 stays, as the reload
            // shows.
            tab.SmtpPort = "not a port";
            tab.SmtpUser = "ops";
            tab.SmtpPassword = "mail-secret";
            tab.EmailTo = "desk@example.com";
            LocalCache.Instance.Save();

            // The password must not appear in clear in the file. After the reload the tab gives it
            // back as typed, while ExportInfo holds only the stored form.
            Assert.DoesNotContain("mail-secret", File.ReadAllText(LocalCache.FileName));
            Assert.True(LocalCache.Load());
            tab = new ExportTab();
            Assert.Equal("mail.example.com", tab.SmtpServer);
            Assert.Equal("587", tab.SmtpPort);
            Assert.Equal("ops", tab.SmtpUser);
            Assert.Equal("mail-secret", tab.SmtpPassword);
            Assert.NotEqual("mail-secret", LocalCache.Instance.ExportInfo.SmtpPassword);
            Assert.Equal("desk@example.com", tab.EmailTo);
        }

        [Fact]
        public void TheBandwidthLimitIsStoredAsItsSizeAndShownAsTheRateItAllows()
        {
            // There is no Save call here; the value is still there after Load, so the setter
            // itself writes the cache. The size is stored as 500, and the tab gives back −500.
            new BandwidthTab().SavedBandwidth = -500;

            Assert.True(LocalCache.Load());
            BandwidthTab tab = new BandwidthTab();
            Assert.Equal(500, LocalCache.Instance.BandwidthValue);
            Assert.Equal(-500, tab.SavedBandwidth);

            // Track bar values are negative: 0 shows no limit, −2500 shows 2.5 in the "more than a
            // second" label, −100 shows 10 fps and −20 shows 30 fps.
            Assert.Equal(Resources.BW_NoLimit, tab.LabelFromTrackBarValue(0));
            Assert.Equal(string.Format(Resources.BW_MoreThanSecond, 2.5f), tab.LabelFromTrackBarValue(-2500));
            Assert.Equal(string.Format(Resources.BW_FPS, 10f), tab.LabelFromTrackBarValue(-100));
            Assert.Equal(string.Format(Resources.BW_FPS, 30f), tab.LabelFromTrackBarValue(-20));
        }

        [Fact]
        public void ThePauseTimeoutSwitchTurnsOnEverySystemsPopupAndStays()
        {
            LocalCache.Instance.Systems.Add(new IntegralSystem("Lobby", "10.0.0.5"));
            LocalCache.Instance.Systems.Add(new IntegralSystem("Dock", "10.0.0.6"));
            GeneralTab tab = new GeneralTab();
            // Turning the pause timeout on sets AlarmPopup on every system and on the shared popup
            // setting. Turning it off clears both at once, with no save.
            tab.EnableAlarmPauseTimeout = true;
            tab.RequireAlarmNote = true;
            LocalCache.Instance.Save();

            Assert.True(LocalCache.Load());
            tab = new GeneralTab();
            Assert.True(tab.EnableAlarmPauseTimeout);
            Assert.True(tab.RequireAlarmNote);
            Assert.True(LocalCache.Instance.AlarmPopup.AllowUniqueSystemConfig);
            Assert.All(LocalCache.Instance.Systems, system => Assert.True(system.AlarmPopup));

            tab.EnableAlarmPauseTimeout = false;
            Assert.All(LocalCache.Instance.Systems, system => Assert.False(system.AlarmPopup));
            Assert.False(LocalCache.Instance.AlarmPopup.AllowUniqueSystemConfig);
        }
    }
}
