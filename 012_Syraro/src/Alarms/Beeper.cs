using System;
using System.Collections.Specialized;
using Integral.Common.Persistence;
using ObraNia.Sources;
using Syraro.Alarms.Beeper;

namespace Syraro.Alarms.Beeper
{
    /// <summary>
    /// The alarm kinds that may beep, as the bit mask BeepConfig.EnabledAlarmTypes stores. The
    /// recorder's kinds keep their RecorderEventType bits; the message server's errors and zone
    /// alarms take the next bits after them.
    /// </summary>
    [Flags]
    public enum EventType
    {
        None = 0,
        HardAlarm = (int)RecorderEventType.HardAlarm,
        Trigger = (int)RecorderEventType.Trigger,
        Motion = (int)RecorderEventType.Motion,
        VideoLoss = (int)RecorderEventType.VideoLoss,
        Serial = (int)RecorderEventType.Serial,
        SoftAlarm = (int)RecorderEventType.SoftAlarm,
        Manual = (int)RecorderEventType.Manual,
        DSErrorMessages = 0x100,
        ZoneAlarms = 0x200
    }
}

namespace Syraro
{
    /// <summary>
    /// Beeps for alarms that arrive in the alarm list (hooked to its CollectionChanged), as the
    /// beep settings say: only while switched on, only for the enabled alarm kinds, at most once
    /// per Delay seconds, and not while alarm notifications are paused or the alarm page is shown
    /// when the settings silence those cases.
    /// </summary>
    public class Beeper
    {
        /// <summary>
        /// The change of the alarm list that beeps.
        /// </summary>
        public enum ChangedAction
        {
            Add = NotifyCollectionChangedAction.Add
        }

        private readonly ChangedAction _action;
        private DateTime _lastBeep = DateTime.MinValue;

        public Beeper(ChangedAction action)
        {
            _action = action;
        }

        public void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action != (NotifyCollectionChangedAction)_action || e.NewItems == null)
                return;

            BeepConfig config = LocalCache.Instance.Configurations.BeepConfig;
            if (config == null || !config.IsEnabled || IsSilenced(sender as AlarmCollection, config))
                return;

            EventType enabled = (EventType)config.EnabledAlarmTypes;
            foreach (object item in e.NewItems)
            {
                AlarmListItem alarm = item as AlarmListItem;
                if (alarm != null && (KindOf(alarm.EventType) & enabled) != EventType.None)
                {
                    Beep(config.Delay);
                    return;
                }
            }
        }

        /// <summary>
        /// The beep kind of an alarm list item's event type; None for kinds that never beep.
        /// </summary>
        public static EventType KindOf(string eventType)
        {
            switch (eventType)
            {
                case AlarmCollection.DS_ERROR_MESSAGE:
                case AlarmCollection.DS_INFORMATION:
                case AlarmCollection.DS_WARNING:
                case AlarmCollection.DS_CRITICAL:
                    return EventType.DSErrorMessages;
                case AlarmCollection.DS_ZERO:
                case AlarmCollection.DS_ONE:
                case AlarmCollection.DS_TWO:
                    return EventType.ZoneAlarms;
            }
            if (eventType == RecorderEventType.HardAlarm.ToString()) return EventType.HardAlarm;
            if (eventType == RecorderEventType.Manual.ToString()) return EventType.Manual;
            if (eventType == RecorderEventType.Motion.ToString()) return EventType.Motion;
            if (eventType == RecorderEventType.Serial.ToString()) return EventType.Serial;
            if (eventType == RecorderEventType.SoftAlarm.ToString()) return EventType.SoftAlarm;
            if (eventType == RecorderEventType.Trigger.ToString()) return EventType.Trigger;
            if (eventType == RecorderEventType.VideoLoss.ToString()) return EventType.VideoLoss;
            return EventType.None;
        }

        private static bool IsSilenced(AlarmCollection alarms, BeepConfig config)
        {
            if (config.SilenceOnPausedNotifications && alarms != null && alarms.PauseForceDisplay)
                return true;

            IntegralApplication app = App.IntegralApplication;
            return config.SilenceOnAlarmTab && app != null && app.OutputManager != null
                && app.OutputManager.SelectedOutput is AlarmOutputContent;
        }

        private void Beep(double delaySeconds)
        {
            DateTime now = DateTime.UtcNow;
            if ((now - _lastBeep).TotalSeconds < delaySeconds)
                return;
            _lastBeep = now;
            System.Media.SystemSounds.Beep.Play();
        }
    }
}
