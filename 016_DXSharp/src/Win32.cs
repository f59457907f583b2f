/*
 * Holds the Win32 time structures and the DLL search-path import used by the SDK wrappers. It also
 * holds conversions between SYSTEMTIME and DateTime, including the rule-based transition dates
 * found in TIME_ZONE_INFORMATION.
 */
using System;
using System.Runtime.InteropServices;

namespace DXSharp
{
    public static class Win32
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct SYSTEMTIME
        {
            public UInt16 wYear;
            public UInt16 wMonth;
            public UInt16 wDayOfWeek;
            public UInt16 wDay;
            public UInt16 wHour;
            public UInt16 wMinute;
            public UInt16 wSecond;
            public UInt16 wMilliseconds;
        }

        /// <summary>
        /// The Unicode charset makes each name an inline 32-WCHAR buffer, matching the Win32
        /// layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct TIME_ZONE_INFORMATION
        {
            public int Bias;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string StandardName;
            public SYSTEMTIME StandardDate;
            public int StandardBias;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string DaylightName;
            public SYSTEMTIME DaylightDate;
            public int DaylightBias;
        }

        [DllImport("kernel32", SetLastError = true)]
        public static extern bool SetDllDirectory(string lpPathName);
        
        public static SYSTEMTIME FromDateTime(DateTime date)
        {
            // DayOfWeek numbers Sunday as 0, the same as wDayOfWeek, so the cast maps directly.
            return new SYSTEMTIME()
            {
                wYear = (UInt16)date.Year,
                wMonth = (UInt16)date.Month,
                wDay = (UInt16)date.Day,
                wDayOfWeek = (UInt16)date.DayOfWeek,
                wHour = (UInt16)date.Hour,
                wMinute = (UInt16)date.Minute,
                wSecond = (UInt16)date.Second,
                wMilliseconds = (UInt16)date.Millisecond
            };
        }

        public static DateTime ToDateTime(SYSTEMTIME date)
        {
            // Fields are read as UTC; a zero year or month makes the DateTime constructor throw.
            return ToDateTime(date, DateTimeKind.Utc);
        }

        public static DateTime ToDateTime(this SYSTEMTIME date, DateTimeKind kind)
        {
            return new DateTime(date.wYear, date.wMonth,
                date.wDay, date.wHour, date.wMinute, date.wSecond,
                date.wMilliseconds, kind);
        }

        /// <summary>
        /// Turns a transition rule into an actual date, where wDay is the week ordinal and
        /// wDayOfWeek is the weekday. If the 1st is a Friday (5) and the rule wants Sunday (0), the
        /// delta -5 becomes 2, giving the 3rd. Ordinal 2 then adds one week, giving the 10th.
        /// </summary>
        public static DateTime TimeZoneInfoDateToDateTime(SYSTEMTIME date)
        {
            int ordinal = date.wDay;

            date.wDay = 1;
            // A year of 0 marks a rule that recurs every year, so the current year is used
            // instead.
            if (date.wYear == 0) { date.wYear = (ushort)DateTime.Now.Year; }

            DateTime newDate = ToDateTime(date);
            int wDayDelta = date.wDayOfWeek - (int)newDate.DayOfWeek;
            if (wDayDelta < 0) { wDayDelta += 7; }

            newDate = newDate.AddDays(wDayDelta);

            // Weeks are added only while the date stays in the same month, so ordinal 5 yields the
            // last such weekday when the month has only four.
            for (int i = 1; i < ordinal && newDate.AddDays(7).Month == newDate.Month; i++)
            {
                newDate = newDate.AddDays(7);
            }

            return newDate;
        }
    }
}
