using System;
using System.Collections.Generic;
using System.Linq;
using Integral.Common.Persistence;
using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using Syraro.Properties;

namespace Syraro.Tasks
{
    /// <summary>
    /// Starts or stops a manual recording of the live cameras in the selected cells. A recording
    /// runs on each recorder for the duration in the settings (minutes); running the task again
    /// on the same cameras before it ends stops it. Only users holding the manual record right
    /// on the recorder's system may record.
    /// </summary>
    class ManualRecordTask : ApplicationTaskBase
    {
        /// <summary>
        /// One manual recording started here: the session the recorder knows it by, and when it
        /// ends by itself.
        /// </summary>
        private class Session
        {
            public Guid Id;
            public HashSet<ICamera> Cameras;
            public DateTime EndsUtc;
        }

        private readonly Dictionary<IRecorder, Session> _sessions = new Dictionary<IRecorder, Session>();

        public ManualRecordTask()
        {
            Name = Resources.ManualRecord_Start_Name;
            Category = Resources.Category_TabItem;
            Description = Resources.ManualRecord_Description;
            Image = App.CreateImageSource("ManualRecord_Image.png");
        }

        protected override bool CanExecute(IntegralApplication application, IContextManager specificContext)
        {
            return GetRecordableCameras(application, specificContext).Count > 0;
        }

        protected override void OnExecute(IntegralApplication application)
        {
            int minutes = Math.Max(1, LocalCache.Instance.ManualRecordDuration);
            foreach (KeyValuePair<IRecorder, List<ICamera>> entry in GetRecordableCameras(application, null))
            {
                IRecorder recorder = entry.Key;
                Session session;
                if (_sessions.TryGetValue(recorder, out session))
                {
                    _sessions.Remove(recorder);
                    // A recording still running on these cameras is stopped; one that ended by
                    // itself or covers other cameras gives way to a new one.
                    if (session.EndsUtc > DateTime.UtcNow && entry.Value.All(session.Cameras.Contains))
                    {
                        recorder.StopRecording(session.Id);
                        continue;
                    }
                }

                RecordCameraInfo info = new RecordCameraInfo();
                info.Description = Resources.ManualRecord_Start_Name;
                info.Duration = TimeSpan.FromMinutes(minutes);
                info.GenerateEventOnManualRecord = true;
                info.Speed = RecordSpeed.Fast;
                foreach (ICamera camera in entry.Value)
                    info.Cameras.Add(camera);

                Guid id = Guid.NewGuid();
                // A non-zero answer is the recorder's error code: no recording was started.
                if (recorder.StartRecording(id, info) == 0)
                    _sessions[recorder] = new Session { Id = id, Cameras = new HashSet<ICamera>(entry.Value), EndsUtc = DateTime.UtcNow + info.Duration };
            }
        }

        /// <summary>
        /// The live cameras of the selected cells, by recorder, on recorders whose user may
        /// record manually. Recorded (seekable) streams are left out.
        /// </summary>
        private static Dictionary<IRecorder, List<ICamera>> GetRecordableCameras(IntegralApplication application, IContextManager specificContext)
        {
            Dictionary<IRecorder, List<ICamera>> cameras = new Dictionary<IRecorder, List<ICamera>>();
            IContextManager output = GetContextManager(CONTEXT_OUTPUT, application ?? App.IntegralApplication, specificContext);
            if (output == null)
                return cameras;

            foreach (RenderPanelItem item in GetSelectedItems<RenderPanelItem>(output))
            {
                if (item.Streams == null)
                    continue;
                foreach (ICamera camera in item.Streams.OfType<ICamera>())
                {
                    IRecorder recorder = camera.Source as IRecorder;
                    if (camera is ISeekableStream || recorder == null || !recorder.IsConnected)
                        continue;
                    IDVRSystem system = recorder.DVRSystem;
                    if (system == null || !system.UserRights.HasRight(system, UserRightList.ManualRecord))
                        continue;

                    List<ICamera> list;
                    if (!cameras.TryGetValue(recorder, out list))
                        cameras.Add(recorder, list = new List<ICamera>());
                    if (!list.Contains(camera))
                        list.Add(camera);
                }
            }
            return cameras;
        }
    }
}
