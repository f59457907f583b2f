using System;
using ObraNia.Sources;
using ObraNia.Sources.UI;

namespace Syraro
{
    /// <summary>
    /// One row of the alarm page: an alarm reported by a recorder's data channel (AlarmCollection)
    /// or polled from a DS system's database (DSMessages). Start and end are GMT; the Display
    /// times and TimeString are in the clock the client shows. Two items with the same EventID are
    /// the same alarm, so an end event replaces the row of its start.
    /// </summary>
    public class AlarmListItem
    {
        public AlarmListItem()
        {
            AllowClear = true;
        }

        public string EventID { get; set; }
        public DateTime StartTime { get; set; }
        /// <summary>
        /// Null while the alarm is still active.
        /// </summary>
        public DateTime? EndTime { get; set; }
        public string EventType { get; set; }
        public ISource Source { get; set; }
        public string CameraName { get; set; }
        public string AlarmName { get; set; }
        public string Description { get; set; }
        public string FrameCount { get; set; }
        /// <summary>
        /// Marked as a real or false alarm (JPEG export).
        /// </summary>
        public bool ItemMarked { get; set; }
        public bool AllowClear { get; set; }
        /// <summary>
        /// Acknowledged on the recorder already (by another client).
        /// </summary>
        public bool AlreadyCleared { get; set; }
        public string Note { get; set; }

        public bool NoteExists
        {
            get { return !string.IsNullOrEmpty(Note); }
        }

        /// <summary>
        /// The recorder system the alarm's source belongs to; null for a source that is no recorder.
        /// </summary>
        public IDVRSystem System
        {
            get
            {
                IRecorder recorder = Source as IRecorder;
                return recorder != null ? recorder.DVRSystem : null;
            }
        }

        /// <summary>
        /// The source's camera of this name, or null.
        /// </summary>
        public ICamera Camera
        {
            get { return Source != null && CameraName != null ? Source.Cameras.FindByName(CameraName) : null; }
        }

        /// <summary>
        /// The source's stream of this camera name, or null.
        /// </summary>
        public IStream Stream
        {
            get { return Source != null && CameraName != null ? Source.Streams.FindByName(CameraName) : null; }
        }

        public DateTime DisplayStartTime
        {
            get { return ToDisplayTime(StartTime); }
        }

        public DateTime? DisplayEndTime
        {
            get { return EndTime.HasValue ? ToDisplayTime(EndTime.Value) : (DateTime?)null; }
        }

        /// <summary>
        /// The Time column: "start - end", or the start alone while the alarm is active or when it
        /// has no duration.
        /// </summary>
        public string TimeString
        {
            get
            {
                if (!EndTime.HasValue || EndTime.Value == StartTime)
                    return DisplayStartTime.ToString();
                return DisplayStartTime + " - " + DisplayEndTime.Value;
            }
        }

        private DateTime ToDisplayTime(DateTime gmt)
        {
            return ApplicationTimeFormat.ConvertTime(Source, gmt, ClientTimeFormat.GMT, ApplicationTimeFormat.SelectedTimeFormat);
        }

        public override bool Equals(object obj)
        {
            AlarmListItem other = obj as AlarmListItem;
            return other != null && other.EventID == EventID;
        }

        public override int GetHashCode()
        {
            return EventID != null ? EventID.GetHashCode() : 0;
        }
    }

    /// <summary>
    /// A zone alarm read from a DS system's event archive.
    /// </summary>
    public class ZoneAlarmItem : AlarmListItem
    {
        /// <summary>
        /// The end time the recorder gave; EndTime is null while a restoration is awaited.
        /// </summary>
        public DateTime OriginalEndTime { get; set; }
        /// <summary>
        /// The zone reports its restoration: the alarm stays active until the recorder ends it.
        /// </summary>
        public bool ReportRestoration { get; set; }
    }

    /// <summary>
    /// An error message read from a DS system's error log.
    /// </summary>
    public class DSErrorAlarmitem : AlarmListItem
    {
    }
}
