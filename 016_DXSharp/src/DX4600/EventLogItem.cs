/*
 * Pairs one event-log record (a time, a channel and an EventType) with the EventType enum, whose
 * nonzero members are single bits.
 */
using System;
using System.Runtime.InteropServices;

namespace DXSharp.DX4600
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct EventLogItem
    {
        public Win32.SYSTEMTIME EventTime;
        public Int32 Channel;
        public EventType EventType;
    }

    public enum EventType : int
    {
        /// <summary>
        /// Zero means no filtering, and the bits combine, so alarm-in plus motion is 0x3.
        /// </summary>
        EVENT_FILTER_ALL = 0,
        EVENT_TYPE_ALARM_IN = 0x1,
        EVENT_TYPE_MOTION = 0x2,
        EVENT_TYPE_ATMPOS = 0x4,
        EVENT_TYPE_TRIGGER = 0x8
    }
}
