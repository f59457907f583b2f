/*
 * Turns events raised by a streaming system into data transaction items for one data channel.
 * Start attaches OnEventReceived to the system's EventReceived event and starts delivery. Each
 * event is converted by CreateDataValues into a string dictionary, wrapped with its UTC time and
 * this machine's time-zone biases, and handed to a render helper. Subclasses refine the result by
 * overriding GetEventType or CreateDataValues, and Stop or Dispose detaches the handler again.
 */
namespace ObraNia.Sources
{
    using System;
    using System.Collections.Generic;
    using DXSharp;

    class DXDataChannelProvider : EventingDataProvider
    {
        internal DXDataChannelProvider(DataChannel dataChannel, RenderParameter parameter, RecorderEventType eventNotifications, StreamingSystemBase dxSystem) :
            base(dataChannel, parameter)
        {
            EventNotifications = eventNotifications;
            DXSystem = dxSystem;
        }

        public override void Start()
        {
            // Removing a handler that is not attached does nothing, so calling Start twice still
            // leaves one subscription and each event is added once.
            DXSystem.EventReceived -= new EventHandler<EventDataArgs>(OnEventReceived);
            DXSystem.EventReceived += new EventHandler<EventDataArgs>(OnEventReceived);
            DXSystem.StartReceivingEvents();
        }

        public override void Stop()
        {
            DXSystem.EventReceived -= new EventHandler<EventDataArgs>(OnEventReceived);
            DXSystem.StopReceivingEvents();
        }

        protected virtual void OnEventReceived(object sender, EventDataArgs e)
        {
            Dictionary<string, string> values = CreateDataValues(e.EventData);
            // A null dictionary from an override drops the event; the base implementation never
            // returns null.
            if (values != null)
            {
                DataTransactionItem item = new DataTransactionItem(this.DataChannel, 0L, e.EventData.Time.ToUniversalTime(),
                    GetDaylightBias(), GetStandardBias(), e.EventData.Description, false, values);
                AddItem(item);
            }
        }

        protected virtual Dictionary<string, string> CreateDataValues(IEventData data)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();

            // Cameras are matched by the event's channel number; with no match the CameraName key
            // is left out rather than set empty.
            ICamera camera = this.DataChannel.Source.Cameras.FindByNumber(data.ChannelNumber);
            if (camera != null)
            {
                values["CameraName"] = camera.Name;
            }

            values["FrameCount"] = "";
            values["StartTime"] = data.Time.ToUniversalTime().ToString();
            values["EndTime"] = data.Time.ToUniversalTime().ToString();
            values["IsActive"] = bool.FalseString;
            values["DataSize"] = "0";
            // The source must implement IRecorder here. N0 formats the bias minutes with no
            // decimals and culture group separators, e.g. -300.0 becomes "-300".
            values["Bias"] = (this.DataChannel.Source as IRecorder).RecorderLocalTimeBias.TotalMinutes.ToString("N0");
            values["Alarmed"] = bool.FalseString;
            values["RecorderEventType"] = GetEventType(data).ToString();
            values["StandardBias"] = GetStandardBias().ToString();
            values["DaylightBias"] = GetDaylightBias().ToString();
            // Reflects whether daylight saving is in effect on this machine now, not at the time
            // of the event.
            values["DaylightSavingsActive"] = DateTime.Now.IsDaylightSavingTime() ? bool.TrueString : bool.FalseString;
            values["EventID"] = "0";
            values["AlarmNumber"] = "0";
            values["AlarmName"] = data.Type;

            return values;
        }

        protected virtual RecorderEventType GetEventType(IEventData data)
        {
            return RecorderEventType.Unknown;
        }

        protected virtual int GetStandardBias()
        {
            // Both biases come from this machine's zone for the current year: with a one-hour
            // daylight shift Delta is 60 minutes, so the standard bias is -60 and the daylight
            // bias 60; zones without daylight saving give 0 for both.
            return (int)(TimeZoneInfo.Local.SupportsDaylightSavingTime
                ? TimeZone.CurrentTimeZone.GetDaylightChanges(DateTime.Now.Year).Delta.TotalMinutes * -1d
                : 0d);
        }

        protected virtual int GetDaylightBias()
        {
            return (int)(TimeZoneInfo.Local.SupportsDaylightSavingTime
                ? TimeZone.CurrentTimeZone.GetDaylightChanges(DateTime.Now.Year).Delta.TotalMinutes
                : 0d);
        }

        protected virtual void AddItem(DataTransactionItem item)
        {
            if (item != null)
            {
                // The render helper is created from RenderInfo on the first item and kept in
                // Renderer until Dispose releases it.
                if (Renderer == null)
                {
                    Renderer = DataChannelRenderHelper.GetRenderHelper(RenderInfo);
                }

                Renderer.Add(item);
                Renderer.Select(item);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (Renderer != null)
                {
                    Renderer.Dispose();
                    Renderer = null;
                }

                Stop();
            }

            base.Dispose(disposing);
        }

        public RecorderEventType EventNotifications { get; protected set; }

        protected DataChannelRenderHelper Renderer { get; set; }

        protected StreamingSystemBase DXSystem { get; private set; }
    }
}
