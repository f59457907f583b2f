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

        /// <summary>
        /// True when both name the same clock reading; wDayOfWeek is not compared.
        /// </summary>
        public static bool operator ==(SYSTEMTIME left, SYSTEMTIME right)
        {
            return left.wYear == right.wYear && left.wMonth == right.wMonth && left.wDay == right.wDay
                && left.wHour == right.wHour && left.wMinute == right.wMinute && left.wSecond == right.wSecond
                && left.wMilliseconds == right.wMilliseconds;
        }

        public static bool operator !=(SYSTEMTIME left, SYSTEMTIME right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            return obj is SYSTEMTIME && this == (SYSTEMTIME)obj;
        }

        public override int GetHashCode()
        {
            return ((wYear * 12 + wMonth) * 31 + wDay) ^ (((wHour * 60 + wMinute) * 60 + wSecond) * 1000 + wMilliseconds);
        }
    }
}
