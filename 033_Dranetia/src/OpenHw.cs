/*
 * Wraps an OpenHardwareMonitor Computer so callers can track local hardware. Open copies the
 * EnabledSensors flags onto the Computer, subscribes to its add and remove callbacks and opens it,
 * while a 500 ms timer keeps making the Computer accept an update visitor. Added and removed
 * hardware is mirrored into a locked list of LocalHardware, and each change is announced through
 * HardwareFound or HardwareLost on a thread-pool thread. Callers read copies of that list,
 * optionally filtered by sensor flags, or block up to a timeout until matching hardware appears.
 * Close and Dispose stop the timer, unsubscribe, close the Computer and empty the list.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Timers;
using OpenHardwareMonitor.Hardware;
using IHardware = OpenHardwareMonitor.Hardware.IHardware;
using Timer = System.Timers.Timer;

namespace Dranetia
{
    public class OpenHw : IDisposable
    {
        private readonly Computer _computer = new Computer();
        private readonly UpdateVisitor _updateVisitor = new UpdateVisitor();

        /// <summary>
        /// Guards _timer so Timer_Elapsed sees either a running timer or null, never one that
        /// StopTimer is tearing down.
        /// </summary>
        private readonly object _timerLock = new object();
        /// <summary>
        /// Also serves as its own lock object; every read and write of the list takes that lock.
        /// </summary>
        private readonly List<LocalHardware> _hardwareFound = new List<LocalHardware>();

        private Timer _timer;
        private bool _disposed;

        /// <summary>
        /// Event when new hardware is added
        /// </summary>
        public event EventHandler<LocalHardwareArgs> HardwareFound;

        /// <summary>
        /// Event when hardware is lost
        /// </summary>
        public event EventHandler<LocalHardwareArgs> HardwareLost;

        /// <summary>
        /// Which sensors to enable
        /// </summary>
        public Sensors EnabledSensors { get; set; }


        /// <summary>
        /// Default constructor
        /// </summary>
        public OpenHw()
        {
            // The flags are only read in Open, so changing EnabledSensors later takes effect on
            // the next Open.
            EnabledSensors = Sensors.All;
        }

        /// <summary>
        /// Start listening to local hardware
        /// </summary>
        public void Open()
        {
            lock (_hardwareFound) _hardwareFound.Clear();
            StartTimer();
            _computer.HardwareAdded += HardwareAdded;
            _computer.HardwareRemoved += HardwareRemoved;
            // Each group is enabled only if its bit is set, e.g. Sensors.CPU | Sensors.GPU enables
            // just the CPU and GPU groups.
            _computer.CPUEnabled = (EnabledSensors & Sensors.CPU) == Sensors.CPU;
            _computer.FanControllerEnabled = (EnabledSensors & Sensors.FanController) == Sensors.FanController;
            _computer.GPUEnabled = (EnabledSensors & Sensors.GPU) == Sensors.GPU;
            _computer.HDDEnabled = (EnabledSensors & Sensors.HDD) == Sensors.HDD;
            _computer.MainboardEnabled = (EnabledSensors & Sensors.MainBoard) == Sensors.MainBoard;
            _computer.RAMEnabled = (EnabledSensors & Sensors.RAM) == Sensors.RAM;
            // Called after subscribing, so hardware the Computer reports while opening still
            // reaches HardwareAdded.
            _computer.Open();
        }

        /// <summary>
        /// Stop listening to local hardware
        /// </summary>
        public void Close()
        {
            StopTimer();
            _computer.HardwareAdded -= HardwareAdded;
            _computer.HardwareRemoved -= HardwareRemoved;
            _computer.Close();
            lock (_hardwareFound) _hardwareFound.Clear();
        }

        /// <summary>
        /// Returns IList of all currently found hardware
        /// </summary>
        /// <returns>IList of all currently found hardware</returns>
        public IList<LocalHardware> GetHardware()
        {
            // Returns a copy so callers can enumerate it while callbacks keep changing the list.
            lock (_hardwareFound) return new List<LocalHardware>(_hardwareFound);
        }

        /// <summary>
        /// Returns IList of all currently found hardware specific to a sensor
        /// </summary>
        /// <param name="sensor">Sensor</param>
        /// <returns>IList of all currently found hardware specific to a sensor</returns>
        public IList<LocalHardware> GetHardware(Sensors sensor)
        {
            var found = new List<LocalHardware>();
            lock (_hardwareFound)
            {
                foreach (var hw in _hardwareFound)
                {
                    // Keeps an item when all its Sensor bits lie inside the requested mask, e.g. a
                    // CPU item matches a CPU | GPU request, and an item whose Sensor is zero
                    // matches any request.
                    if ((hw.Sensor & sensor) == hw.Sensor) found.Add(hw);
                }
            }
            return found;
        }

        /// <summary>
        /// Returns IList of all currently found hardware specific to a sensor
        /// </summary>
        /// <param name="sensor">Sensor</param>
        /// <param name="ts">TimeSpan to wait for hardware specific to a sensor</param>
        /// <returns>IList of all currently found hardware specific to a sensor</returns>
        public IList<LocalHardware> GetHardwareSync(Sensors sensor, TimeSpan ts)
        {
            var hardware = GetHardware(sensor);
            // Only when nothing matches yet does it fall back to polling on a pool thread.
            if (hardware.Count == 0)
            {
                var mutex = new AutoResetEvent(false);
                var stop = new ManualResetEvent(false);
                ThreadPool.QueueUserWorkItem(obj =>
                {
                    var found = new List<LocalHardware>();
                    do
                    {                        
                        // Polls every 50 ms until a match appears or the caller signals stop.
                        Thread.Sleep(50);
                        // The cast holds because GetHardware(Sensors) builds and returns a List.
                        found = (List<LocalHardware>) GetHardware(sensor);
                    } while (found.Count <= 0 && !stop.WaitOne(0));                    
                    hardware = found;
                    mutex.Set();
                });
                // Returns after ts at most, or earlier once the worker signals a match; setting
                // stop then ends the polling loop.
                mutex.WaitOne(ts);
                stop.Set();
            }
            return hardware;
        }

        private void FireHardwareFound(LocalHardware hardware)
        {
            var args = new LocalHardwareArgs { Hardware = hardware };
            var handler = HardwareFound;
            if (handler != null)
            {
                // Handlers run on a pool thread, after the caller has released the _hardwareFound
                // lock, so they may call GetHardware without deadlocking.
                ThreadPool.QueueUserWorkItem(obj => handler(this, args));
            }
        }

        private void FireHardwareLost(LocalHardware hardware)
        {
            var args = new LocalHardwareArgs { Hardware = hardware };
            var handler = HardwareLost;
            if (handler != null)
            {
                ThreadPool.QueueUserWorkItem(obj => handler(this, args));
            }
        }

        private void HardwareAdded(IHardware hardware)
        {
            lock (_hardwareFound)
            {
                var localHw = new LocalHardware(hardware);
                _hardwareFound.Add(localHw);
                FireHardwareFound(localHw); 
            }
        }

        private void HardwareRemoved(IHardware hardware)
        {
            lock (_hardwareFound)
            {
                // Iterates over a copy because matching entries are removed from _hardwareFound
                // inside the loop; every equal entry is removed and announced.
                var localHwList = new List<LocalHardware>(_hardwareFound);
                foreach (var localHw in localHwList)
                {
                    if (localHw.Equals(hardware))
                    {
                        _hardwareFound.Remove(localHw);
                        FireHardwareLost(localHw);
                    }
                }
            }
        }

        // Timer elapsed
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (_timerLock)
            {
                // An Elapsed callback can already be queued when StopTimer runs; the null check
                // stops it from updating the Computer afterwards.
                if (_timer != null)
                {
                    _computer.Accept(_updateVisitor);
                }
            }
        }

        // Start timer
        private void StartTimer()
        {
            lock (_timerLock)
            {
                // Replaces any previous timer with a fresh one ticking every 500 ms.
                if (_timer != null) _timer.Stop();
                _timer = new Timer(500);
                _timer.Elapsed += Timer_Elapsed;
                _timer.Start();
            }
        }

        // Stop timer
        private void StopTimer()
        {
            lock (_timerLock)
            {
                if (_timer == null) return;
                _timer.Elapsed -= Timer_Elapsed;
                _timer.Stop();
                _timer.Close();
                _timer.Dispose();
                _timer = null;
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Dispose object
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose object
        /// </summary>
        /// <param name="disposing">Disposing</param>
        protected virtual void Dispose(bool disposing)
        {
            // Acts once, and only for an explicit Dispose call; there is no finalizer path.
            if (!disposing || _disposed) return;
            Close();
            _disposed = true;
        }

        #endregion
    }
}
