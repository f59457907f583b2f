using System;

namespace DXSharp.DX4600
{
    public class DX4600SystemLogData : IEventData
    {
        /// <summary>
        /// Version 0 selects the old log type table.
        /// </summary>
        public DX4600SystemLogData(SystemLogItem item) : this(item, 0)
        {

        }

        public DX4600SystemLogData(SystemLogItem item, int logVersion)
        {
            SystemLogItem = item;
            LogVersion = logVersion;

            Time = Win32.ToDateTime(item.LogTime, DateTimeKind.Local);
            // Version 1 logs use the merged type table; every other version is read with the old
            // table. Video loss and alarm codes carry the channel number in the low bits, which the
            // names leave out.
            uint logType = GetLogTypeWithoutChannel(item, logVersion);
            Type = (logVersion == 1) ? ((LogTypeMerged)logType).ToString() : ((LogTypeMergedOld)logType).ToString();
            // A caller-set delegate replaces the built-in message text for every entry created
            // after it is assigned.
            Description = (GetLogDescriptionFunc ?? DX4600Messages.CreateLogDescription).Invoke(item, logVersion);

            ChannelNumber = GetChannelNumber(item, logVersion);
        }

        public SystemLogItem SystemLogItem { get; protected set; }
        public int LogVersion { get; protected set; }

        public int ChannelNumber { get; set; }
        public DateTime Time { get; set; }
        public string Type { get; set; }
        public string Description { get; set; }
        public string Status { get; set; }

        public static Func<SystemLogItem, int, string> GetLogDescriptionFunc { get; set; }

        /// <summary>
        /// The log type with the channel number that video loss and alarm codes carry in their low
        /// bits cleared, so it matches the LogTypeMerged and LogTypeMergedOld names.
        /// </summary>
        public static uint GetLogTypeWithoutChannel(SystemLogItem item, int logVersion)
        {
            return (GetChannelNumber(item, logVersion) < 0) ? item.LogType : item.LogType & 0xFFFF0000;
        }

        public static int GetChannelNumber(SystemLogItem item, int logVersion)
        {
            if (logVersion == 1)
            {
                switch ((LogTypeMerged)(item.LogType & 0xFFFF0000))
                {
                    case LogTypeMerged.LOG_VIDEOLOSS_DETECTED:
                        // Clearing the type bits leaves the channel number in the low bits; the
                        // switch compares only the type bits so every channel-specific value
                        // matches its case.
                        return (int)item.LogType & ~0x09110000;
                    case LogTypeMerged.LOG_ALARM_DETECTED:
                        return (int)item.LogType & ~0x09120000;
                }
            }
            else
            {
                switch ((LogTypeMergedOld)(item.LogType & 0xFFFF0000))
                {
                    case LogTypeMergedOld.LOG_VIDEOLOSS_DETECTED:
                        return (int)item.LogType & ~0x00110000;
                    case LogTypeMergedOld.LOG_ALARM_DETECTED:
                        return (int)item.LogType & ~0x00120000;
                }
            }
            // Entries other than video loss or alarm carry no channel, so -1 marks them.
            return -1;
        }
    }
}
