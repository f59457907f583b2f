/*
 * Flags of subsystem kinds: None is 0 and DVR | DataHost is 3.
 */
using System;

namespace ObraNia.Sources
{
    [Flags]
    public enum SubsystemTypes
    {
        None = 0,
        DVR = 1,
        DataHost = 2
    }
}
