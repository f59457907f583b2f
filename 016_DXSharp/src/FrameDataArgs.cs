/*
 * Wraps one FrameData so it can be raised through a standard event.
 */
using System;

namespace DXSharp
{
    public class FrameDataArgs : EventArgs
    {
        public FrameDataArgs(FrameData data)
        {
            this.FrameData = data;
        }

        public FrameData FrameData { get; protected set; }
    }
}
