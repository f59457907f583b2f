/*
 * Holds the search criteria for alarms: kind, zone, severity, text match, time range and paging.
 * IsValid checks that a search is possible and also resets fields that do not apply to the chosen
 * kind. Equals and GetHashCode look only at StartTime and EndTime, so two filters are equal when
 * they cover the same range. Copy makes a snapshot with the same values.
 */
using System;
using System.Collections.Generic;

namespace Syraro.Alarms.Searcher
{
    /// <summary>
    /// Defines a filter class that is used specify which alarms are
    /// candidates to be retrieved.
    /// </summary>
    internal class AlarmFilter : IEqualityComparer<AlarmFilter>
    {
        #region Enumerations

        /// <summary>
        /// All is its own value, not Zone | System, so it is compared with == rather than tested as
        /// a bit.
        /// </summary>
        public enum Kind
        {
            Unknown = 0,
            Zone = 0x1,
            System = 0x2,
            All = 0x1000,
        }

        public enum Severity
        {
            Unknown = 0,
            Information = 0x1,
            Warning = 0x2,
            Critical = 0x4,
        }

        public enum TextFilter
        {
            Unknown = 0,
            Description = 0x1,
            AcknowledgeComment = 0x2,
            AcknowledgeUser = 0x4,
            /// <summary>
            /// Any is Description | AcknowledgeComment | AcknowledgeUser (1 + 2 + 4 = 7).
            /// </summary>
            Any = 0x7,
        }

        #endregion 

        #region Members
        public int _maxResults;
        private int _resultsOffset;
        #endregion 

        #region Properties
        public int ZoneId { get; set; }

        public Kind AlarmKind { get; set; }

        public Severity AlarmSeverity { get; set; }

        public TextFilter AlarmTextFilter { get; set; }

        public string Text { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        #endregion 

        #region Constructors

        /// <summary>
        /// A new filter fails IsValid until both times and a kind other than Unknown are set.
        /// int.MinValue marks that no zone is selected.
        /// </summary>
        public AlarmFilter()
        {
            AlarmSeverity = Severity.Unknown;
            AlarmKind = Kind.Unknown;
            ZoneId = int.MinValue;
            AlarmTextFilter = TextFilter.Unknown;
            StartTime = DateTime.MinValue;
            EndTime = DateTime.MinValue;
            Text = string.Empty;
            _maxResults = 200;
            _resultsOffset = 0;
        }
        #endregion 

        #region Methods
        /// <summary>
        /// The maximum number of query results.
        /// </summary>
        public int MaxResults
        {
           get
           {
              return _maxResults;
           }

           set
           {
              // Values below one become one, so 0 or -5 gives a page of one result.
              _maxResults = value < 1 ? 1 : value; 
           }
        }

        /// <summary>
        /// This is the offset to start the first result from.
        /// </summary>
        public int ResultsOffset
        {
           get
           {
              return _resultsOffset;
           }

           set
           {
              // Negative offsets become zero, which means no results are skipped.
              _resultsOffset = value < 0 ? 0 : value;
           }
        }

        /// <summary>
        /// Tests whether the filter containes sufficient 
        /// information to query the database.
        /// </summary>
        public bool IsValid
        {
            // This getter changes the filter: a System filter loses its ZoneId, a Zone filter
            // loses its severity, and an empty Text clears AlarmTextFilter. Checks stop at the
            // first failure, so later resets only happen when the earlier checks pass.
            get
            {
                bool valid = true;
                valid = valid && StartTime != DateTime.MinValue;
                valid = valid && EndTime != DateTime.MinValue;
                valid = valid && AlarmKind != Kind.Unknown;

                if (valid && AlarmKind == Kind.System)
                {
                    ZoneId = int.MinValue;
                    valid = valid && AlarmSeverity != Severity.Unknown;
                }

                if (valid && AlarmKind == Kind.Zone)
                {
                    AlarmSeverity = Severity.Unknown;
                    valid = valid && ZoneId != int.MinValue;
                }

                if (valid)
                {
                    if (!string.IsNullOrEmpty(Text))
                        valid = valid && AlarmTextFilter != TextFilter.Unknown;
                    else
                        AlarmTextFilter = TextFilter.Unknown;

                }

                return valid;
            }
        }

        /// <summary>
        /// Creates a new instance of an AlarmFilter with the 
        /// same values as this instance.
        /// </summary>
        /// <returns>A copy of this instance.</returns>
        public AlarmFilter Copy()
        {
            return new AlarmFilter
                       {
                           _maxResults =  _maxResults,
                           _resultsOffset = _resultsOffset,
                           AlarmKind = AlarmKind,
                           AlarmSeverity = AlarmSeverity,
                           AlarmTextFilter = AlarmTextFilter,
                           EndTime = EndTime,
                           MaxResults = MaxResults,
                           ResultsOffset = ResultsOffset,
                           StartTime = StartTime,
                           Text = Text,
                           ZoneId = ZoneId,
                       };
        }

        public override bool Equals(object obj)
        {
            if (!(obj is AlarmFilter)) return false;

            var other = obj  as AlarmFilter;

            // We only test for the start and end dates
            // to determine whether we will requery the database
            bool result = true;
            result = result && StartTime == other.StartTime;
            result = result && EndTime == other.EndTime;
            return result;
        }

        public override int GetHashCode()
        {
            // The hash uses the same two fields as Equals, so equal filters hash alike.
            return StartTime.GetHashCode() ^ EndTime.GetHashCode();
        }

        public bool Equals(AlarmFilter x, AlarmFilter y)
        {
            // Two nulls are equal, one null is not, and two non-null filters are compared with the
            // instance Equals, that is by time range only.
            if (x == null && y == null) return true;
            if (x == null && y != null) return false;
            if (x != null && y == null) return false;

            return x.Equals(y);
        }

        public int GetHashCode(AlarmFilter obj)
        {
            if (obj == null) return 0;
            return obj.GetHashCode();
        }
        #endregion 
    }
}
