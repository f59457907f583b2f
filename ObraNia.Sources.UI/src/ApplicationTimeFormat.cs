using System;

namespace ObraNia.Sources.UI
{
    /// <summary>
    /// The clock the whole client shows times in (chosen on the settings form and kept in the local
    /// cache), and conversion of a time between the clocks. GMT is UTC; Local is this computer's
    /// zone; ServerTime is the recorder's local time, UTC plus the recorder's local time bias.
    /// Both (the overlay's two clocks) reads and writes as Local. A source with no recorder behind
    /// it has no clock of its own: its server time is this computer's local time.
    /// </summary>
    public static class ApplicationTimeFormat
    {
        private static ClientTimeFormat _selectedTimeFormat = ClientTimeFormat.Local;

        /// <summary>
        /// Raised after SelectedTimeFormat changes to another value.
        /// </summary>
        public static event EventHandler SelectedTimeFormatChanged;

        public static ClientTimeFormat SelectedTimeFormat
        {
            get { return _selectedTimeFormat; }
            set
            {
                if (_selectedTimeFormat == value)
                    return;
                _selectedTimeFormat = value;
                EventHandler handler = SelectedTimeFormatChanged;
                if (handler != null)
                    handler(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Converts a time of a stream's clock 'from' to the clock 'to'; the server clock is the
        /// recorder the stream comes from.
        /// </summary>
        public static DateTime ConvertTime(IStream stream, DateTime time, ClientTimeFormat from, ClientTimeFormat to)
        {
            return ConvertTime(stream != null ? stream.Source : null, time, from, to);
        }

        /// <summary>
        /// Converts a time of a source's clock 'from' to the clock 'to'.
        /// </summary>
        public static DateTime ConvertTime(ISource source, DateTime time, ClientTimeFormat from, ClientTimeFormat to)
        {
            IRecorder recorder = source as IRecorder;
            TimeSpan? serverBias = null;
            if (recorder != null && (from == ClientTimeFormat.ServerTime || to == ClientTimeFormat.ServerTime))
                serverBias = recorder.RecorderLocalTimeBias;
            return ConvertTime(time, from, to, serverBias, TimeZoneInfo.Local);
        }

        /// <summary>
        /// The conversion itself: through UTC, with the server's bias (null: no server clock, the
        /// local zone stands for it) and the local zone given. The kind of 'time' is not read.
        /// </summary>
        internal static DateTime ConvertTime(DateTime time, ClientTimeFormat from, ClientTimeFormat to, TimeSpan? serverBias, TimeZoneInfo local)
        {
            if (from == to)
                return time;

            DateTime utc;
            DateTime unspecified = DateTime.SpecifyKind(time, DateTimeKind.Unspecified);
            if (from == ClientTimeFormat.GMT)
                utc = unspecified;
            else if (from == ClientTimeFormat.ServerTime && serverBias.HasValue)
                utc = unspecified - serverBias.Value;
            else
                utc = TimeZoneInfo.ConvertTimeToUtc(unspecified, local);

            if (to == ClientTimeFormat.GMT)
                return DateTime.SpecifyKind(utc, DateTimeKind.Utc);
            if (to == ClientTimeFormat.ServerTime && serverBias.HasValue)
                return utc + serverBias.Value;
            return TimeZoneInfo.ConvertTimeFromUtc(utc, local);
        }
    }
}
