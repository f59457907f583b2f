/*
 * A channel number paired with a FrameInfo held by value rather than by reference.
 */
using System;

namespace DXSharp.DX8100
{
    public struct VideoStream
    {
        public Int32 Channel;
        public FrameInfo FrameItem;
    }
}
