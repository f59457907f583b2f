using System;

namespace DXSharp.DX4600
{
    /// <summary>
    /// An entry of the recorder's event log (alarm input, motion, ATM/POS) as event data.
    /// </summary>
    public class DX4600EventLogData : IEventData
    {
        public DX4600EventLogData(EventLogItem item)
        {
            EventLogItem = item;

            Time = Win32.ToDateTime(item.EventTime, DateTimeKind.Local);
            Type = item.EventType.ToString();
            Description = Type;
            ChannelNumber = item.Channel;
        }

        public EventLogItem EventLogItem { get; protected set; }

        public int ChannelNumber { get; set; }
        public DateTime Time { get; set; }
        public string Type { get; set; }
        public string Description { get; set; }
        public string Status { get; set; }
    }
}
