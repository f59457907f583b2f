/*
 * Wraps a DS recorder connection so that callers can subscribe to its alarm, motion, video-loss
 * and other events directly on the system object. Opening the connection builds a
 * DataTransactionManager, hooks each of its nine events to a private handler and registers this
 * system with it. Each handler re-raises the matching public event through DoEvent. Closing or
 * disposing unhooks and disposes the manager, so the manager exists only between OnOpen and
 * OnClose or Dispose.
 */
using System;


using DSEntities;
using GardaRia.ServiceReferences;

namespace ObraNia.Sources
{
    class DSSystemEx : DSSystem, IDVRSystemEx, IDisposable
    {
        /// <summary>
        /// Null until OnOpen and again after teardown. Setup and teardown both test it against
        /// null, so either can be called repeatedly.
        /// </summary>
        private IDataTransactionManager _eventManager;

        /// <summary>
        /// Internal, so instances can only be created from inside this assembly, with the
        /// connection details passed straight to the base class.
        /// </summary>
        internal DSSystemEx(String address, Int32 port, String username, String password)
            : base(address, port, username, password)
        {
        }

        #region IDVRSystemEx Interface

        /// <summary>
        /// Checks the supplied user and pass against this system's IPAddress and SystemType through
        /// SystemFactory, not the username and password this instance was built with.
        /// </summary>
        public bool ValidateCredentials(String user, String pass)
        {
            return SystemFactory.ValidateCredentials(this.IPAddress, user, pass, this.SystemType);
        }

        #endregion

        #region IEventAggregate Implementation

        /// <summary>
        /// Subscribers attach here, and the private On handlers forward the manager's events of the
        /// same name.
        /// </summary>
        public event EventHandler<DataTransactionItemEventArgs> Event;
        public event EventHandler<DataTransactionItemEventArgs> VideoLossEvent;
        public event EventHandler<DataTransactionItemEventArgs> SoftAlarmEvent;
        public event EventHandler<DataTransactionItemEventArgs> HardAlarmEvent;
        public event EventHandler<DataTransactionItemEventArgs> TriggerEvent;
        public event EventHandler<DataTransactionItemEventArgs> MotionEvent;
        public event EventHandler<DataTransactionItemEventArgs> AnalyticsEvent;
        public event EventHandler<DataTransactionItemEventArgs> ManualEvent;
        public event EventHandler<DataTransactionItemEventArgs> SerialEvent;

        private void OnTriggerEvent(object sender, DataTransactionItemEventArgs e)
        {
            // The delegate is copied into a local before the null test in DoEvent, so a subscriber
            // removing itself on another thread between the test and the call cannot leave a null
            // delegate to invoke.
            EventHandler<DataTransactionItemEventArgs> h = (this.TriggerEvent);
            DoEvent(h, sender, e);
        }

        private void OnMotionEvent(object sender, DataTransactionItemEventArgs e)
        {
            EventHandler<DataTransactionItemEventArgs> h = (this.MotionEvent);
            DoEvent(h, sender, e);
        }

        private void OnEvent(object sender, DataTransactionItemEventArgs e)
        {
            EventHandler<DataTransactionItemEventArgs> h = (this.Event);
            DoEvent(h, sender, e);
        }

        private void OnVideoLossEvent(object sender, DataTransactionItemEventArgs e)
        {
            EventHandler<DataTransactionItemEventArgs> h = (this.VideoLossEvent);
            DoEvent(h, sender, e);
        }

        private void OnSoftAlarmEvent(object sender, DataTransactionItemEventArgs e)
        {
            EventHandler<DataTransactionItemEventArgs> h = (this.SoftAlarmEvent);
            DoEvent(h, sender, e);
        }

        private void OnHardAlarmEvent(object sender, DataTransactionItemEventArgs e)
        {
            EventHandler<DataTransactionItemEventArgs> h = (this.HardAlarmEvent);
            DoEvent(h, sender, e);
        }

        private void OnAnalyticsEvent(object sender, DataTransactionItemEventArgs e)
        {
            EventHandler<DataTransactionItemEventArgs> h = (this.AnalyticsEvent);
            DoEvent(h, sender, e);
        }

        private void OnManualEvent(object sender, DataTransactionItemEventArgs e)
        {
            EventHandler<DataTransactionItemEventArgs> h = (this.ManualEvent);
            DoEvent(h, sender, e);
        }

        private void OnSerialEvent(object sender, DataTransactionItemEventArgs e)
        {
            EventHandler<DataTransactionItemEventArgs> h = (this.SerialEvent);
            DoEvent(h, sender, e);
        }

        /// <summary>
        /// Raises nothing when the event has no subscribers. Sender and args pass through
        /// unchanged, so subscribers see the manager's original sender rather than this object.
        /// </summary>
        private void DoEvent(EventHandler<DataTransactionItemEventArgs> h, object sender, DataTransactionItemEventArgs e)
        {
            if (h != null)
            {
                h(sender, e);
            }
        }

        private void SetupEventManager()
        {
            // Replacing an existing manager first unhooks and disposes it, so no handler is
            // attached twice and no old manager keeps delivering events.
            if (_eventManager != null)
            {
                TeardownEventManager();
            }

            _eventManager = new DataTransactionManager();
            _eventManager.TriggerEvent += new EventHandler<DataTransactionItemEventArgs>(OnTriggerEvent);
            _eventManager.MotionEvent += new EventHandler<DataTransactionItemEventArgs>(OnMotionEvent);
            _eventManager.Event += new EventHandler<DataTransactionItemEventArgs>(OnEvent);
            _eventManager.VideoLossEvent += new EventHandler<DataTransactionItemEventArgs>(OnVideoLossEvent);
            _eventManager.SoftAlarmEvent += new EventHandler<DataTransactionItemEventArgs>(OnSoftAlarmEvent);
            _eventManager.HardAlarmEvent += new EventHandler<DataTransactionItemEventArgs>(OnHardAlarmEvent);
            _eventManager.AnalyticsEvent += new EventHandler<DataTransactionItemEventArgs>(OnAnalyticsEvent);
            _eventManager.ManualEvent += new EventHandler<DataTransactionItemEventArgs>(OnManualEvent);
            _eventManager.SerialEvent += new EventHandler<DataTransactionItemEventArgs>(OnSerialEvent);

            // We reference the DSServer object itself here
            _eventManager.Add((IDVRSystem)this);
        }

        private void TeardownEventManager()
        {
            if (_eventManager == null)
            {
                return;
            }

            // Unsubscribing with a new delegate works because delegates compare equal by target
            // and method. All nine must mirror the subscriptions in SetupEventManager, or a
            // disposed manager keeps a reference to this object.
            _eventManager.TriggerEvent -= new EventHandler<DataTransactionItemEventArgs>(OnTriggerEvent);
            _eventManager.MotionEvent -= new EventHandler<DataTransactionItemEventArgs>(OnMotionEvent);
            _eventManager.Event -= new EventHandler<DataTransactionItemEventArgs>(OnEvent);
            _eventManager.VideoLossEvent -= new EventHandler<DataTransactionItemEventArgs>(OnVideoLossEvent);
            _eventManager.SoftAlarmEvent -= new EventHandler<DataTransactionItemEventArgs>(OnSoftAlarmEvent);
            _eventManager.HardAlarmEvent -= new EventHandler<DataTransactionItemEventArgs>(OnHardAlarmEvent);
            _eventManager.AnalyticsEvent -= new EventHandler<DataTransactionItemEventArgs>(OnAnalyticsEvent);
            _eventManager.ManualEvent -= new EventHandler<DataTransactionItemEventArgs>(OnManualEvent);
            _eventManager.SerialEvent -= new EventHandler<DataTransactionItemEventArgs>(OnSerialEvent);
            _eventManager.Dispose();
            // Clearing the field makes a later teardown call return early.
            _eventManager = null;
        }

        protected override ConnectionState OnOpen()
        {
            // The manager is built and subscribed before the base connection opens.
            SetupEventManager();
            return base.OnOpen();
        }

        protected override void OnClose()
        {
            // Events are unhooked before the base connection closes.
            TeardownEventManager();
            base.OnClose();
        }

        #endregion

        #region IDisposable Implementation

        /// <summary>
        /// Explicit implementation, so it is reached only through an IDisposable reference or a
        /// using statement. Holding the sync lock keeps teardown, close and recorder clearing from
        /// interleaving with other code using the same lock, and the null guard makes a repeated
        /// teardown here harmless.
        /// </summary>
        void IDisposable.Dispose()
        {
            lock (GetSyncLock())
            {
                TeardownEventManager();
                this.Close();
                ClearRecorders();
            }
        }

        #endregion



    }
}
