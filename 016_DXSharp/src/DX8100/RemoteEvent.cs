/*
 * One event: a channel, an EventType byte and an Int32 status.
 */
using System;

namespace DXSharp.DX8100
{
    public struct RemoteEvent
    {
        public Int32 EventChannel;
        public EventType EventType;
        public Int32 Status;
    }
}
