using System;
using System.Runtime.InteropServices;

namespace Integral.Time
{
    /// <summary>
    /// The Win32 SYSTEMTIME layout that rview.dll and the recorders fill and read.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SYSTEMTIME
    {
        public ushort wYear;
        public ushort wMonth;
        public ushort wDayOfWeek;
        public ushort wDay;
        public ushort wHour;
        public ushort wMinute;
        public ushort wSecond;
        public ushort wMilliseconds;
    }
}
