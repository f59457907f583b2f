/*
 * Settable fields describing one recorder event for a channel at a time.
 */
using System;

namespace DXSharp
{
    public interface IEventData
    {
        int ChannelNumber { get; set; }

        DateTime Time { get; set; }

        string Type { get; set; }

        string Description { get; set; }

        string Status { get; set; }
    }
}
