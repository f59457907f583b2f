/*
 * Turns one RemoteEvent reported by the native SDK into display text. The constructor stamps the
 * time, maps the event type to a word and the raw status number to a word for that type, then
 * joins both with the channel into Description. The static text mappers can also be called on
 * their own.
 */
using System;

namespace DXSharp.DX8100
{
    public class DX8100EventData : IEventData
    {
        /// <summary>
        /// Time is the moment this object is built, not a time carried by the event. RemoteEvent
        /// must be assigned first because Description reads ChannelNumber, and Type and Status must
        /// be set before Description is built. Example: an alarm event with status on for
        /// EventChannel 0 gives "Alarm On Channel 1".
        /// </summary>
        public DX8100EventData(RemoteEvent data)
        {
            this.RemoteEvent = data;
            Time = DateTime.Now;
            Type = GetEventText(data.EventType);
            Status = GetStatusText(data.EventType, data.Status);
            Description = string.Format("{0} {1} Channel {2}", Type, Status, ChannelNumber);
        }
        /// <summary>
        /// Returns a display word for each of the five listed event types and "Unknown" for any
        /// other value.
        /// </summary>
        public static string GetEventText(EventType eventType)
        {
            switch (eventType)
            {
                case EventType.DXSDK_EVENT_TYPE_ALARM:
                    return "Alarm";
                case EventType.DXSDK_EVENT_TYPE_RELAY:
                    return "Relay";
                case EventType.DXSDK_EVENT_TYPE_VLOSS:
                    return "Video Loss";
                case EventType.DXSDK_EVENT_TYPE_ATMPOS:
                    return "Transaction";
                case EventType.DXSDK_EVENT_TYPE_MOTION:
                    return "Motion";
                default:
                    return "Unknown";
            }
        }
        /// <summary>
        /// The raw status integer is cast to the status enum that belongs to the event type, and
        /// the overload for that enum picks the text. The cast does no range check, so a number
        /// with no named member ends up as "Unknown".
        /// </summary>
        public static string GetStatusText(EventType eventType, int status)
        {
            switch (eventType)
            {
                case EventType.DXSDK_EVENT_TYPE_ALARM:
                    return GetStatus((AlarmStatus)status);
                case EventType.DXSDK_EVENT_TYPE_RELAY:
                    return GetStatus((RelayStatus)status);
                case EventType.DXSDK_EVENT_TYPE_VLOSS:
                    return GetStatus((VideoLossStatus)status);
                case EventType.DXSDK_EVENT_TYPE_ATMPOS:
                    return GetStatus((AtmPosStatus)status);
                case EventType.DXSDK_EVENT_TYPE_MOTION:
                    return GetStatus((MotionStatus)status);
                default:
                    return "Unknown";
            }
        }
        public static string GetStatus(AlarmStatus status)
        {
            switch (status)
            {
                case AlarmStatus.DXSDK_EVENT_ALARM_OFF:
                    return "Off";
                case AlarmStatus.DXSDK_EVENT_ALARM_ON:
                    return "On";
                default:
                    return "Unknown";
            }
        }
        public static string GetStatus(RelayStatus status)
        {
            switch (status)
            {
                case RelayStatus.DXSDK_EVENT_RELAY_OFF:
                    return "Off";
                case RelayStatus.DXSDK_EVENT_RELAY_ON:
                    return "On";
                default:
                    return "Unknown";
            }
        }
        /// <summary>
        /// Video loss has four statuses: normal and low-level variants of occurring and recovering.
        /// </summary>
        public static string GetStatus(VideoLossStatus status)
        {
            switch (status)
            {
                case VideoLossStatus.DXSDK_EVENT_VLOSS_OCCURED:
                    return "Occured";
                case VideoLossStatus.DXSDK_EVENT_VLOSS_RECOVERY:
                    return "Recovered";
                case VideoLossStatus.DXSDK_EVENT_VLOSS_LOWLEVEL_OCCURED:
                    return "Low level";
                case VideoLossStatus.DXSDK_EVENT_VLOSS_LOWLEVEL_RECOVERY:
                    return "Low level recovery";
                default:
                    return "Unknown";
            }
        }
        public static string GetStatus(AtmPosStatus status)
        {
            switch (status)
            {
                case AtmPosStatus.DXSDK_EVENT_ATMPOS_TRANSACTION_END:
                    return "Complete";
                case AtmPosStatus.DXSDK_EVENT_ATMPOS_TRANSACTION_START:
                    return "Started";
                default:
                    return "Unknown";
            }
        }
        public static string GetStatus(MotionStatus status)
        {
            switch (status)
            {
                case MotionStatus.DXSDK_EVENT_MOTION_OCCURED:
                    return "Occurred";
                case MotionStatus.DXSDK_EVENT_MOTION_END:
                    return "Ended";
                default:
                    return "Unknown";
            }
        }
        public RemoteEvent RemoteEvent { get; protected set; }
        /// <summary>
        /// The SDK channel is zero-based and this property is one-based. The setter ignores what is
        /// assigned, so the value always follows RemoteEvent.
        /// </summary>
        public int ChannelNumber
        {
            // Example: EventChannel 0 reads as 1 and EventChannel 31 reads as 32.
            get { return RemoteEvent.EventChannel + 1; }
            set { /*N/A*/}
        }
        public DateTime Time { get; set; }
        public string Type { get; set; }
        public string Description { get; set; }
        public string Status { get; set; }
    }
}
