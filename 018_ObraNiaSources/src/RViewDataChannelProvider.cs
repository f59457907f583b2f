/*
 * Polls an RView recorder for alarm events over its own connection and passes each event it
 * receives to a render helper. The constructor clones the source's connection and sets it up for
 * the chosen event types and motion cameras. PollingTimerTick, an override of the base class's
 * polling step, repeats that setup whenever the connection is not logged in, then asks for one
 * event. The connection and the renderer, which is created on demand, are owned here and released
 * in Dispose.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Security.Permissions;
using Integral.Common.Utility;
using Integral.Rview;

namespace ObraNia.Sources
{
    class RViewDataChannelProvider : PollingDataProvider
    {
        private RViewConnection _connection;
        private DataChannelRenderHelper _renderer = null;

        protected RecorderEventType EventNotifications { get; set; }

        protected List<RViewCamera> MotionCameras { get; private set; }

        internal RViewDataChannelProvider(RviewDataChannel dataChannel, RenderParameter parameter,
            RecorderEventType eventNotifications, CameraCollection motionCameras)
            : base(dataChannel, parameter)
        {
            // Make a private copy of the connection for ourselves
            RViewSource source = (RViewSource)dataChannel.Source;
            // A clone keeps this provider's login and alarm settings apart from the source's own
            // connection.
            RViewConnection connection = source.CloneConnection();
            EventNotifications = eventNotifications;
            MotionCameras = new List<RViewCamera>();
            if( motionCameras != null )
            {
                // Only RViewCamera entries are kept and any other ICamera type is dropped
                // silently; a null collection leaves the list empty.
                foreach(ICamera camera in motionCameras)
                {
                    if (camera is RViewCamera)
                        MotionCameras.Add(camera as RViewCamera);
                }
            }
            
            RViewInvoke.RetValue retValue = connection.SetAlarmManagementConnection(EventNotifications, MotionCameras);
            // A nonzero return is treated as failure; the closed connection is still stored, so
            // the next tick retries the setup.
            if (retValue != 0)
            {
                connection.Close();
            }

            this._connection = connection;
        }

        protected override void PollingTimerTick()
        {
            DataTransactionItem polled = null;
            if (_connection != null)
            {
                // Any state other than LoggedIn leads to a full close and a fresh alarm-management
                // setup before the poll.
                if (_connection.ConnectionStatus != ConnectionState.LoggedIn)
                {
                    _connection.Close();

                    RViewInvoke.RetValue retValue = _connection.SetAlarmManagementConnection(EventNotifications, MotionCameras);
                    if ( retValue !=0 || (_connection.ConnectionStatus != ConnectionState.LoggedIn))
                    {
                        _connection.Close();
                    }
                }

                // At most one event is taken per tick, so a burst of events is drained over
                // several ticks.
                polled = _connection.PollForSingleEvent(this.DataChannel);
            }
            if (polled != null)
            {
                if (_renderer == null)
                {
                    // Built on the first event rather than in the constructor, so a channel that
                    // never receives an event never creates a renderer.
                    _renderer = DataChannelRenderHelper.GetRenderHelper(base.RenderInfo);
                }
                _renderer.Add(polled);
                _renderer.Select(polled);
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // During finalization only the base cleanup runs; the connection and renderer are left
            // alone.
            if (!disposing)
            {
                return;
            }
            if (_connection != null)
            {
                _connection.Dispose();
                _connection = null;
            }
            if (_renderer != null)
            {
                _renderer.Dispose();
                _renderer = null;
            }
        }
    }
}
