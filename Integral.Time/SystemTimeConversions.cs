using System;

namespace Integral.Time
{
    /// <summary>
    /// Conversions between DateTime and the Win32 SYSTEMTIME layout. A SYSTEMTIME carries no time
    /// zone: its fields are the clock reading as given, and the DateTime made from one is of
    /// unspecified kind. MinValue marks "no time" (DateTime.MinValue) and compares with == to a
    /// SYSTEMTIME.
    /// </summary>
    public struct SystemTime
    {
        /// <summary>
        /// DateTime.MinValue as a SYSTEMTIME (0001-01-01 00:00:00.000).
        /// </summary>
        public static readonly SystemTime MinValue = new SystemTime(FromDateTime(DateTime.MinValue));

        private readonly SYSTEMTIME _value;

        private SystemTime(SYSTEMTIME value)
        {
            _value = value;
        }

        /// <summary>
        /// The clock reading of a SYSTEMTIME, to the millisecond. wDayOfWeek is not read.
        /// </summary>
        public static DateTime ToDateTime(ref SYSTEMTIME time)
        {
            return new DateTime(time.wYear, time.wMonth, time.wDay, time.wHour, time.wMinute, time.wSecond, time.wMilliseconds);
        }

        /// <summary>
        /// The fields of a DateTime as it reads (no zone conversion); sub-millisecond ticks are dropped.
        /// </summary>
        public static SYSTEMTIME FromDateTime(DateTime time)
        {
            SYSTEMTIME result = new SYSTEMTIME();
            result.wYear = (ushort)time.Year;
            result.wMonth = (ushort)time.Month;
            result.wDayOfWeek = (ushort)time.DayOfWeek;
            result.wDay = (ushort)time.Day;
            result.wHour = (ushort)time.Hour;
            result.wMinute = (ushort)time.Minute;
            result.wSecond = (ushort)time.Second;
            result.wMilliseconds = (ushort)time.Millisecond;
            return result;
        }

        public static implicit operator SYSTEMTIME(SystemTime time)
        {
            return time._value;
        }

        /// <summary>
        /// True when both name the same clock reading; wDayOfWeek is not compared.
        /// </summary>
        public static bool operator ==(SYSTEMTIME left, SystemTime right)
        {
            return left == right._value;
        }

        public static bool operator !=(SYSTEMTIME left, SystemTime right)
        {
            return !(left == right);
        }

        public override bool Equals(object obj)
        {
            if (obj is SystemTime)
            {
                return _value == (SystemTime)obj;
            }
            if (obj is SYSTEMTIME)
            {
                return (SYSTEMTIME)obj == this;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }
    }
}
