using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace ObraNia.Sources
{
    /// <summary>
    /// Contains the Volume information for an audio input
    /// </summary>
    [Serializable]
    public class AudioChannelInfo
    {
        /// <summary>
        /// The channel number
        /// </summary>
        public int Number;

        /// <summary>
        /// The channel name
        /// </summary>
        public string Name;

        /// <summary>
        /// Enable/Disable audio recording. 
        /// </summary>
        public AudioRecordOption RecordEnable;

        /// <summary>
        /// Enable/Disable live monitoring
        /// </summary>
        public bool LiveMonitorEnable;
    }

    /// <summary>
    /// Manages the soft-alarm description injection, an API feature (see "S_INJECT_DESCRIPTION" in API.pdf)
    /// </summary>
    internal class InjectionManager : IDisposable
    {
        /// <summary>
        /// One scheduled caption: shown at StartTime, then cleared once EndTime is reached.
        /// </summary>
        private class InjectionInfo
        {
            public RViewConnection.InjectSoftAlarmDescriptionInfo Info;
            public DateTime StartTime;
            public DateTime EndTime;
            public bool IsInjected;
        }

        /// <summary>
        /// Also the lock and Monitor object that wakes the worker thread on every change.
        /// </summary>
        private readonly List<InjectionInfo> InjectionList = new List<InjectionInfo>();

        public InjectionManager(RViewConnection con)
        {
            Connection = con;
        }

        /// <summary>
        /// Clearing InjectionThread makes the running worker see it is no longer current and exit;
        /// the pulse wakes it from any wait.
        /// </summary>
        public void Stop()
        {
            lock (InjectionList)
            {
                InjectionList.Clear();
                InjectionThread = null;
                Monitor.PulseAll(InjectionList);
            }
        }

        public void Inject(RViewConnection.InjectSoftAlarmDescriptionInfo info)
        {
            lock (InjectionList)
            {
                var item = new InjectionInfo
                {
                    Info = info,
                    StartTime = DateTime.Now.Add(info.BeginRecordDelay),
                    EndTime = DateTime.Now.Add(info.BeginRecordDelay).Add(TimeSpan.FromSeconds(2))
                };
                InjectionList.Add(item);

                // Only one worker runs at a time; it is started lazily on the first item after
                // idling.
                if (InjectionThread == null)
                {
                    InjectionThread = new Thread(RunInjectionThread);
                    InjectionThread.Start();
                }

                Monitor.PulseAll(InjectionList);
            }
        }

        /// <summary>
        /// Loops until stopped or idle for 5 seconds, then exits so a later Inject can start a new
        /// thread.
        /// </summary>
        private void RunInjectionThread()
        {
            try
            {
                while (true)
                {
                    lock (InjectionList)
                    {
                        // A replaced or stopped worker returns here, so a stale thread never
                        // processes items.
                        if (InjectionThread != Thread.CurrentThread)
                            return;
                        if (InjectionList.Count == 0)
                        {
                            Monitor.Wait(InjectionList, TimeSpan.FromSeconds(5));
                            if (InjectionList.Count == 0)
                                return;
                        }
                    }

                    ProcessNextInjection();
                }
            }
            finally
            {
                lock (InjectionList)
                {
                    if (InjectionThread == Thread.CurrentThread)
                    {
                        InjectionThread = null;
                    }
                }
            }
        }

        private void ProcessNextInjection()
        {
            InjectionInfo info;
            var now = DateTime.Now;
            lock (InjectionList)
            {

                // Takes the item whose next action (show or clear) is due earliest.
                info = InjectionList.OrderBy(item => item.IsInjected ? item.EndTime : item.StartTime).FirstOrDefault();

                if (info == null)
                    return;

                var scheduleTime = (info.IsInjected ? info.EndTime : info.StartTime);
                if (scheduleTime > now)
                {
                    // Waits until the action is due or the list changes, then returns so the
                    // choice is made again from fresh state.
                    Monitor.Wait(InjectionList, scheduleTime.Subtract(now));
                    return;
                }

                // An item being cleared is removed before the send, so it is handled only once.
                if (info.IsInjected)
                {
                    InjectionList.Remove(info);
                }
            }

            // Sent outside the lock so a slow connection does not block Inject or Stop.
            ProcessInjection(info);
            // Set after sending, so the same item's next pass sends the clear.
            info.IsInjected = true;
        }

        private void ProcessInjection(InjectionInfo info)
        {
            try
            {
                byte[] eventTextBoxBuffer;
                if (!info.IsInjected)
                {
                    Integral.SampleExtraData.INTEGRAL_EVENT_W_BOX eventTextBox = new Integral.SampleExtraData.INTEGRAL_EVENT_W_BOX();

                    string eventDescription = info.Info.Description;

                    eventTextBox.EventText = new char[256];
                    // Descriptions longer than 256 chars are truncated.
                    eventTextBox.TextLength = (uint)Math.Min(eventTextBox.EventText.Length, eventDescription.Length);
                    eventDescription.CopyTo(0, eventTextBox.EventText, 0, (int)eventTextBox.TextLength);
                    eventTextBoxBuffer = Integral.Common.Raw.Serialize(eventTextBox);
                }
                else
                {
                    // whole variable is dummy, used to stop the red box in Rview
                    eventTextBoxBuffer = new byte[] { 1 };
                }

                // send to all current cams in the event
                foreach (ICamera cam in info.Info.Cameras)
                {
                    Connection.InsertSampleExtraData(cam.Number, info.Info.Guid, !info.IsInjected,
                        -1, SampleExtraDataType.EventTextWithBox, eventTextBoxBuffer);
                }
            }
            catch (Exception)
            {
            }
        }

        private Thread InjectionThread
        {
            get;
            set;
        }

        protected RViewConnection Connection { get; set; }

        #region IDisposable Members

        public void Dispose()
        {
            Stop();
        }

        #endregion
    }

    /// <summary>
    /// Defines an association between an audiochannel and an overlay group channel.
    /// </summary>
    public class AudioAssociation : IAudioAssociation
    {
        private int mChannelNumber;
        private string mIPAddress;

        /// <summary>
        /// Gets or sets the <see cref="ICamera.Number"/> of this audio association.
        /// </summary>
        public int ChannelNumber
        {
            get { return mChannelNumber; }
            set { mChannelNumber = value; }
        }

        /// <summary>
        /// Gets or sets the IP address of this associated audio channel.
        /// </summary>
        public string IPAddress
        {
            get { return mIPAddress; }
            set { mIPAddress = value; }
        }
    }
    /// <summary>
    /// Contains information about a given camera when defining a record event for one or more cameras.
    /// </summary>
    public class RecordCameraInfo
    {
        /// <summary>
        /// Camera description for this camera in the event.
        /// </summary>
        public string Description;
        /// <summary>
        ///  Initial delay before beginning recording.
        /// </summary>
        public TimeSpan BeginRecordDelay;
        /// <summary>
        /// Recording duration.
        /// </summary>
        public TimeSpan Duration;
        /// <summary>
        /// Sets/Gets if the camera is part of an alarm.
        /// </summary>
        public bool Alarmed;
        /// <summary>
        /// Determines whether or not the system should generate an event when a manual record event is initiated.
        /// </summary>
        public bool GenerateEventOnManualRecord;
        /// <summary>
        /// Sets/Gets the recording speed for the camera.
        /// </summary>
        public RecordSpeed Speed;
        /// <summary>
        /// Determines whether or not the system should overlay the 'Description' value onto the video.
        /// </summary>
        public bool ShowDescriptionAsOverlay;
        /// <summary>
        /// Sets/Gets the number of seconds to record before the start of the alarm. Not supported by uncompressed storage.
        /// </summary>
        public TimeSpan PreAlarm = TimeSpan.MaxValue;
        /// <summary>
        /// Sets/Gets the number of seconds to record after the start of the alarm. Not supported by uncompressed storage.
        /// </summary>
        public TimeSpan PostAlarm = TimeSpan.MaxValue;
        /// <summary>
        /// A collection of cameras to record.
        /// </summary>
        public CameraCollection Cameras = new CameraCollection();
    }
}
