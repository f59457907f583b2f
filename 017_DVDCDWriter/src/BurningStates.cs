/*
 * Numbers the stages of a burn, from copying to a stream (0) through a finished video copy (4).
 */
namespace DVDCDWriter
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Microsoft.Win32;

    [Guid("1B38DA8F-D7D5-44C4-A1B3-FB02F51B67FB")]
    public enum BurningStates
    {
        CopyToStream = 0,
        PrepareCD = 1,
        BurningCD = 2,
        CloseDisk = 3,
        VideoCopyComplete = 4,
    }
}
