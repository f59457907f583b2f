/*
 * A plain settable implementation of IEventData holding channel, time and text fields.
 */
using System;

namespace DXSharp
{
    public class EventData : IEventData
    {
        public int ChannelNumber { get; set; }
        public DateTime Time { get; set; }
        public string Type { get; set; }
        public string Description { get; set; }
        public string Status { get; set; }
    }
}
