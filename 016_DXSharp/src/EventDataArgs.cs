/*
 * Wraps one IEventData so it can be raised through a standard event.
 */
using System;

namespace DXSharp
{
    public class EventDataArgs : EventArgs
    {
        public EventDataArgs(IEventData data)
        {
            this.EventData = data;
        }

        public IEventData EventData { get; protected set; }
    }
}
