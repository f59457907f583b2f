/*
 * Builds the alarm popup settings panel by binding its check boxes, display-mode buttons and
 * max-alarm text box to the shared LocalCache.Instance.AlarmPopup object, and saves changes as the
 * user makes them. Check-box clicks, display-button checks and the text box losing focus all go to
 * one handler. That handler checks the typed alarm count, saves the cache and asks the
 * application's alarm list to reapply its settings. The up and down buttons edit the text directly
 * and then reuse that handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Syraro.Converters;
using Integral.Common.Persistence;

namespace Syraro
{
    /// <summary>
    /// Interaction logic for AlarmConfig.xaml
    /// </summary>
    public partial class AlarmConfig : UserControl
    {
        public AlarmConfig()
        {
            // InitializeComponent creates the PART_ controls declared in the XAML, so it must run
            // before any binding below touches them.
            InitializeComponent();

            // IsChecked binds two-way by default, so the toggled flag is already written into the
            // cache when Click is raised. ValueChanged then only has to save and refresh.
            PART_AllowPerSystemConfig.SetBinding(CheckBox.IsCheckedProperty,
                                           new Binding("AllowUniqueSystemConfig") { Source = LocalCache.Instance.AlarmPopup });
            PART_AllowPerSystemConfig.Click += ValueChanged;
            //We don't let them change unique system config if they have any alarm Dwells configured.
            PART_AllowPerSystemConfig.SetBinding(CheckBox.IsEnabledProperty,
                                           new Binding("HasPauseTimeout")
                                           {
                                               Source = LocalCache.Instance.AlarmPopup,
                                               Converter = new NegatingConverter()
                                           });

            PART_ShowAnalyticAlarms.SetBinding(CheckBox.IsCheckedProperty,
                                               new Binding("ShowAnalyticAlarms") { Source = LocalCache.Instance.AlarmPopup });
            PART_ShowAnalyticAlarms.Click += ValueChanged;
            PART_ShowMotionAlarms.SetBinding(CheckBox.IsCheckedProperty,
                                             new Binding("ShowMotionAlarms") { Source = LocalCache.Instance.AlarmPopup });
            PART_ShowMotionAlarms.Click += ValueChanged;
            PART_ShowSerialAlarms.SetBinding(CheckBox.IsCheckedProperty,
                                             new Binding("ShowSerialAlarms") { Source = LocalCache.Instance.AlarmPopup });
            PART_ShowSerialAlarms.Click += ValueChanged;
            PART_ShowTriggerAlarms.SetBinding(CheckBox.IsCheckedProperty,
                                              new Binding("ShowTriggerAlarms") { Source = LocalCache.Instance.AlarmPopup });
            PART_ShowTriggerAlarms.Click += ValueChanged;
            PART_ShowVideoLossAlarms.SetBinding(CheckBox.IsCheckedProperty,
                                                new Binding("ShowVideoLossAlarms") { Source = LocalCache.Instance.AlarmPopup });
            PART_ShowVideoLossAlarms.Click += ValueChanged;
            PART_ShowZoneAlarms.SetBinding(CheckBox.IsCheckedProperty,
                                           new Binding("ShowZoneAlarms") { Source = LocalCache.Instance.AlarmPopup });
            PART_ShowZoneAlarms.Click += ValueChanged;
            PART_ShowDsErrorAlarms.SetBinding(CheckBox.IsCheckedProperty,
                                           new Binding("ShowDsErrorAlarms") { Source = LocalCache.Instance.AlarmPopup });
            PART_ShowDsErrorAlarms.Click += ValueChanged;
            PART_ShowManualRecAlarms.SetBinding(CheckBox.IsCheckedProperty,
                                           new Binding("ShowManualRecAlarms") { Source = LocalCache.Instance.AlarmPopup });
            PART_ShowManualRecAlarms.Click += ValueChanged;
            PART_ShowHardAlarms.SetBinding(CheckBox.IsCheckedProperty,
                                                new Binding("ShowHardAlarms") { Source = LocalCache.Instance.AlarmPopup });
            PART_ShowHardAlarms.Click += ValueChanged;
            PART_ShowSoftAlarms.SetBinding(CheckBox.IsCheckedProperty,
                                           new Binding("ShowSoftAlarms") { Source = LocalCache.Instance.AlarmPopup });
            PART_ShowSoftAlarms.Click += ValueChanged;
            PART_AllowClear.SetBinding(CheckBox.IsCheckedProperty,
                                       new Binding("AllowClearAll") { Source = LocalCache.Instance.AlarmPopup });
            PART_AllowPause.SetBinding(CheckBox.IsCheckedProperty,
                                       new Binding("AllowPause") { Source = LocalCache.Instance.AlarmPopup });

            // The three display buttons all bind to the one DisplayOption property, each passing
            // its own option name to EnumBooleanConverter. Unlike Click, their Checked event is
            // raised only for the button being turned on, so switching modes triggers a single
            // save.
            PART_AlwaysUndocked.SetBinding(ToggleButton.IsCheckedProperty,
                                           new Binding("DisplayOption")
                {
                    Source = LocalCache.Instance.AlarmPopup,
                    Converter = new EnumBooleanConverter(),
                    ConverterParameter = "AlwaysUndocked",
                });
            PART_AlwaysUndocked.Checked += ValueChanged;

            PART_AlwaysDocked.SetBinding(ToggleButton.IsCheckedProperty,
                                         new Binding("DisplayOption")
                {
                    Source = LocalCache.Instance.AlarmPopup,
                    Converter = new EnumBooleanConverter(),
                    ConverterParameter = "AlwaysDocked",
                });
            PART_AlwaysDocked.Checked += ValueChanged;

            PART_ManualDisplay.SetBinding(ToggleButton.IsCheckedProperty,
                                          new Binding("DisplayOption")
                {
                    Source = LocalCache.Instance.AlarmPopup,
                    Converter = new EnumBooleanConverter(),
                    ConverterParameter = "ManualDisplay",
                });
            PART_ManualDisplay.Checked += ValueChanged;

            // The binding is OneWay, so typing never writes to the cache. The value is committed
            // only when the box loses focus and ValueChanged parses it.
            PART_MaxAlarms.SetBinding(TextBox.TextProperty,
                                      new Binding("MaxAlarmsInList")
                {
                    Source = LocalCache.Instance.AlarmPopup,
                    Converter = new IntegerToStringConverter(),
                    Mode = BindingMode.OneWay
                });
            PART_MaxAlarms.LostFocus += ValueChanged;
        }

        /// <summary>
        /// Lets other code make the alarm list reapply the current popup settings. It is the same
        /// call ValueChanged ends with.
        /// </summary>
        public void UpdateAlarmSettings()
        {
            App.IntegralApplication.AlarmList.UpdateAllAlarmsSettings();
        }

        #region Handle Changed Events

        /// <summary>
        /// Every change path lands here, whatever control raised it. Sender and e are never read,
        /// which is why the up and down handlers can pass null. The max-alarm text is re-checked on
        /// every call, even when a check box triggered it.
        /// </summary>
        void ValueChanged(object sender, RoutedEventArgs e)
        {
            int maxAlarms;
            if (int.TryParse(PART_MaxAlarms.Text, out maxAlarms))
            {
                // When the typed count differs from the cached one, the method stores it, saves
                // and returns here. In that case it refreshes the alarm list before returning.
                if (maxAlarms != LocalCache.Instance.AlarmPopup.MaxAlarmsInList)
                {
                    LocalCache.Instance.AlarmPopup.MaxAlarmsInList = maxAlarms;
                    // Writing the text back from the cache normalises the display: for example, "
                    // 007" parses to 7 and is shown as "7".
                    PART_MaxAlarms.Text = LocalCache.Instance.AlarmPopup.MaxAlarmsInList.ToString();
                    LocalCache.Instance.Save();
                    App.IntegralApplication.AlarmList.UpdateAllAlarmsSettings();
                    return;
                }
                else
                {
                    // When the count is unchanged, the save still runs so that flags just written
                    // by a check-box or button binding are persisted.
                    LocalCache.Instance.Save();
                }
            }
            else
            {
                // Text that does not parse, such as "abc" with 50 cached, is replaced by "50".
                // Nothing is saved on this path, but the list is still refreshed below.
                PART_MaxAlarms.Text = LocalCache.Instance.AlarmPopup.MaxAlarmsInList.ToString();
            }

            App.IntegralApplication.AlarmList.UpdateAllAlarmsSettings();
        }
        /// <summary>
        /// Decrements the typed count and commits it through ValueChanged: "20" becomes "19", which
        /// differs from the cached 20 and is stored and saved. If the text is not a whole number,
        /// the click does nothing.
        /// </summary>
        private void PART_MaxAlarmsDown_Click(object sender, RoutedEventArgs e)
        {
            int maxAlarms;
            if (int.TryParse(PART_MaxAlarms.Text, out maxAlarms))
            {
                maxAlarms -= 1;
                PART_MaxAlarms.Text = maxAlarms.ToString();
                ValueChanged(null, null);
            }
        }

        /// <summary>
        /// Mirrors the down button with +1: "20" becomes "21" and goes through the changed-count
        /// path in ValueChanged.
        /// </summary>
        private void PART_MaxAlarmsUp_Click(object sender, RoutedEventArgs e)
        {
            int maxAlarms;
            if (int.TryParse(PART_MaxAlarms.Text, out maxAlarms))
            {
                maxAlarms += 1;
                PART_MaxAlarms.Text = maxAlarms.ToString();
                ValueChanged(null, null);
            }
        }

        #endregion Handle Changed Events//
    }
}
