/*
 * Selects the kind of disc project CreateProject starts: none (0), data (1) or video DVD (2).
 */
namespace DVDCDWriter
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Microsoft.Win32;

    [Guid("89BFCB75-DE23-4D8F-B999-1E21AE9F9AC4")]
    public enum ProjectType
    {
        ProjectType_None = 0,
        ProjectType_Data = 1,
        ProjectType_VideoDVD = 2,
    }
}
