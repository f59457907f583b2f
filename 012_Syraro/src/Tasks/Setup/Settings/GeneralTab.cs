/*
 * Surfaces general application settings as properties over LocalCache.Instance, most of them plain
 * pass-throughs. A few have wider effects: the alarm pause toggle pushes its value to every
 * system, and changing the time format rewrites the time and date overlay flags on every render
 * panel before the new format is stored. The GDI rendering flag is kept in the current user's
 * registry rather than in the cache. The RecallListCount setter only stores the number, and
 * UpdateRecallList asks the recall list task to rebuild its list.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using ObraNia.Sources.UI;
using ObraNia.Sources;
using Integral.Common.Persistence;
using Microsoft.Win32;
using System.Globalization;


namespace Syraro.Tasks.Setup.Settings {
    public class GeneralTab : TabPageBase {
        const string US_CULTURE = "en-US";
        
        public CultureInfo CurrentCulture {
            get { return LocalCache.Instance.CurrentCulture; }
        }

        /// <summary>
        /// Built from the stored language name on each read, falling back to en-US when none is
        /// stored; an unknown culture name makes the CultureInfo constructor throw.
        /// </summary>
        public CultureInfo PreviousCulture {
            get { return string.IsNullOrEmpty(CurrentLanguage) ?
                new CultureInfo(US_CULTURE) : new CultureInfo(CurrentLanguage); }
        }

        public string CurrentLanguage {
            get { return LocalCache.Instance.CurrentLanguage; }
            set { LocalCache.Instance.CurrentLanguage = value; }
        }

        public bool LowBandwidthEnabled {
            get { return LocalCache.Instance.Configurations.LowBandwidthEnabled; }
            set { LocalCache.Instance.Configurations.LowBandwidthEnabled = value; }
        }

        public uint RecallListCount {
            get { return LocalCache.Instance.RecallListCount; }
            set { LocalCache.Instance.RecallListCount = value; }
        }

        /// <summary>
        /// Looks up the application's RecallListTask and has it rebuild its list.
        /// </summary>
        public void UpdateRecallList() {
            RecallListTask task = App.IntegralApplication.GetTask<RecallListTask>();
            task.UpdateList();
        }

        public bool RequireAlarmNote {
            get { return LocalCache.Instance.Configurations.RequireAlarmNote; }
            set { LocalCache.Instance.Configurations.RequireAlarmNote = value; }
        }

        public bool OpenPreviousStart {
            get { return LocalCache.Instance.Configurations.OpenPreviousOnStart; }
            set { LocalCache.Instance.Configurations.OpenPreviousOnStart = value; }
        }

        public bool EnableAlarmPauseTimeout {
            get { return LocalCache.Instance.AlarmPopup.HasPauseTimeout; }
            // The getter reads only HasPauseTimeout, but the setter writes the same flag to each
            // system's AlarmPopup and to AllowUniqueSystemConfig as well.
            set {
                bool enable = value;
                // ToList is needed because ForEach is a List<T> method, not a LINQ one.
                LocalCache.Instance.Systems.ToList().ForEach((system) => system.AlarmPopup = enable);
                LocalCache.Instance.AlarmPopup.AllowUniqueSystemConfig = enable;
                LocalCache.Instance.AlarmPopup.HasPauseTimeout = enable;
            }
        }

        public bool AutoClearSystemAlarms {
            get { return LocalCache.Instance.AlarmPopup.AutoClearSystemAlarms; }
            set { LocalCache.Instance.AlarmPopup.AutoClearSystemAlarms = value; }
        }

        public bool DisableCreateGroups {
            get { return LocalCache.Instance.Configurations.DisableCreatingNewGroups; }
            set { LocalCache.Instance.Configurations.DisableCreatingNewGroups = value; }
        }

        public ClientTimeFormat TimeFormat {
            get { return ApplicationTimeFormat.SelectedTimeFormat; }
            set {
                // Choosing the format already in use returns early, leaving the overlays
                // untouched.
                if (value == this.TimeFormat)
                    return;

                // Must run before the stored format changes, because this.TimeFormat still returns
                // the old format here and is passed as oldTimeFormat.
                this.ApplyTimeFormatToAllRenderPanels(App.IntegralApplication, this.TimeFormat, value);
                LocalCache.Instance.TimeFormat = value;
                ApplicationTimeFormat.SelectedTimeFormat = value;
            }
        }

        public bool ForceGdiRendering {
            get {
                // A missing key or value reads as false; any nonzero stored number reads as true.
                bool value = false;
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Integral");
                if (key != null) {
                    object obj = key.GetValue("ForceGdi");
                    if (obj != null)
                        value = (Convert.ToInt32(obj) == 0) ? false : true;

                    key.Close();
                }
                return value;
            }
            set {
                // Opened writable; if the key is missing it is created and then reopened for
                // writing.
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Integral", true);
                if (key == null) {
                    Registry.CurrentUser.CreateSubKey(@"Software\Integral");
                    key = Registry.CurrentUser.OpenSubKey(@"Software\Integral", true);
                }
                
                if (key != null) {
                    // Stored as the integer 1 or 0.
                    key.SetValue("ForceGdi", (value ? 1 : 0));
                    key.Close();
                }
            }
        }

        /// <summary>
        /// Maps the old and new formats to their time and date overlay flags and swaps those flags
        /// on every video overlay of every render panel.
        /// </summary>
        private void ApplyTimeFormatToAllRenderPanels(IntegralApplication application,
                                              ClientTimeFormat oldTimeFormat, 
                                              ClientTimeFormat newTimeFormat) 
        {
            // Military flags are the default for any format the switch does not list, and
            // FourDigitYear maps to them as well.
            var oldTimeOverlayItem = VideoOverlayItems.MilitaryTime;
            var oldDateOverlayItem = VideoOverlayItems.MilitaryDate;
            switch (oldTimeFormat) {
                case ClientTimeFormat.FourDigitYear: {
                        oldTimeOverlayItem = VideoOverlayItems.MilitaryTime;
                        oldDateOverlayItem = VideoOverlayItems.MilitaryDate;
                    }
                    break;
                case ClientTimeFormat.TwelveHr: {
                        oldTimeOverlayItem = VideoOverlayItems.StandardTime;
                        oldDateOverlayItem = VideoOverlayItems.StandardDate;
                    }
                    break;
                case ClientTimeFormat.TwentyFourHr: {
                        oldTimeOverlayItem = VideoOverlayItems.InternationalTime;
                        oldDateOverlayItem = VideoOverlayItems.InternationalDate;
                    }
                    break;
            }

            var newTimeOverlayItem = VideoOverlayItems.MilitaryTime;
            var newDateOverlayItem = VideoOverlayItems.MilitaryDate;
            switch (newTimeFormat) {
                case ClientTimeFormat.FourDigitYear: {
                        newTimeOverlayItem = VideoOverlayItems.MilitaryTime;
                        newDateOverlayItem = VideoOverlayItems.MilitaryDate;
                    }
                    break;
                case ClientTimeFormat.TwelveHr: {
                        newTimeOverlayItem = VideoOverlayItems.StandardTime;
                        newDateOverlayItem = VideoOverlayItems.StandardDate;
                    }
                    break;
                case ClientTimeFormat.TwentyFourHr: {
                        newTimeOverlayItem = VideoOverlayItems.InternationalTime;
                        newDateOverlayItem = VideoOverlayItems.InternationalDate;
                    }
                    break;
            }

            IOutputManager outputManager = ApplicationTaskHelpers.GetOutputManager(application);
            // Without an output manager no overlay is changed, but the caller still saves the new
            // format.
            if (outputManager == null) return;

            // Get all RenderPanels
            var views = outputManager.Outputs.OfType<IRenderPanel>();
            // Select off all IVideoOverlays
            foreach (var overlay in views.SelectOverlays()) {
                // Old flags are cleared before the new ones are set, and other enabled items are
                // kept; for example, TwelveHr to TwentyFourHr clears StandardTime and
                // StandardDate, then sets InternationalTime and InternationalDate.
                overlay.EnabledItems &= ~oldTimeOverlayItem;
                overlay.EnabledItems &= ~oldDateOverlayItem;
                overlay.EnabledItems |= newTimeOverlayItem;
                overlay.EnabledItems |= newDateOverlayItem;
            }
        }
    }
}
