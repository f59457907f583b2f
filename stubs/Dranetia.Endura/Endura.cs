// Stands in for the general part of the Endura vendor's client library (namespace Dranetia.Endura):
// its trace helper, its recorder time type, and how a call that would reach the device fails.
// The device is never reached: see NotReachable.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Net;

namespace Dranetia.Endura
{
    public static class DebugUtility
    {
        public static void WriteLine(string message)
        {
            Trace.WriteLine(message);
        }

        public static void WriteLine(string format, params object[] args)
        {
            Trace.WriteLine(string.Format(format, args));
        }

        public static void WriteLine(Exception exception)
        {
            Trace.WriteLine(exception.ToString());
        }
    }

    /// <summary>
    /// A time on the recorder: made from a DateTime or from a UTC file time (a graph position),
    /// written and read in the services' text form (ISO 8601 with milliseconds).
    /// </summary>
    public class DranetiaEnduraTime : IComparable<DranetiaEnduraTime>
    {
        const string TextFormat = "yyyy-MM-dd'T'HH:mm:ss.fff";

        public DranetiaEnduraTime(DateTime time)
        {
            Time = time;
        }

        public DranetiaEnduraTime(long fileTimeUtc)
            : this(DateTime.FromFileTimeUtc(fileTimeUtc))
        {
        }

        public DateTime Time { get; private set; }

        public static DranetiaEnduraTime Parse(string text)
        {
            return new DranetiaEnduraTime(DateTime.ParseExact(text, TextFormat, CultureInfo.InvariantCulture));
        }

        public override string ToString()
        {
            return Time.ToString(TextFormat, CultureInfo.InvariantCulture);
        }

        public int CompareTo(DranetiaEnduraTime other)
        {
            return ReferenceEquals(other, null) ? 1 : Time.CompareTo(other.Time);
        }

        public override bool Equals(object obj)
        {
            return CompareTo(obj as DranetiaEnduraTime) == 0;
        }

        public override int GetHashCode()
        {
            return Time.GetHashCode();
        }

        static int Compare(DranetiaEnduraTime a, DranetiaEnduraTime b)
        {
            return ReferenceEquals(a, null) ? (ReferenceEquals(b, null) ? 0 : -1) : a.CompareTo(b);
        }

        public static bool operator ==(DranetiaEnduraTime a, DranetiaEnduraTime b) { return Compare(a, b) == 0; }
        public static bool operator !=(DranetiaEnduraTime a, DranetiaEnduraTime b) { return Compare(a, b) != 0; }
        public static bool operator <(DranetiaEnduraTime a, DranetiaEnduraTime b) { return Compare(a, b) < 0; }
        public static bool operator >(DranetiaEnduraTime a, DranetiaEnduraTime b) { return Compare(a, b) > 0; }
        public static bool operator <=(DranetiaEnduraTime a, DranetiaEnduraTime b) { return Compare(a, b) <= 0; }
        public static bool operator >=(DranetiaEnduraTime a, DranetiaEnduraTime b) { return Compare(a, b) >= 0; }
    }

    internal static class NotReachable
    {
        /// <summary>
        /// What every call that would reach the device throws: the device at the address is not
        /// reachable, as a web-service call to a host that does not answer.
        /// </summary>
        internal static WebException Device(string address)
        {
            return new WebException(string.Format("The Endura device at '{0}' is not reachable.", address),
                WebExceptionStatus.ConnectFailure);
        }
    }
}
