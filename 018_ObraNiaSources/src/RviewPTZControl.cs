/*
 * Drives the pan, tilt, zoom, focus, iris, aux, tour, preset and pattern functions of one RView
 * camera by turning each request into a five-number command and queuing it for a background
 * thread. Most public methods fill the shared fields and call SendPtzCommand(), which copies them
 * into a PtzCommandStruct; the coordinate-based methods build the struct directly. Each enqueue
 * happens under a lock on ptzCommandQueue and sets queueEvent_, and RunPTZThread drains the queue
 * and passes each command to the camera's RViewSource. A public method returns once its command is
 * queued, so its result says nothing about the server's answer. The thread holds the instance only
 * weakly and stops once the instance is finalized or collected.
 */
using System;
using System.Diagnostics;
using System.Security.Authentication;
using System.Security.Permissions;
using System.Threading;

namespace ObraNia.Sources
{
    [Serializable]
    internal class RviewPTZControl : IPTZControl
    {
        /// <summary>
        /// Values for the function-type slot of a command; this slot decides what the other four
        /// numbers mean.
        /// </summary>
        const short PTZ_AUX_ON = 0;
        const short PTZ_AUX_OFF = 1;

        const short PTZ_PREPOS = 2;
        const short PTZ_PREPOS_SET = 3;

        const short PTZ_VARSPEED = 4;

        const short PTZ_PAUSETOUR = 5;

        const short PTZ_PATTERN_RECORD_START = 6;
        const short PTZ_PATTERN_RECORD_STOP = 7;
        const short PTZ_PATTERN_START = 8;
        const short PTZ_PATTERN_STOP = 9;
        const short PTZ_PATTERN_DELETE = 10;

        const short PTZ_PRESET_COORDINATE_SET = 11;
        const short PTZ_PRESET_COORDINATE_CALL = 12;

        const short PTZ_SET_ABS_COORDINATE = 13;

        const short PTZ_PREPOS_DELETE = 14;

        /// <summary>
        /// Values for the ptzFunction slot of a PTZ_VARSPEED command. The directions are bit flags
        /// (RIGHT 1, LEFT 2, DOWN 4, UP 8), and each diagonal is the sum of two of them, e.g.
        /// UPRIGHT is 8 + 1 = 9 and DOWNLEFT is 4 + 2 = 6; zero means stop.
        /// </summary>
        const short PTZ_FUNC_OFF = 0;
        const short PTZ_FUNC_RIGHT = 1;
        const short PTZ_FUNC_LEFT = 2;
        const short PTZ_FUNC_DOWN = 4;
        const short PTZ_FUNC_DOWNRIGHT = 5;
        const short PTZ_FUNC_DOWNLEFT = 6;
        const short PTZ_FUNC_UP = 8;
        const short PTZ_FUNC_UPLEFT = 10;
        const short PTZ_FUNC_UPRIGHT = 9;
        const short PTZ_FUNC_ZOOM_OUT = 16;
        const short PTZ_FUNC_ZOOM_IN = 32;
        const short PTZ_FUNC_FOCUS_NEAR = 64;
        const short PTZ_FUNC_FOCUS_FAR = 128;
        const short PTZ_FUNC_IRIS_CLOSE = 256;
        const short PTZ_FUNC_IRIS_OPEN = 512;

        /// <summary>
        /// Fields filled by a public method and copied by SendPtzCommand(); they keep their values
        /// between calls, so each method sets every slot it uses. _reserved is assigned nowhere in
        /// this class, so commands built from these fields always send 0 in that slot.
        /// </summary>
        short _panSpeedOrPreset;
        short _tiltSpeed;
        short _reserved;
        short _functionType = PTZ_VARSPEED;
        short _ptzFunction;
        /// <summary>
        /// Checked by the methods that change preset, pattern or absolute position; it defaults to
        /// true and the constructor replaces it with adminRights.
        /// </summary>
        bool _hasAdminRight = true;


        /// <summary>
        /// One queued command, with its fields in the same order as the arguments of
        /// RViewSource.SendPtzCommand.
        /// </summary>
        struct PtzCommandStruct 
        {
            public short functionType;
            public short panSpeedOrPreset;
            public short tiltSpeed;
            public short reserved;
            public short ptzFunction;
        };

        RViewCamera _camera;
        /// <summary>
        /// Highest preset number, read from the source once in the constructor. The single-number
        /// preset methods accept 1 up to this value, and a value of 0 makes them reject every
        /// preset.
        /// </summary>
        int _maxPreset;
        /// <summary>
        /// Shared with the sender thread, and also the lock object for every enqueue and for each
        /// drain.
        /// </summary>
        System.Collections.Generic.Queue<PtzCommandStruct> ptzCommandQueue = new System.Collections.Generic.Queue<PtzCommandStruct>();
        /// <summary>
        /// Auto-reset, so several Set calls made before the thread wakes count as one signal. No
        /// command is lost, because the thread empties the whole queue on each wake.
        /// </summary>
        System.Threading.AutoResetEvent queueEvent_;
        /// <summary>
        /// Set by the finalizer so that RunPTZThread returns the next time it wakes.
        /// </summary>
        bool doneThread_;
        System.Threading.Thread ptzCommandThread;

        ////////////////////////////////////////////////////////////////////////
        public RviewPTZControl(RViewCamera camera, bool adminRights = true)
        {
            if (camera == null)
            {
                throw new ArgumentNullException("camera");
            }
            this._camera = camera;
			RViewSource source = (RViewSource)camera.Source;
			this._maxPreset = source.GetMaxPtzPreset( _camera);
            doneThread_ = false;
            queueEvent_ = new AutoResetEvent(false);
            // The lambda captures only the weak reference and the event, not this, so the running
            // thread does not keep the instance alive.
            WeakReference owner = new WeakReference(this);
            AutoResetEvent queueEvent = queueEvent_;
            ptzCommandThread = new Thread(() => RunPTZThread(owner, queueEvent));
            // A background thread does not keep the process from exiting.
            ptzCommandThread.IsBackground = true;
            ptzCommandThread.Start();
            // Assigned after the thread starts, which is harmless because the thread never reads
            // it.
            this._hasAdminRight = adminRights;
        }
        ~RviewPTZControl()
        {
            // Runs on the finalizer thread. The flag and the Set below let the sender loop see the
            // shutdown at once instead of after its 2-second timeout.
            doneThread_ = true;

            lock (ptzCommandQueue)
            {
                // Commands still in the queue are dropped, not sent.
                ptzCommandQueue.Clear();
                queueEvent_.Set();
            }
        }

        ////////////////////////////////////////////////////////////////////////
        public int AuxOn(int AuxNumber)
        {
            _functionType = PTZ_AUX_ON;
            // An unchecked cast, so a value outside the short range wraps, e.g. 70000 becomes
            // 4464.
            _panSpeedOrPreset = (short)AuxNumber;
            _tiltSpeed = 0;
            _ptzFunction = PTZ_FUNC_OFF;

            return SendPtzCommand();
        }

        ////////////////////////////////////////////////////////////////////////
        public int AuxOff(int AuxNumber)
        {
            _functionType = PTZ_AUX_OFF;
            _panSpeedOrPreset = (short)AuxNumber;
            _tiltSpeed = 0;
            _ptzFunction = PTZ_FUNC_OFF;

            return SendPtzCommand();
        }

        ////////////////////////////////////////////////////////////////////////
        public int TourOn()
        {
            // TourOn and TourOff send the same function type; TourOn puts 0 in the preset slot
            // where TourOff puts its seconds.
            _functionType = PTZ_PAUSETOUR;
            _panSpeedOrPreset = 0;
            _tiltSpeed = 0;
            _ptzFunction = PTZ_FUNC_OFF;

            return SendPtzCommand();
        }

        ////////////////////////////////////////////////////////////////////////
        public int TourOff(int seconds)
        {
            _functionType = PTZ_PAUSETOUR;
            _panSpeedOrPreset = (short)seconds;
            _tiltSpeed = 0;
            _ptzFunction = PTZ_FUNC_OFF;

            return SendPtzCommand();
        }

        ////////////////////////////////////////////////////////////////////////
        public int MoveUp(int TiltSpeedPercent)
        {
            _functionType = PTZ_VARSPEED;
            _panSpeedOrPreset = 0;
            // The speed is clamped to 0..100 before conversion, e.g. 150 becomes 100 and -5
            // becomes 0, so the conversion cannot overflow.
            _tiltSpeed = System.Convert.ToInt16(Math.Max(0, Math.Min(100, TiltSpeedPercent)));
            _ptzFunction = PTZ_FUNC_UP;

            return SendPtzCommand();
        }

        ////////////////////////////////////////////////////////////////////////
        public int MoveUpRight(int PanSpeedPercent, int TiltSpeedPercent)
        {
            _functionType = PTZ_VARSPEED;
            // Diagonal moves put the pan speed in the preset slot and the tilt speed in the tilt
            // slot; single-axis moves set the unused slot to 0.
            _panSpeedOrPreset = (short)Math.Max(0, Math.Min(100, PanSpeedPercent));
            _tiltSpeed = (short)Math.Max(0, Math.Min(100, TiltSpeedPercent));
            _ptzFunction = PTZ_FUNC_UPRIGHT;

            return SendPtzCommand();
        }

        ////////////////////////////////////////////////////////////////////////
        public int MoveRight(int PanSpeedPercent)
        {
            _functionType = PTZ_VARSPEED;
            _panSpeedOrPreset = (short)Math.Max(0, Math.Min(100, PanSpeedPercent));
            _tiltSpeed = 0;
            _ptzFunction = PTZ_FUNC_RIGHT;

            return SendPtzCommand();
        }

        ////////////////////////////////////////////////////////////////////////
        public int MoveDownRight(int PanSpeedPercent, int TiltSpeedPercent)
        {
            _functionType = PTZ_VARSPEED;
            _panSpeedOrPreset = (short)Math.Max(0, Math.Min(100, PanSpeedPercent));
            _tiltSpeed = (short)Math.Max(0, Math.Min(100, TiltSpeedPercent));
            _ptzFunction = PTZ_FUNC_DOWNRIGHT;

            return SendPtzCommand();
        }

        ////////////////////////////////////////////////////////////////////////
        public int MoveDown(int TiltSpeedPercent)
        {
            _functionType = PTZ_VARSPEED;
            _panSpeedOrPreset = 0;
            _tiltSpeed = (short)Math.Max(0, Math.Min(100, TiltSpeedPercent));
            _ptzFunction = PTZ_FUNC_DOWN;

            return SendPtzCommand();
        }

        ////////////////////////////////////////////////////////////////////////
        public int MoveDownLeft(int PanSpeedPercent, int TiltSpeedPercent)
        {
            _functionType = PTZ_VARSPEED;
            _panSpeedOrPreset = (short)Math.Max(0, Math.Min(100, PanSpeedPercent));
            _tiltSpeed = (short)Math.Max(0, Math.Min(100, TiltSpeedPercent));
            _ptzFunction = PTZ_FUNC_DOWNLEFT;

            return SendPtzCommand();
        }

        ////////////////////////////////////////////////////////////////////////
        public int MoveLeft(int PanSpeedPercent)
        {
            _functionType = PTZ_VARSPEED;
            _panSpeedOrPreset = (short)Math.Max(0, Math.Min(100, PanSpeedPercent));
            _tiltSpeed = 0;
            _ptzFunction = PTZ_FUNC_LEFT;

            return SendPtzCommand();
        }

        ////////////////////////////////////////////////////////////////////////
        public int MoveUpLeft(int PanSpeedPercent, int TiltSpeedPercent)
        {
            _functionType = PTZ_VARSPEED;
            _panSpeedOrPreset = (short)Math.Max(0, Math.Min(100, PanSpeedPercent));
            _tiltSpeed = (short)Math.Max(0, Math.Min(100, TiltSpeedPercent));
            _ptzFunction = PTZ_FUNC_UPLEFT;

            return SendPtzCommand();
        }

        ////////////////////////////////////////////////////////////////////////
        public int MoveStop()
        {
            // Stop is the variable-speed type with function 0 and both speeds at 0; the zoom, iris
            // and focus Stop methods send this same command.
            _functionType = PTZ_VARSPEED;
            _panSpeedOrPreset = 0;
            _tiltSpeed = 0;
            _ptzFunction = PTZ_FUNC_OFF;

            return SendPtzCommand();
        }

        ////////////////////////////////////////////////////////////////////////
        public int ZoomIn()
        {
            _functionType = PTZ_VARSPEED;
            _panSpeedOrPreset = 0;
            _tiltSpeed = 0;
            _ptzFunction = PTZ_FUNC_ZOOM_IN;

            return SendPtzCommand();
        }

        ////////////////////////////////////////////////////////////////////////
        public int ZoomInStop()
        {
            _functionType = PTZ_VARSPEED;
            _panSpeedOrPreset = 0;
            _tiltSpeed = 0;
            _ptzFunction = PTZ_FUNC_OFF;

            return SendPtzCommand();
        }

        ////////////////////////////////////////////////////////////////////////
        public int ZoomOut()
        {
            _functionType = PTZ_VARSPEED;
            _panSpeedOrPreset = 0;
            _tiltSpeed = 0;
            _ptzFunction = PTZ_FUNC_ZOOM_OUT;

            return SendPtzCommand();
        }

        ////////////////////////////////////////////////////////////////////////
        public int ZoomOutStop()
        {
            _functionType = PTZ_VARSPEED;
            _panSpeedOrPreset = 0;
            _tiltSpeed = 0;
            _ptzFunction = PTZ_FUNC_OFF;

            return SendPtzCommand();
        }

        ////////////////////////////////////////////////////////////////////////
        public int IrisOpen()
        {
            _functionType = PTZ_VARSPEED;
            _panSpeedOrPreset = 0;
            _tiltSpeed = 0;
            _ptzFunction = PTZ_FUNC_IRIS_OPEN;

            return SendPtzCommand();
        }

        ////////////////////////////////////////////////////////////////////////
        public int IrisOpenStop()
        {
            _functionType = PTZ_VARSPEED;
            _panSpeedOrPreset = 0;
            _tiltSpeed = 0;
            _ptzFunction = PTZ_FUNC_OFF;

            return SendPtzCommand();
        }

        ////////////////////////////////////////////////////////////////////////
        public int IrisClose()
        {
            _functionType = PTZ_VARSPEED;
            _panSpeedOrPreset = 0;
            _tiltSpeed = 0;
            _ptzFunction = PTZ_FUNC_IRIS_CLOSE;

            return SendPtzCommand();
        }

        ////////////////////////////////////////////////////////////////////////
        public int IrisCloseStop()
        {
            _functionType = PTZ_VARSPEED;
            _panSpeedOrPreset = 0;
            _tiltSpeed = 0;
            _ptzFunction = PTZ_FUNC_OFF;

            return SendPtzCommand();
        }

        ////////////////////////////////////////////////////////////////////////
        public int FocusNear()
        {
            _functionType = PTZ_VARSPEED;
            _panSpeedOrPreset = 0;
            _tiltSpeed = 0;
            _ptzFunction = PTZ_FUNC_FOCUS_NEAR;

            return SendPtzCommand();
        }

        ////////////////////////////////////////////////////////////////////////
        public int FocusNearStop()
        {
            _functionType = PTZ_VARSPEED;
            _panSpeedOrPreset = 0;
            _tiltSpeed = 0;
            _ptzFunction = PTZ_FUNC_OFF;

            return SendPtzCommand();
        }

        ////////////////////////////////////////////////////////////////////////
        public int FocusFar()
        {
            _functionType = PTZ_VARSPEED;
            _panSpeedOrPreset = 0;
            _tiltSpeed = 0;
            _ptzFunction = PTZ_FUNC_FOCUS_FAR;

            return SendPtzCommand();
        }

        ////////////////////////////////////////////////////////////////////////
        public int FocusFarStop()
        {
            _functionType = PTZ_VARSPEED;
            _panSpeedOrPreset = 0;
            _tiltSpeed = 0;
            _ptzFunction = PTZ_FUNC_OFF;

            return SendPtzCommand();
        }

        ////////////////////////////////////////////////////////////////////////
        public int GetMaxPresetNumber()
        {
            return _maxPreset;
        }

        ////////////////////////////////////////////////////////////////////////
        public int PresetCall(int PresetNumber)
        {
            // Numbers out of range return -1 and queue nothing; e.g. with _maxPreset 16, presets 1
            // through 16 are queued while 0 and 17 return -1.
            if (PresetNumber > 0 && _maxPreset > 0 && PresetNumber <= _maxPreset)
            {
                _functionType = PTZ_PREPOS;
                _panSpeedOrPreset = System.Convert.ToInt16(PresetNumber);
                _tiltSpeed = 0;
                _ptzFunction = PTZ_FUNC_OFF;

                return SendPtzCommand();
            }
            return -1;
        }

        /// <summary>
        /// Calls a preset by coordinate. The preset number goes in the preset slot, cameraID in the
        /// tilt slot and hWnd in the reserved slot. There is no range check, and a value outside
        /// the short range is sent as 0, e.g. a PresetNumber of 40000.
        /// </summary>
        public int PresetCall(int PresetNumber, int cameraID, int hWnd)
        {
            PtzCommandStruct ptzCommand = new PtzCommandStruct();
            ptzCommand.functionType = PTZ_PRESET_COORDINATE_CALL;
            try
            {
                ptzCommand.panSpeedOrPreset = System.Convert.ToInt16(PresetNumber);
            }
            catch (System.Exception)
            {
                ptzCommand.panSpeedOrPreset = 0;
            }
            try
            {
                ptzCommand.tiltSpeed = System.Convert.ToInt16(cameraID);
            }
            catch (System.Exception)
            {
                ptzCommand.tiltSpeed = 0;
            }
            try
            {
                // The cast keeps only the low 16 bits of hWnd before the conversion, e.g. 0x12345
                // becomes 0x2345.
                ptzCommand.reserved = System.Convert.ToInt16((short)hWnd);
            }
            catch (System.Exception)
            {
                ptzCommand.reserved = 0;
            }
            ptzCommand.ptzFunction = PTZ_FUNC_OFF;
            // The command is built locally instead of in the shared fields, so it is queued here
            // directly.
            lock (ptzCommandQueue)
            {
                ptzCommandQueue.Enqueue(ptzCommand);
                queueEvent_.Set();
            }
            return 1;
        }
        

        ////////////////////////////////////////////////////////////////////////
        public int PresetSet(int PresetNumber)
        {
            // Without admin rights this overload returns -1 and queues nothing.
            if (!_hasAdminRight)
            {
                return -1;
            }

            if (PresetNumber > 0 && _maxPreset > 0 && PresetNumber <= _maxPreset)
            {
                _functionType = PTZ_PREPOS_SET;
                _panSpeedOrPreset = System.Convert.ToInt16(PresetNumber);
                _tiltSpeed = 0;
                _ptzFunction = PTZ_FUNC_OFF;

                return SendPtzCommand();
            }
            return -1;
        }

        public int DeletePreset(int PresetNumber)
        {
            if (!_hasAdminRight)
            {
                return -1;
            }

            if (PresetNumber > 0 && _maxPreset > 0 && PresetNumber <= _maxPreset)
            {
                // Same range rule as PresetCall: only 1 through _maxPreset is queued.
                _functionType = PTZ_PREPOS_DELETE;
                _panSpeedOrPreset = System.Convert.ToInt16(PresetNumber);
                _tiltSpeed = 0;
                _ptzFunction = PTZ_FUNC_OFF;

                return SendPtzCommand();
            }
            return -1;
        }

        ////////////////////////////////////////////////////////////////////////
        public int PresetSet(int PresetNumber, int pan, int tilt, int zoom, int cameraID)
        {
            // Without admin rights this overload returns 1, the same value a queued command
            // returns, and queues nothing.
            if (!_hasAdminRight)
            {
                return 1;
            }

            // The first command, PTZ_PREPOS_SET, carries cameraID in the preset slot rather than
            // the preset number.
            PtzCommandStruct ptzCommand = new PtzCommandStruct();
            ptzCommand.functionType = PTZ_PREPOS_SET;
            try
            {
                ptzCommand.panSpeedOrPreset = System.Convert.ToInt16(cameraID);
            }
            catch (System.Exception)
            {
                ptzCommand.panSpeedOrPreset = 0;
            }
            ptzCommand.reserved = 0;
            ptzCommand.tiltSpeed = 0;
            ptzCommand.ptzFunction = PTZ_FUNC_OFF;

            // The second command, PTZ_PRESET_COORDINATE_SET, carries pan, tilt and zoom in the
            // preset, tilt and reserved slots and the preset number in the function slot. Each
            // value outside the short range becomes 0.
            PtzCommandStruct ptzCommand2 = new PtzCommandStruct();
            ptzCommand2.functionType = PTZ_PRESET_COORDINATE_SET;
            try
            {
                ptzCommand2.panSpeedOrPreset = System.Convert.ToInt16(pan);
            }
            catch (System.Exception)
            {
                ptzCommand2.panSpeedOrPreset = 0;
            }
            try
            {
                ptzCommand2.tiltSpeed = System.Convert.ToInt16(tilt);
            }
            catch (System.Exception)
            {
                ptzCommand2.tiltSpeed = 0;
            }
            try
            {
                ptzCommand2.reserved = System.Convert.ToInt16(zoom);
            }
            catch (System.Exception)
            {
                ptzCommand2.reserved = 0;
            }
            try
            {
                ptzCommand2.ptzFunction = System.Convert.ToInt16(PresetNumber);
            }
            catch (System.Exception)
            {
                ptzCommand2.ptzFunction = 0;
            }

            // Both commands are queued under one lock, so the sender thread sees them next to each
            // other and in this order.
            lock (ptzCommandQueue)
            {
                ptzCommandQueue.Enqueue(ptzCommand);
                ptzCommandQueue.Enqueue(ptzCommand2);
                queueEvent_.Set();
            }
            return 1;
        }

        ////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Set the PTZ to specific point.
        /// </summary>
        public int PtzSetAbsolute(int pan, int tilt, int zoom, int hWnd)
        {
            // Without admin rights this returns 1 and queues nothing.
            if (!_hasAdminRight)
            {
                return 1;
            }

            PtzCommandStruct ptzCommand = new PtzCommandStruct();
            // Layout of the position command: pan in the preset slot, tilt in the tilt slot, zoom
            // in reserved, and the low 16 bits of hWnd in the function slot.
            ptzCommand.functionType = PTZ_SET_ABS_COORDINATE;
            try
            {
                ptzCommand.panSpeedOrPreset = System.Convert.ToInt16(pan);
            }
            catch (System.Exception)
            {
                ptzCommand.panSpeedOrPreset = 0;
            }
            try
            {
                ptzCommand.tiltSpeed = System.Convert.ToInt16(tilt);
            }
            catch (System.Exception)
            {
                ptzCommand.tiltSpeed = 0;
            }
            try
            {
                ptzCommand.reserved = System.Convert.ToInt16(zoom);
            }
            catch (System.Exception)
            {
                ptzCommand.reserved = 0;
            }
            try
            {
                ptzCommand.ptzFunction = System.Convert.ToInt16((short)hWnd);
            }
            catch (System.Exception)
            {
                ptzCommand.ptzFunction = 0;
            }
            lock (ptzCommandQueue)
            {
                ptzCommandQueue.Enqueue( ptzCommand);
                queueEvent_.Set();
            }
            return 1;
        }

        ////////////////////////////////////////////////////////////////////////
        private int SendPtzCommand()
        {
            // Copies the fields into a new struct so later calls that change the fields cannot
            // alter a command already queued.
            PtzCommandStruct ptzCommand = new PtzCommandStruct();
            ptzCommand.functionType = _functionType;
            ptzCommand.panSpeedOrPreset = _panSpeedOrPreset;
            ptzCommand.tiltSpeed = _tiltSpeed;
            ptzCommand.reserved = _reserved;
            ptzCommand.ptzFunction = _ptzFunction;
            lock (ptzCommandQueue)
            {
                ptzCommandQueue.Enqueue(ptzCommand);
                queueEvent_.Set();
            }
            // The result is 1 whenever this method returns, because the command is only queued
            // here; the server call happens later on the sender thread.
            return 1;
        }

        /// <summary>
        /// Called by RunPTZThread while it holds the queue lock, so callers that want to enqueue
        /// wait until the current drain finishes.
        /// </summary>
        private void SendPtzCommand(PtzCommandStruct ptzCommand)
        {
            RViewSource source = (RViewSource)this._camera.Source;
            source.SendPtzCommand(_camera, ptzCommand.functionType,
                ptzCommand.panSpeedOrPreset, ptzCommand.tiltSpeed, ptzCommand.reserved, ptzCommand.ptzFunction);
            if (LoggingEnabled)
            {
                Trace.WriteLine("Sending PTZ Command to Server: " + ptzCommand.ToString());
            }
        }

        /// <summary>
        /// Null until LoggingEnabled is first read.
        /// </summary>
        private bool? _loggingEnabled;

        /// <summary>
        /// Quick access to determining if PTZ command logging is enabled
        /// </summary>
        public bool LoggingEnabled
        {
            get
            {
                if (!_loggingEnabled.HasValue)
                {
                    // The environment is read only once. Any non-empty DS_PTZ_LOGGING value turns
                    // logging on, and later changes to the variable are not seen by this instance.
                    _loggingEnabled = !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DS_PTZ_LOGGING"));
                }
                return _loggingEnabled.Value;
            }
        }

        #region IPatternControl Members

        public int SetPattern(int PatternNumber, bool start)
        {
            // Recording a pattern needs admin rights, and so does DeletePattern; without them both
            // return 1 and queue nothing. CallPattern has no such check.
            if (!_hasAdminRight)
            {
                return 1;
            }
            // start selects the record-start type, 6, and false selects the record-stop type, 7.
            _functionType = start ? PTZ_PATTERN_RECORD_START : PTZ_PATTERN_RECORD_STOP;
            _panSpeedOrPreset = (short)PatternNumber;
            _tiltSpeed = 0;
            _ptzFunction = PTZ_FUNC_OFF;

            return SendPtzCommand();
        }

        public int CallPattern(int PatternNumber, bool start)
        {
            _functionType = start ? PTZ_PATTERN_START : PTZ_PATTERN_STOP;
            _panSpeedOrPreset = (short)PatternNumber;
            _tiltSpeed = 0;
            _ptzFunction = PTZ_FUNC_OFF;

            return SendPtzCommand();
        }

        public int DeletePattern(int PatternNumber)
        {
            if (!_hasAdminRight)
            {
                return 1;
            }
            _functionType = PTZ_PATTERN_DELETE;
            _panSpeedOrPreset = (short)PatternNumber;
            _tiltSpeed = 0;
            _ptzFunction = PTZ_FUNC_OFF;

            return SendPtzCommand();
        }

        #endregion

        /// <summary>
        /// Sender loop that holds the instance only weakly between waits, so an unused instance can
        /// be finalized and the loop then ends.
        /// </summary>
        private static void RunPTZThread(WeakReference owner, AutoResetEvent queueEvent)
        {
            RviewPTZControl control = null;
            while (true)
            {
                try
                {
                    // The 2-second timeout makes the loop recheck the weak reference even when no
                    // command arrives, so a collected instance ends the thread within about 2
                    // seconds.
                    bool signaled = queueEvent.WaitOne(2000);
                    control = owner.Target as RviewPTZControl;
                    // The thread ends when the instance has been collected or the finalizer has
                    // set the flag.
                    if (control == null || control.doneThread_)
                    {
                        return;
                    }
                    if (signaled)
                    {
                        lock (control.ptzCommandQueue)
                        {
                            // The whole queue is sent in order in one pass, under the lock.
                            while (control.ptzCommandQueue.Count > 0)
                            {
                                // Dequeue runs before the send, so a command whose send throws is
                                // already removed and is dropped. The exception is swallowed
                                // below, and any commands left in the queue wait for the next
                                // signal.
                                control.SendPtzCommand(control.ptzCommandQueue.Dequeue());
                            }
                        }
                    }
                }
                catch (ThreadAbortException)
                {
                    // Cancels the abort request so the thread keeps looping; the loop ends only
                    // through the return above.
                    Thread.ResetAbort();
                }
                catch (System.Exception)
                {
                }
                finally
                {
                    // Drops the strong reference before the next wait so the instance can be
                    // collected while the thread sleeps.
                    control = null;
                }
            }
        }
    }
}
