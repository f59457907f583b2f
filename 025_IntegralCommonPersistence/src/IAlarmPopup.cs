/*
 * Defines the settings contract for the alarm popup, with change notification through
 * INotifyPropertyChanged. It covers whether the popup is on and how it is shown (always undocked,
 * always docked or manual), which alarm kinds it lists, the list size limit, JPEG export,
 * clear-all and pause permissions, FTP upload credentials and the column layout.
 */
using System.Collections.Generic;
using Integral.Common.Persistence;
using System.ComponentModel;

namespace Integral.Common.Persistence
{
    public enum AlarmPopupDisplayOption
    {
        AlwaysUndocked,
        AlwaysDocked,
        ManualDisplay
    }

    public interface IAlarmPopup : INotifyPropertyChanged
    {
        bool AutoClearSystemAlarms { set; get; }

        #region Properties

        bool IsEnabled { set; get; }
        bool AllowUniqueSystemConfig { set; get; }
        AlarmPopupDisplayOption DisplayOption { set; get; }
        bool IsUniqueSystemAlarm { get; }
        int MaxAlarmsInList { set; get; }
        bool JPEGExportEnabled { set; get; }

        bool ShowAnalyticAlarms { set; get; }
        bool ShowMotionAlarms { set; get; }
        bool ShowSerialAlarms { set; get; }
        bool ShowTriggerAlarms { set; get; }
        bool ShowVideoLossAlarms { set; get; }
        bool ShowZoneAlarms { set; get; }
        bool ShowDsErrorAlarms { set; get; }
        bool ShowManualRecAlarms { set; get; }
        bool ShowHardAlarms { set; get; }
        bool ShowSoftAlarms { set; get; }

        bool AllowClearAll { set; get; }
        bool AllowPause { set; get; }

        bool UseFTP { set; get; }
        string FTPUsername { set; get; }
        string FTPPassword { set; get; }
        string FTPURL { set; get; }

        /// <summary>
        /// These lists have no setter here, so callers change the column layout by editing the
        /// returned lists rather than assigning new ones.
        /// </summary>
        List<string> ColumnOrder { get; }
        List<string> HiddenColumns { get; }

        bool HasPauseTimeout { set; get; }

        #endregion Properties
    }
}
