/*
 * One event-list entry: a frame time and an Int32 event mask.
 */
using System;

namespace DXSharp.DX8100
{
    public struct EventListItem
    {
        public Win32.SYSTEMTIME FrameTime;
        public Int32 EventMask;
    }
}
