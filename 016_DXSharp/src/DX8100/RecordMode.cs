/*
 * Flags in a 16-bit field: Normal plus Motion is 3, and Manual is bit 5.
 */
using System;

namespace DXSharp.DX8100
{
    [Flags]
    public enum RecordMode : short
    {
        None = 0,
        Normal = 1,
        Motion = 2,
        Alarm = 4,
        Manual = 0x20,
    }
}
