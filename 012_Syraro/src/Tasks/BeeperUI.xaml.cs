/*
 * Options page for the beeper. On load it copies the stored beep configuration into radio buttons,
 * a delay box and per-alarm-type checkboxes, then unchecks and disables the types whose alarm
 * popups are turned off and saves the narrowed mask. Apply validates the delay, writes all
 * settings back to LocalCache, saves, switches the beeper task's image between its on and off
 * images, and closes the dashboard. Alarm types travel between the checkboxes and the stored int
 * as EventType flags, which SetEventTypes reads and EnabledBeepAlarms builds.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Syraro.Alarms.Beeper;

using Integral.Common.Persistence;

namespace Syraro.Tasks
{
    /// <summary>
    /// Interaction logic for BeeperUi.xaml
    /// </summary>
    public partial class BeeperUi : UserControl
    {
        public BeeperUi()
        {
            InitializeComponent();
        }


        #region Events

        /// <summary>
        /// Nothing is written when validation fails; the user sees the message and the stored
        /// configuration stays as it was.
        /// </summary>
        void buttonApply_Click(object sender, RoutedEventArgs e)
        {
            string message;
            bool isValid = OptionsValid(out message);

            if (isValid)
            {
                var beepOptions = LocalCache.Instance.Configurations.BeepConfig;
                beepOptions.IsEnabled = radioButtonOn.IsChecked == true;
                // This cannot throw, because OptionsValid has just parsed the same text under the
                // same current culture.
                beepOptions.Delay = Convert.ToDouble(textboxDelay.Text);
                beepOptions.SilenceOnPausedNotifications = checkboxSilenceOnPaused.IsChecked == true;
                beepOptions.SilenceOnAlarmTab = checkboxSilenceOnAlarmTab.IsChecked == true;
                // The mask comes from the checkboxes as they are now, so types disabled by
                // DisableDisregardedAlarms are left out.
                beepOptions.EnabledAlarmTypes = EnabledBeepAlarms();

                LocalCache.Instance.Save();

                // The image depends only on IsEnabled and is set after saving, so the task icon
                // matches the stored state.
                BeeperTask task = App.IntegralApplication.GetTask<BeeperTask>();

                task.Image = beepOptions.IsEnabled ? BeeperTask.BEEP_ON : BeeperTask.BEEP_OFF;
                ApplicationTaskHelpers.GetOutputManager(App.IntegralApplication).CloseDashboard();
            }
            else
                MessageBox.Show(message);
        }

        /// <summary>
        /// Order matters here. SetValues ticks boxes from the stored mask first, and
        /// DisableDisregardedAlarms then unticks the types whose popups are off and saves the
        /// reduced mask.
        /// </summary>
        void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            SetValues();
            DisableDisregardedAlarms();
        }

        #endregion


        #region Methods

        /// <summary>
        /// Set values of UI elements to current values of Beeper configuration
        /// </summary>
        void SetValues()
        {
            // Exactly one of the two radio buttons is checked, matching IsEnabled.
            var beepOptions = LocalCache.Instance.Configurations.BeepConfig;

            if (beepOptions.IsEnabled)
                radioButtonOn.IsChecked = true;
            else
                radioButtonOff.IsChecked = true;

            // The delay is shown with ToString under the current culture, which is the same
            // culture OptionsValid parses with.
            textboxDelay.Text = beepOptions.Delay.ToString();
            checkboxSilenceOnPaused.IsChecked = beepOptions.SilenceOnPausedNotifications;
            checkboxSilenceOnAlarmTab.IsChecked = beepOptions.SilenceOnAlarmTab;
            SetEventTypes();
        }

        /// <summary>
        /// Accepts only a number from 0.5 to 999.99 inclusive: "0.5" and "999.99" pass, while
        /// "0.4", "1000" or "abc" fail and set the message.
        /// </summary>
        bool OptionsValid(out string message)
        {
            message = string.Empty;
            bool valid = true;

            string text = textboxDelay.Text;
            double delaySeconds;
            valid = valid && Double.TryParse(text, out delaySeconds) && delaySeconds >= 0.5 && delaySeconds <= 999.99;
            if (!valid)
                message = "The minimum delay time entered must be between 0.5 - 999.99";

            return valid;
        }

        /// <summary>
        /// Each checkbox is ticked when its EventType flag is set in the stored int; for example, a
        /// stored HardAlarm | Motion ticks the hard and motion boxes. Boxes for unset flags are not
        /// cleared here and keep whatever state they had.
        /// </summary>
        void SetEventTypes()
        {
            int possibleBeepDevices = LocalCache.Instance.Configurations.BeepConfig.EnabledAlarmTypes;
            EventType beepAlarms = (EventType) possibleBeepDevices;

            if ((beepAlarms & EventType.DSErrorMessages) == EventType.DSErrorMessages)
                checkboxDsErrorAlarm.IsChecked = true;

            if ((beepAlarms & EventType.HardAlarm) == EventType.HardAlarm)
                checkboxHardAlarm.IsChecked = true;

            if ((beepAlarms & EventType.Manual) == EventType.Manual)
                checkboxManualRecAlarm.IsChecked = true;

            if ((beepAlarms & EventType.Motion) == EventType.Motion)
                checkboxMotionAlarm.IsChecked = true;

            if ((beepAlarms & EventType.Serial) == EventType.Serial)
                checkboxSerialAlarm.IsChecked = true;

            if ((beepAlarms & EventType.SoftAlarm) == EventType.SoftAlarm)
                checkboxSoftAlarm.IsChecked = true;

            if ((beepAlarms & EventType.Trigger) == EventType.Trigger)
                checkboxTriggerAlarm.IsChecked = true;

            if ((beepAlarms & EventType.VideoLoss) == EventType.VideoLoss)
                checkboxVideoAlarm.IsChecked = true;

            if ((beepAlarms & EventType.ZoneAlarms) == EventType.ZoneAlarms)
                checkboxZoneAlarm.IsChecked = true;
        }

        /// <summary>
        /// Ties the beeper to the popup settings. A type whose popup is hidden in AlarmPopup is
        /// unchecked and greyed out; a type whose popup is shown is re-enabled but keeps its
        /// checked state.
        /// </summary>
        void DisableDisregardedAlarms()
        {
            if (!LocalCache.Instance.AlarmPopup.ShowDsErrorAlarms)
            {
                checkboxDsErrorAlarm.IsChecked = false;
                checkboxDsErrorAlarm.IsEnabled = false;
            }

            else
                checkboxDsErrorAlarm.IsEnabled = true;

            if (!LocalCache.Instance.AlarmPopup.ShowHardAlarms)
            {
                checkboxHardAlarm.IsChecked = false;
                checkboxHardAlarm.IsEnabled = false;
            }

            else
                checkboxHardAlarm.IsEnabled = true;

            if (!LocalCache.Instance.AlarmPopup.ShowManualRecAlarms)
            {
                checkboxManualRecAlarm.IsChecked = false;
                checkboxManualRecAlarm.IsEnabled = false;
            }

            else
                checkboxManualRecAlarm.IsEnabled = true;

            if (!LocalCache.Instance.AlarmPopup.ShowMotionAlarms)
            {
                checkboxMotionAlarm.IsChecked = false;
                checkboxMotionAlarm.IsEnabled = false;
            }

            else
                checkboxMotionAlarm.IsEnabled = true;

            if (!LocalCache.Instance.AlarmPopup.ShowSerialAlarms)
            {
                checkboxSerialAlarm.IsChecked = false;
                checkboxSerialAlarm.IsEnabled = false;
            }

            else
                checkboxSerialAlarm.IsEnabled = true;

            if (!LocalCache.Instance.AlarmPopup.ShowSoftAlarms)
            {
                checkboxSoftAlarm.IsChecked = false;
                checkboxSoftAlarm.IsEnabled = false;
            }

            else
                checkboxSoftAlarm.IsEnabled = true;

            if (!LocalCache.Instance.AlarmPopup.ShowTriggerAlarms)
            {
                checkboxTriggerAlarm.IsChecked = false;
                checkboxTriggerAlarm.IsEnabled = false;
            }

            else
                checkboxTriggerAlarm.IsEnabled = true;

            if (!LocalCache.Instance.AlarmPopup.ShowVideoLossAlarms)
            {
                checkboxVideoAlarm.IsChecked = false;
                checkboxVideoAlarm.IsEnabled = false;
            }

            else
                checkboxVideoAlarm.IsEnabled = true;

            if (!LocalCache.Instance.AlarmPopup.ShowZoneAlarms)
            {
                checkboxZoneAlarm.IsChecked = false;
                checkboxZoneAlarm.IsEnabled = false;
            }

            else
                checkboxZoneAlarm.IsEnabled = true;

            // The mask is recomputed from the boxes after unchecking, and the configuration is
            // saved only when it differs, so loading the page writes nothing when no type was
            // dropped.
            int beepDevices = EnabledBeepAlarms();
            if (beepDevices != LocalCache.Instance.Configurations.BeepConfig.EnabledAlarmTypes)
            {
                LocalCache.Instance.Configurations.BeepConfig.EnabledAlarmTypes = beepDevices;
                LocalCache.Instance.Save();
            }
        }

        /// <summary>
        /// ORs one EventType flag per checked box onto None. With the hard and motion boxes checked
        /// the result is (int)(HardAlarm | Motion); with none checked it is (int)EventType.None.
        /// </summary>
        int EnabledBeepAlarms()
        {
            EventType enabledAlarms = EventType.None;

            if (checkboxDsErrorAlarm.IsChecked == true)
                enabledAlarms |= EventType.DSErrorMessages;
            if (checkboxHardAlarm.IsChecked == true)
                enabledAlarms |= EventType.HardAlarm;
            if (checkboxManualRecAlarm.IsChecked == true)
                enabledAlarms |= EventType.Manual;
            if (checkboxMotionAlarm.IsChecked == true)
                enabledAlarms |= EventType.Motion;
            if (checkboxSerialAlarm.IsChecked == true)
                enabledAlarms |= EventType.Serial;
            if (checkboxSoftAlarm.IsChecked == true)
                enabledAlarms |= EventType.SoftAlarm;
            if (checkboxTriggerAlarm.IsChecked == true)
                enabledAlarms |= EventType.Trigger;
            if (checkboxVideoAlarm.IsChecked == true)
                enabledAlarms |= EventType.VideoLoss;
            if (checkboxZoneAlarm.IsChecked == true)
                enabledAlarms |= EventType.ZoneAlarms;

            return (int)enabledAlarms;
        }

        #endregion
    }
}
