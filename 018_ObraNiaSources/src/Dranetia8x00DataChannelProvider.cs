/*
 * Turns DX8100 remote events into recorder events for one data channel, and turns DX8100 SDK
 * result codes into localized messages. The provider maps each SDK event type to a
 * RecorderEventType and adds an "Alarmed" value taken from the event status. Motion events get
 * extra handling. CreateDataValues stores the time of each open per type and channel in
 * PreviousEvents, returns null for a repeat open, and starts a one-second timer. The timer
 * callback raises a synthetic close for any entry left open for five seconds or more, and stops
 * itself once no entry is open. PreviousEvents is both that shared state and the lock between
 * event delivery and the timer thread, while Dranetia8x00Error maps each code to a resource string
 * with a fallback for unlisted values.
 */
using DXSharp;
using DX8100 = DXSharp.DX8100;
using ObraNia.Sources.Features.DirectShow;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
namespace ObraNia.Sources
{
    class Dranetia8x00DataChannelProvider : DXDataChannelProvider
    {
        /// <summary>
        /// The constructor requires dataChannel.Source to be a Dranetia8x00Source, because both
        /// `as` casts are dereferenced at once and any other source type throws
        /// NullReferenceException. The base receives the inner Connection of that source's
        /// Connection, while the Connection property below keeps the outer object.
        /// </summary>
        internal Dranetia8x00DataChannelProvider(Dranetia8x00DataChannel dataChannel, RenderParameter parameter, RecorderEventType eventNotifications, CameraCollection motionCameras)
            : base(dataChannel, parameter, eventNotifications, (dataChannel.Source as Dranetia8x00Source).Connection.Connection)
        {
            // Keeps only the cameras that are Dranetia8x00Camera; any other camera type in the
            // collection is dropped without error.
            MotionCameras = new List<Dranetia8x00Camera>(((from camera in motionCameras where camera is Dranetia8x00Camera select camera as ICamera)).Cast<Dranetia8x00Camera>());
            Connection = (dataChannel.Source as Dranetia8x00Source).Connection;
            // This must exist before any event arrives, since CreateDataValues and the timer
            // callback both lock on it.
            PreviousEvents = new Dictionary<string, DateTime>();
        }
        /// <summary>
        /// This timer drives OnEventTimerTick and is null whenever no motion entry is being
        /// watched. It is created only in CreateDataValues on an open motion event and cleared only
        /// by a tick that finds no open entry, both under the PreviousEvents lock.
        /// </summary>
        protected Timer EventTimer
        {
            get;
            set;
        }
        /// <summary>
        /// Holds the last open time per "type:channel" key, where DateTime.MinValue marks a key
        /// whose event is closed, so a key can be present yet count as closed. The dictionary
        /// instance is also the lock shared by every method that reads or writes it, including the
        /// timer thread.
        /// </summary>
        protected Dictionary<string, DateTime> PreviousEvents
        {
            get;
            private set;
        }
        /// <summary>
        /// The key is the enum's name, a colon and the channel; for example, motion on channel 3
        /// gives "DXSDK_EVENT_TYPE_MOTION:3". OnEventTimerTick splits on ':' and parses the first
        /// part back with Enum.Parse, so the two formats must stay in step.
        /// </summary>
        protected string CreateEventKey(DX8100.EventType type, int channel)
        {
            return string.Format("{0}:{1}", type, channel);
        }
        /// <summary>
        /// Returns DateTime.MinValue for a key never seen, because TryGetValue sets the out value
        /// to default(DateTime) on a miss and that equals MinValue. Callers therefore cannot tell a
        /// missing key from one reset to closed, and they treat both the same.
        /// </summary>
        protected DateTime GetLastEventTime(DX8100.EventType type, int channel)
        {
            lock(PreviousEvents)
            {
                DateTime lastEventTime = DateTime.MinValue;
                PreviousEvents.TryGetValue(CreateEventKey(type, channel), out lastEventTime);
                return lastEventTime;
            }
        }
        /// <summary>
        /// Overwrites any existing entry for the key: Remove on a missing key just returns false,
        /// and Add alone would throw ArgumentException on a duplicate. The lock is re-entrant, so
        /// CreateDataValues can call this while already holding it.
        /// </summary>
        protected void SetLastEventTime(DX8100.EventType type, int channel, DateTime time)
        {
            lock(PreviousEvents)
            {
                string key = CreateEventKey(type, channel);
                PreviousEvents.Remove(key);
                PreviousEvents.Add(key, time);
            }
        }
        /// <summary>
        /// Adds "Alarmed" to the base values for DX8100 events, "True" when Status is 1 and "False"
        /// otherwise; other event data passes through unchanged. For motion, an open that arrives
        /// while the same channel is already open returns null, so only the first open of a run
        /// carries values. Each such repeat still refreshes the stored time, which extends the
        /// five-second window.
        /// </summary>
        protected override Dictionary<string, string> CreateDataValues(IEventData data)
        {
            Dictionary<string, string> dataValues = base.CreateDataValues(data);
            if (!(data is DX8100.DX8100EventData))
            {
                return dataValues;
            }
            DX8100.DX8100EventData eventData = data as DX8100.DX8100EventData;
            // Status 1 counts as opened, and any other value counts as closed, including the 0
            // used by synthetic close events.
            bool opened = eventData.RemoteEvent.Status == 1;
            dataValues["Alarmed"] = opened.ToString();
            // The lock is held across the read, the update and the timer start, so the timer
            // thread cannot see or clear state between them.
            lock(PreviousEvents)
            {
                if (eventData.RemoteEvent.EventType == DX8100.EventType.DXSDK_EVENT_TYPE_MOTION)
                {
                    // This read must come before the write below, because the write replaces the
                    // value needed to detect a repeat open.
                    DateTime previousTime = GetLastEventTime(eventData.RemoteEvent.EventType, eventData.RemoteEvent.EventChannel);
                    // Trace: an open on channel 3 at 10:00:00 stores 10:00:00. Another open at
                    // 10:00:02 finds a non-MinValue previous time, stores 10:00:02 and returns
                    // null. A close then stores MinValue, so the next open is treated as new.
                    SetLastEventTime(eventData.RemoteEvent.EventType, eventData.RemoteEvent.EventChannel, opened ? DateTime.Now : DateTime.MinValue);
                    if (previousTime != DateTime.MinValue)
                    {
                        if (opened)
                        {
                            return null;
                        }
                    }
                    // One timer serves every channel, and only an open creates it, so a close
                    // never starts it.
                    if (EventTimer == null)
                    {
                        if (opened)
                        {
                            // System.Timers.Timer raises Elapsed every 1000 ms on a thread-pool
                            // thread here, so the callback runs alongside event delivery.
                            EventTimer = new Timer(1000);
                            EventTimer.Elapsed += OnEventTimerTick;
                            EventTimer.Start();
                        }
                    }
                }
            }
            return dataValues;
        }
        /// <summary>
        /// Runs once a second while EventTimer exists, and any entry with a non-MinValue time
        /// counts as open. Each entry open for at least 5 seconds gets a synthetic close queued, so
        /// with the 1-second period a close follows the last open after roughly 5 to 6 seconds.
        /// When no entry is open, the timer is stopped, disposed and cleared, and the next open in
        /// CreateDataValues creates a new one.
        /// </summary>
        protected void OnEventTimerTick(object sender, ElapsedEventArgs e)
        {
            List<Action> events = new List<Action>();
            lock(PreviousEvents)
            {
                // An Elapsed event can already be queued when an earlier tick disposes the timer,
                // so a tick that finds EventTimer cleared does nothing.
                if (EventTimer == null)
                {
                    return;
                }
                int processedEvents = 0;
                foreach(KeyValuePair<string, DateTime > pair in PreviousEvents)
                {
                    // Entries of every event type are scanned here, although only motion events
                    // write them in CreateDataValues.
                    if (pair.Value != DateTime.MinValue)
                    {
                        processedEvents++;
                        // Example: for an entry at 10:00:02, the tick at 10:00:06 sees 4 s and
                        // skips it, and the tick at 10:00:07 sees 5 s and queues the close. The
                        // entry keeps its time until a status-0 motion event passes through
                        // CreateDataValues, so it still counts as open on this tick.
                        if (DateTime.Now.Subtract(pair.Value) >= TimeSpan.FromSeconds(5))
                        {
                            // Rebuilds the type and channel from the key made by CreateEventKey; a
                            // key in any other shape would make Enum.Parse or int.Parse throw
                            // here.
                            string[] parts = pair.Key.Split(':');
                            DX8100.EventType type = (DX8100.EventType)(Enum.Parse(typeof(DX8100.EventType), parts[0]));
                            int channel = int.Parse(parts[1]);
                            // The type and channel are fresh locals in each iteration, so each
                            // delegate captures its own pair.
                            events.Add(delegate ()
                            {
                                DX8100.RemoteEvent closeEvent = new DX8100.RemoteEvent()
                                {
                                    EventChannel = channel,
                                    EventType = type,
                                    Status = 0
                                };
                                // Status 0 marks this as a close, so when it reaches
                                // CreateDataValues the stored time is reset to MinValue and
                                // "Alarmed" is "False".
                                OnEventReceived(this, new EventDataArgs(new DX8100.DX8100EventData(closeEvent)));
                            });
                        }
                    }
                }
                // processedEvents counts open entries, not queued closes, so a tick that queues
                // closes keeps the timer running. The timer stops on a later tick once those
                // entries read MinValue.
                if (processedEvents == 0)
                {
                    EventTimer.Stop();
                    EventTimer.Dispose();
                    EventTimer = null;
                }
            }
            // The closes run after the loop has ended and the lock is released. Run inside the
            // loop, a handler that changes PreviousEvents, as CreateDataValues does, would
            // invalidate the foreach enumerator. Raising events while holding the lock would also
            // block event delivery for as long as they take.
            foreach (Action action in events)
            {
                action();
            }
        }
        /// <summary>
        /// Maps the five DX8100 event types handled below to recorder types; any other DX8100 type,
        /// and any non-DX8100 data, falls through to the base mapping.
        /// </summary>
        protected override RecorderEventType GetEventType(IEventData data)
        {
            if (data is DX8100.DX8100EventData)
            {
                DX8100.DX8100EventData eventData = data as DX8100.DX8100EventData;
                switch (eventData.RemoteEvent.EventType)
                {
                    case DX8100.EventType.DXSDK_EVENT_TYPE_TRIGGER:
                        {
                            return RecorderEventType.Trigger;
                        }
                    case DX8100.EventType.DXSDK_EVENT_TYPE_ALARM:
                        {
                            return RecorderEventType.HardAlarm;
                        }
                    case DX8100.EventType.DXSDK_EVENT_TYPE_MANUAL:
                        {
                            return RecorderEventType.Manual;
                        }
                    case DX8100.EventType.DXSDK_EVENT_TYPE_MOTION:
                        {
                            return RecorderEventType.Motion;
                        }
                    case DX8100.EventType.DXSDK_EVENT_TYPE_VLOSS:
                        {
                            return RecorderEventType.VideoLoss;
                        }
                }
            }
            return base.GetEventType(data);
        }
        /// <summary>
        /// Holds the outer Dranetia8x00Connection of the source, whereas the base class was given
        /// its inner Connection.
        /// </summary>
        protected Dranetia8x00Connection Connection
        {
            get;
            set;
        }
        /// <summary>
        /// Contains only the Dranetia8x00Camera instances from the collection passed to the
        /// constructor, in their original order.
        /// </summary>
        public List<Dranetia8x00Camera> MotionCameras
        {
            get;
            protected set;
        }
    }
    /// <summary>
    /// Static helper keyed on DX8100 SDK result and socket-status codes.
    /// </summary>
    static class Dranetia8x00Error
    {
        /// <summary>
        /// Every value is the SDK's numeric code, set explicitly, so members can be listed out of
        /// numeric order. A raw SDK int becomes a Code by a plain cast, and a value with no member
        /// still reaches Decode's default case.
        /// </summary>
        public enum Code
        {
            DXSDK_VCODEC_RTN_SUCCESS = 0,
            DXSDK_SOCKET_STATUS_SOCKET_NOT_FOUND = 1,
            DXSDK_SOCKET_STATUS_IDLE = 2,
            DXSDK_SOCKET_STATUS_CONNECTING = 3,
            DXSDK_SOCKET_STATUS_SYNC_FAILED = 4,
            DXSDK_SOCKET_STATUS_CONNECT_FAILED = 5,
            DXSDK_SOCKET_STATUS_OVER_CONNECTION = 6,
            DXSDK_SOCKET_STATUS_LOGIN_FAILED = 7,
            DXSDK_SOCKET_STATUS_CONNECTED = 8,
            DXSDK_SOCKET_STATUS_CLOSING = 9,
            DXSDK_SOCKET_STATUS_CLOSED = 16,
            DXSDK_SOCKET_STATUS_DISCONNECT_BY_PEER = 17,
            DXSDK_VCODEC_RTN_ERR_DE_ENGINE_NOTMATCH = 8193,
            DXSDK_VCODEC_RTN_ERR_DE_DECODEMANAGER_NOTCREATE = 8194,
            DXSDK_VCODEC_RTN_ERR_DE_INITDECOMPRESS = 8209,
            DXSDK_VCODEC_RTN_ERR_DE_DECOMPRESSFAIL = 8210,
            DXSDK_HANDLE_NOT_FOUND = 4096,
            DXSDK_CONNECT_SOCKET_ERROR = 4097,
            DXSDK_SOCKET_INIT_FAIL = 4098,
            DXSDK_ADDRESS_INVALID = 4099,
            DXSDK_SOCKET_EVENT_SET_ERR = 4100,
            DXSDK_SOCKET_UNABLE = 4101,
            DXSDK_SOCKET_QUEUE_FULL = 4102,
            DXSDK_SOCKET_INVALID_PACKET = 4103,
            DXSDK_SOCKET_NOT_ONLINE = 4104,
            DXSDK_WORK_THREAD_RUN_FAILED = 4105,
            DXSDK_WORK_THREAD_RUN = 4112,
            DXSDK_LIVEMOD_INVALD_NETAPP_PTR = 8195,
            DXSDK_LIVEMOD_NOW_RUNING = 8196,
            DXSDK_LIVEMOD_CAMERA_MNG_INVALID = 8197,
            DXSDK_PTZ_DISABLE = 8200,
            DXSDK_CAMERA_DISABLE = 8201,
            DXSDK_CAMERA_INTF_OVERCH = 8202,
            DXSDK_SEARCH_CH_NOT_SET = 8448,
            DXSDK_SEARCH_MOD_NOT_FOUND = 8449,
            DXSDK_SEARCH_MOD_NOW_RUNNING = 8450,
            DXSDK_SEARCH_MOD_CAM_NULL = 8451,
            DXSDK_SEARCH_MOD_CALLBACK_NOT = 8452,
            DXSDK_SEARCH_MOD_NOT_INS = 8453,
            DXSDK_SEARCH_MOD_LOADER_FAIL = 8454,
            DXSDK_SEARCH_MOD_FAIL = 8455,
            DXSDK_PTZ_INVALID_SPEED_VALUE = 8456,
            DXSDK_SEARCH_ITEM_NOT_FOUND = 8480,
            DXSDK_SEARCH_ITEM_FOUNDED_BUT_OVER_SEARCH_TIMEOUT = 8481,
            DXSDK_SEARCH_ITEM_FAILED = 8482,
            DXSDK_SEARCH_BLOCK_ENDED = 8483,
            DXSDK_SEARCH_MOD_ID_LIST_IS_FULL = 8528,
            DXSDK_SEARCH_MOD_ALLOC_ERROR = 8529,
            DXSDK_SEARCH_MOD_ID_IS_NOT_CREATED = 8530,
            DXSDK_SEARCH_MOD_SEARCHID_CREATE_FAILED = 8531,
            DXSDK_USER_RESTRICTED = 8705,
            DXSDK_USER_LOGIN_FAILED = 8706,
            DXSDK_EXPORT_MOD_FAIL = 8961,
            DXSDK_EXPORT_MOD_EXPORTING = 8962,
            DXSDK_EXPORT_MOD_CH_RANGE = 8963,
            DXSDK_EVENTLIST_NOT_LOADED = 9217,
            DXSDK_EVENTLIST_ITEM_NOT_FOUND = 9218,
            DXSDK_UNKNWON_SYSTEM_ERROR = 12288,
            DXSDK_INSTANT_LOCK_FAILED = 12289,
            DXSDK_INSTANT_FPS_SET_ERROR = 12290,
            DXSDK_INSTANT_DATA_LOAD_FAIL = 12291,
            DXSDK_VERSION_OPERATION_DOES_NOT_SUPPORT = 16385,
            DXSDK_VERSION_OPERATION_VIDEOLOSS_EVENT_DOES_NOT_SUPPORT = 16386,
            DXSDK_VERSION_OPERATION_ATMPOS_EVENT_DOES_NOT_SUPPORT = 16387,
            DXSDK_VERSION_OPERATION_ATMPOS_DOES_NOT_SUPPORT = 16388,
            DXSDK_VERSION_OPERATION_MOTION_EVENT_DOES_NOT_SUPPORT = 16389,
            DXSDK_INVALIDCHANNEL = 20480,
            DXSDK_INVALID_PARAMETER = 24576,
            DXSDK_UNKNOWN = 1337,
        }
        /// <summary>
        /// Returns the resource string whose name ends in the code's numeric value; for example,
        /// DXSDK_HANDLE_NOT_FOUND (4096) gives DXError_4096. Every named member except
        /// DXSDK_UNKNOWN has its own case, and DXSDK_UNKNOWN and any undefined value cast to Code
        /// fall to the default.
        /// </summary>
        public static string Decode(Code errorCode)
        {
            string error = string.Empty;
            switch (errorCode)
            {
                case Code.DXSDK_VCODEC_RTN_SUCCESS:
                    {
                        error = error = Properties.Resources.DXError_0;
                        break;
                    }
                case Code.DXSDK_SOCKET_STATUS_SOCKET_NOT_FOUND:
                    {
                        error = error = Properties.Resources.DXError_1;
                        break;
                    }
                case Code.DXSDK_SOCKET_STATUS_IDLE:
                    {
                        error = Properties.Resources.DXError_2;
                        break;
                    }
                case Code.DXSDK_SOCKET_STATUS_CONNECTING:
                    {
                        error = Properties.Resources.DXError_3;
                        break;
                    }
                case Code.DXSDK_SOCKET_STATUS_SYNC_FAILED:
                    {
                        error = Properties.Resources.DXError_4;
                        break;
                    }
                case Code.DXSDK_SOCKET_STATUS_CONNECT_FAILED:
                    {
                        error = Properties.Resources.DXError_5;
                        break;
                    }
                case Code.DXSDK_SOCKET_STATUS_OVER_CONNECTION:
                    {
                        error = Properties.Resources.DXError_6;
                        break;
                    }
                case Code.DXSDK_SOCKET_STATUS_LOGIN_FAILED:
                    {
                        error = Properties.Resources.DXError_7;
                        break;
                    }
                case Code.DXSDK_SOCKET_STATUS_CONNECTED:
                    {
                        error = Properties.Resources.DXError_8;
                        break;
                    }
                case Code.DXSDK_SOCKET_STATUS_CLOSING:
                    {
                        error = Properties.Resources.DXError_9;
                        break;
                    }
                case Code.DXSDK_SOCKET_STATUS_CLOSED:
                    {
                        error = Properties.Resources.DXError_16;
                        break;
                    }
                case Code.DXSDK_SOCKET_STATUS_DISCONNECT_BY_PEER:
                    {
                        error = Properties.Resources.DXError_17;
                        break;
                    }
                case Code.DXSDK_VCODEC_RTN_ERR_DE_ENGINE_NOTMATCH:
                    {
                        error = Properties.Resources.DXError_8193;
                        break;
                    }
                case Code.DXSDK_VCODEC_RTN_ERR_DE_DECODEMANAGER_NOTCREATE:
                    {
                        error = Properties.Resources.DXError_8194;
                        break;
                    }
                case Code.DXSDK_VCODEC_RTN_ERR_DE_INITDECOMPRESS:
                    {
                        error = Properties.Resources.DXError_8209;
                        break;
                    }
                case Code.DXSDK_VCODEC_RTN_ERR_DE_DECOMPRESSFAIL:
                    {
                        error = Properties.Resources.DXError_8210;
                        break;
                    }
                case Code.DXSDK_HANDLE_NOT_FOUND:
                    {
                        error = Properties.Resources.DXError_4096;
                        break;
                    }
                case Code.DXSDK_CONNECT_SOCKET_ERROR:
                    {
                        error = Properties.Resources.DXError_4097;
                        break;
                    }
                case Code.DXSDK_SOCKET_INIT_FAIL:
                    {
                        error = Properties.Resources.DXError_4098;
                        break;
                    }
                case Code.DXSDK_ADDRESS_INVALID:
                    {
                        error = Properties.Resources.DXError_4099;
                        break;
                    }
                case Code.DXSDK_SOCKET_EVENT_SET_ERR:
                    {
                        error = Properties.Resources.DXError_4100;
                        break;
                    }
                case Code.DXSDK_SOCKET_UNABLE:
                    {
                        error = Properties.Resources.DXError_4101;
                        break;
                    }
                case Code.DXSDK_SOCKET_QUEUE_FULL:
                    {
                        error = Properties.Resources.DXError_4102;
                        break;
                    }
                case Code.DXSDK_SOCKET_INVALID_PACKET:
                    {
                        error = Properties.Resources.DXError_4103;
                        break;
                    }
                // This is the only case that joins two messages: the not-online text, a comma, and
                // then the DXError_7 text also used for DXSDK_SOCKET_STATUS_LOGIN_FAILED.
                case Code.DXSDK_SOCKET_NOT_ONLINE:
                    {
                        error = Properties.Resources.DXError_4104;
                        error = string.Format("{0}, {1}", error, Properties.Resources.DXError_7);
                        break;
                    }
                case Code.DXSDK_WORK_THREAD_RUN_FAILED:
                    {
                        error = Properties.Resources.DXError_4105;
                        break;
                    }
                case Code.DXSDK_WORK_THREAD_RUN:
                    {
                        error = Properties.Resources.DXError_4112;
                        break;
                    }
                case Code.DXSDK_LIVEMOD_INVALD_NETAPP_PTR:
                    {
                        error = Properties.Resources.DXError_8195;
                        break;
                    }
                case Code.DXSDK_LIVEMOD_NOW_RUNING:
                    {
                        error = Properties.Resources.DXError_8196;
                        break;
                    }
                case Code.DXSDK_LIVEMOD_CAMERA_MNG_INVALID:
                    {
                        error = Properties.Resources.DXError_8197;
                        break;
                    }
                case Code.DXSDK_PTZ_DISABLE:
                    {
                        error = Properties.Resources.DXError_8200;
                        break;
                    }
                case Code.DXSDK_CAMERA_DISABLE:
                    {
                        error = Properties.Resources.DXError_8201;
                        break;
                    }
                case Code.DXSDK_CAMERA_INTF_OVERCH:
                    {
                        error = Properties.Resources.DXError_8202;
                        break;
                    }
                case Code.DXSDK_SEARCH_CH_NOT_SET:
                    {
                        error = Properties.Resources.DXError_8448;
                        break;
                    }
                case Code.DXSDK_SEARCH_MOD_NOT_FOUND:
                    {
                        error = Properties.Resources.DXError_8449;
                        break;
                    }
                case Code.DXSDK_SEARCH_MOD_NOW_RUNNING:
                    {
                        error = Properties.Resources.DXError_8450;
                        break;
                    }
                case Code.DXSDK_SEARCH_MOD_CAM_NULL:
                    {
                        error = Properties.Resources.DXError_8451;
                        break;
                    }
                case Code.DXSDK_SEARCH_MOD_CALLBACK_NOT:
                    {
                        error = Properties.Resources.DXError_8452;
                        break;
                    }
                case Code.DXSDK_SEARCH_MOD_NOT_INS:
                    {
                        error = Properties.Resources.DXError_8453;
                        break;
                    }
                case Code.DXSDK_SEARCH_MOD_LOADER_FAIL:
                    {
                        error = Properties.Resources.DXError_8454;
                        break;
                    }
                case Code.DXSDK_SEARCH_MOD_FAIL:
                    {
                        error = Properties.Resources.DXError_8455;
                        break;
                    }
                case Code.DXSDK_PTZ_INVALID_SPEED_VALUE:
                    {
                        error = Properties.Resources.DXError_8456;
                        break;
                    }
                case Code.DXSDK_SEARCH_ITEM_NOT_FOUND:
                    {
                        error = Properties.Resources.DXError_8480;
                        break;
                    }
                case Code.DXSDK_SEARCH_ITEM_FOUNDED_BUT_OVER_SEARCH_TIMEOUT:
                    {
                        error = Properties.Resources.DXError_8481;
                        break;
                    }
                case Code.DXSDK_SEARCH_ITEM_FAILED:
                    {
                        error = Properties.Resources.DXError_8482;
                        break;
                    }
                case Code.DXSDK_SEARCH_BLOCK_ENDED:
                    {
                        error = Properties.Resources.DXError_8483;
                        break;
                    }
                case Code.DXSDK_SEARCH_MOD_ID_LIST_IS_FULL:
                    {
                        error = Properties.Resources.DXError_8528;
                        break;
                    }
                case Code.DXSDK_SEARCH_MOD_ALLOC_ERROR:
                    {
                        error = Properties.Resources.DXError_8529;
                        break;
                    }
                case Code.DXSDK_SEARCH_MOD_ID_IS_NOT_CREATED:
                    {
                        error = Properties.Resources.DXError_8530;
                        break;
                    }
                case Code.DXSDK_SEARCH_MOD_SEARCHID_CREATE_FAILED:
                    {
                        error = Properties.Resources.DXError_8531;
                        break;
                    }
                case Code.DXSDK_USER_RESTRICTED:
                    {
                        error = Properties.Resources.DXError_8705;
                        break;
                    }
                case Code.DXSDK_USER_LOGIN_FAILED:
                    {
                        error = Properties.Resources.DXError_8706;
                        break;
                    }
                case Code.DXSDK_EXPORT_MOD_FAIL:
                    {
                        error = Properties.Resources.DXError_8961;
                        break;
                    }
                case Code.DXSDK_EXPORT_MOD_EXPORTING:
                    {
                        error = Properties.Resources.DXError_8962;
                        break;
                    }
                case Code.DXSDK_EXPORT_MOD_CH_RANGE:
                    {
                        error = Properties.Resources.DXError_8963;
                        break;
                    }
                case Code.DXSDK_EVENTLIST_NOT_LOADED:
                    {
                        error = Properties.Resources.DXError_9217;
                        break;
                    }
                case Code.DXSDK_EVENTLIST_ITEM_NOT_FOUND:
                    {
                        error = Properties.Resources.DXError_9218;
                        break;
                    }
                case Code.DXSDK_UNKNWON_SYSTEM_ERROR:
                    {
                        error = Properties.Resources.DXError_12288;
                        break;
                    }
                case Code.DXSDK_INSTANT_LOCK_FAILED:
                    {
                        error = Properties.Resources.DXError_12289;
                        break;
                    }
                case Code.DXSDK_INSTANT_FPS_SET_ERROR:
                    {
                        error = Properties.Resources.DXError_12290;
                        break;
                    }
                case Code.DXSDK_INSTANT_DATA_LOAD_FAIL:
                    {
                        error = Properties.Resources.DXError_12291;
                        break;
                    }
                case Code.DXSDK_VERSION_OPERATION_DOES_NOT_SUPPORT:
                    {
                        error = Properties.Resources.DXError_16385;
                        break;
                    }
                case Code.DXSDK_VERSION_OPERATION_VIDEOLOSS_EVENT_DOES_NOT_SUPPORT:
                    {
                        error = Properties.Resources.DXError_16386;
                        break;
                    }
                case Code.DXSDK_VERSION_OPERATION_ATMPOS_EVENT_DOES_NOT_SUPPORT:
                    {
                        error = Properties.Resources.DXError_16387;
                        break;
                    }
                case Code.DXSDK_VERSION_OPERATION_ATMPOS_DOES_NOT_SUPPORT:
                    {
                        error = Properties.Resources.DXError_16388;
                        break;
                    }
                case Code.DXSDK_VERSION_OPERATION_MOTION_EVENT_DOES_NOT_SUPPORT:
                    {
                        error = Properties.Resources.DXError_16389;
                        break;
                    }
                case Code.DXSDK_INVALIDCHANNEL:
                    {
                        error = Properties.Resources.DXError_20480;
                        break;
                    }
                case Code.DXSDK_INVALID_PARAMETER:
                    {
                        error = Properties.Resources.DXError_24576;
                        break;
                    }
                // Covers DXSDK_UNKNOWN and any integer with no Code member, so the initial empty
                // string is overwritten on every path.
                default:
                    {
                        error = Properties.Resources.DXError_1337;
                        break;
                    }
            }
            return error;
        }
    }
}
