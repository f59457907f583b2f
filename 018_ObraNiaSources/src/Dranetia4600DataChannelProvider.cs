/*
 * Feeds events from a DX4600 recorder into the generic provider by passing the source connection's
 * DX4600System as the streaming system, and maps DX4600 system log and event log records to
 * recorder event types.
 */
namespace ObraNia.Sources
{
    using System.Collections.Generic;
    using System.Linq;
    using DXSharp;
    using DXSharp.DX4600;

    /// <summary>
    /// Adds DX4600-specific event classification and keeps only the Dranetia4600Camera entries of the
    /// motion filter.
    /// </summary>
    class Dranetia4600DataChannelProvider : DXDataChannelProvider
    {
        /// <summary>
        /// The channel's source must be a Dranetia4600Source, whose connection supplies both the
        /// event system and the Connection property.
        /// </summary>
        internal Dranetia4600DataChannelProvider(Dranetia4600DataChannel dataChannel, RenderParameter parameter, RecorderEventType eventNotifications, CameraCollection motionCameras) :
            base(dataChannel, parameter, eventNotifications, ((Dranetia4600Source)dataChannel.Source).Connection.Connection)
        {
            // A null filter yields an empty list, and entries of any other camera type are
            // dropped; e.g. a filter with two DX4600 cameras and one other camera keeps two.
            MotionCameras = motionCameras == null
                ? new List<Dranetia4600Camera>()
                : new List<Dranetia4600Camera>(from camera in motionCameras where camera is Dranetia4600Camera select camera as Dranetia4600Camera);
            Connection = ((Dranetia4600Source)dataChannel.Source).Connection;
        }

        protected override RecorderEventType GetEventType(IEventData data)
        {
            if (data is DX4600SystemLogData)
            {
                var sysData = data as DX4600SystemLogData;
                // Video loss codes carry the channel number in the low bits, which the enums leave
                // out.
                var logType = DX4600SystemLogData.GetLogTypeWithoutChannel(sysData.SystemLogItem, sysData.LogVersion);
                // Version 1 logs use the LogTypeMerged numbering and all other versions
                // LogTypeMergedOld; only video-loss and trigger-on codes are recognised in either.
                if (sysData.LogVersion == 1)
                {
                    var type = (LogTypeMerged)(int)logType;

                    switch (type)
                    {
                        case LogTypeMerged.LOG_VIDEOLOSS_DETECTED:
                            return RecorderEventType.VideoLoss;

                        case LogTypeMerged.LOG_TRIGGER_ON:
                            return RecorderEventType.Trigger;
                    }
                }
                else
                {
                    var type = (LogTypeMergedOld)(int)logType;

                    switch (type)
                    {
                        case LogTypeMergedOld.LOG_VIDEOLOSS_DETECTED:
                            return RecorderEventType.VideoLoss;

                        case LogTypeMergedOld.LOG_TRIGGER_ON:
                            return RecorderEventType.Trigger;
                    }
                }

            }
            else if (data is DX4600EventLogData)
            {
                var sysData = data as DX4600EventLogData;
                // Event log records map trigger, motion and alarm-in types; any other type, any
                // unmatched system log code and any other kind of event data fall through to the
                // base result, Unknown.
                switch (sysData.EventLogItem.EventType)
                {
                    case EventType.EVENT_TYPE_TRIGGER:
                        return RecorderEventType.Trigger;

                    case EventType.EVENT_TYPE_MOTION:
                        return RecorderEventType.Motion;

                    case EventType.EVENT_TYPE_ALARM_IN:
                        return RecorderEventType.HardAlarm;
                }
            }

            return base.GetEventType(data);
        }

        protected Dranetia4600Connection Connection { get; set; }

        public List<Dranetia4600Camera> MotionCameras { get; protected set; }
    }
}
