/*
 * Grants temporary throttle exemptions to queued IP addresses, ends them after a set time, and
 * then keeps each ended address in a waiting list for a second set time. A timer runs once a
 * second and does all of this work. AddSystem and AddSystems only queue addresses or refresh them,
 * and the exemption itself is granted on the next tick. OverrideAll switches the ticks to a
 * separate mode. In that mode the bandwidth is held at zero for the override length and then set
 * back to the cached value. When locks are nested they are always taken in the order
 * _overridenSystems, _timerTrack, _reOverrideTrack.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Integral.Common.Persistence;

namespace Syraro
{

    public class ThrottleManager
    {
        /// <summary>
        /// Returns a copy made under the lock, so callers can enumerate it freely, and changes to
        /// the copy never reach the tracker.
        /// </summary>
        public Dictionary<string, DateTime> ReOverrideTrack
        {
            get
            {
                lock (_reOverrideTrack)
                {
                    return new Dictionary<string, DateTime>(_reOverrideTrack);
                }
            }
        }

        public Dictionary<string, DateTime> TimerTrack
        {
            get
            {
                lock (_timerTrack)
                {
                    return new Dictionary<string, DateTime>(_timerTrack);
                }
            }
        }

        public bool OverriddingAll
        {
            get
            {
                return _overriddingAll;
            }
        }

        public DateTime OverrideAllStartTime
        {
            get
            {
                return _overrideAllStartTime;
            }
        }

        /// <summary>
        /// Both events are raised on the timer's thread and receive the affected address.
        /// </summary>
        public event RemovedOverride RemovedOverrideOnIP;
        public event RemovedOverride RemovedReOverrideWait;

        /// <summary>
        /// Addresses waiting for or holding an exemption; an address leaves this list when its
        /// override expires.
        /// </summary>
        private ObservableCollection<string> _overridenSystems = new ObservableCollection<string>();
        /// <summary>
        /// Maps each exempted address to the time it was granted or last refreshed, and expiry is
        /// measured from that time.
        /// </summary>
        private Dictionary<string, DateTime> _timerTrack = new Dictionary<string, DateTime>();
        /// <summary>
        /// Maps each address whose override ended to the time it ended; the entry stays until
        /// BWReOverrideLength seconds have passed.
        /// </summary>
        private Dictionary<string, DateTime> _reOverrideTrack = new Dictionary<string, DateTime>();
        private bool _overriddingAll = false;
        private Timer _timer;
        private DateTime _overrideAllStartTime;

        public ThrottleManager()
        {
            TimerCallback timerDelegate =
                new TimerCallback(Timer_Tick);

            TimerExampleState state =
                new TimerExampleState();

            // The timer starts ticking at construction: the first tick comes after 1000 ms and
            // then one every 1000 ms.
            _timer = new Timer(timerDelegate, state, 1000, 1000);
            state.tmr = _timer;
        }

        /// <summary>
        /// Adding an address that is already queued does not duplicate it; instead it resets its
        /// start time to now, which extends an active exemption. The re-override wait list is not
        /// checked here.
        /// </summary>
        public void AddSystem(string toAdd)
        {
            lock (_overridenSystems)
            {
                if (!_overridenSystems.Contains(toAdd))
                {
                    _overridenSystems.Add(toAdd);
                }
                else
                {
                    lock (_timerTrack)
                    {
                        if (_timerTrack.ContainsKey(toAdd))
                        {
                            _timerTrack[toAdd] = DateTime.Now;
                        }
                    }
                }
            }
        }

        public void AddSystems(List<string> toAdd)
        {
            foreach (string addme in toAdd)
            {
                AddSystem(addme);
            }
        }

        /// <summary>
        /// From the next tick on, per-address processing stops until the all-override window has
        /// run out.
        /// </summary>
        public void OverrideAll()
        {
            _overriddingAll = true;
            _overrideAllStartTime = DateTime.Now;
        }

        private void Timer_Tick(object state)
        {
            if (!_overriddingAll)
            {
                lock (_overridenSystems)
                {
                    foreach (string ip in _overridenSystems)
                    {
                        // An exemption is granted only when IsThrottleExempt returns 0 and the
                        // address is not already tracked. Each TimerTrack read copies the
                        // dictionary under its lock.
                        if (IntegralApplication.BandwidthControl.IsThrottleExempt(ip) == 0)
                        {
                            if (!TimerTrack.ContainsKey(ip))
                            {
                                IntegralApplication.BandwidthControl.AddThrottleExemption(ip);
                                lock (_timerTrack)
                                {
                                    _timerTrack.Add(ip, DateTime.Now);
                                }
                            }
                        }
                    }
                }

                // Expired addresses are collected from a snapshot first, so that all removals
                // happen under the three nested locks at once.
                List<string> removeOverride = new List<string>();

                foreach (KeyValuePair<string, DateTime> ip in TimerTrack)
                {
                    TimeSpan diff = DateTime.Now.Subtract(ip.Value);
                    // The test is strict. For example, with BWOverrideLength 60 an exemption
                    // granted at t=0 is still kept at t=60 s and removed at the first tick after
                    // that.
                    if (diff.TotalSeconds > LocalCache.Instance.Configurations.BWOverrideLength)
                        removeOverride.Add(ip.Key);
                }

                lock (_overridenSystems)
                {
                    lock (_timerTrack)
                    {
                        lock (_reOverrideTrack)
                        {
                            foreach (string ip in removeOverride)
                            {
                                _overridenSystems.Remove(ip);
                                _timerTrack.Remove(ip);
                                // If the address is still in _reOverrideTrack, its wait
                                // restarts from now.
                                _reOverrideTrack[ip] = DateTime.Now;
                                IntegralApplication.BandwidthControl.RemoveThrottleExemption(ip);

                                // Handlers run while all three locks are held, so any other thread
                                // touching this tracker waits until they return.
                                if (RemovedOverrideOnIP != null)
                                {
                                    RemovedOverrideOnIP(ip);
                                }
                            }
                        }
                    }
                }

                // Enumerates a snapshot, which lets entries be removed from the live dictionary
                // during the loop.
                foreach (KeyValuePair<string, DateTime> ip in ReOverrideTrack)
                {
                    TimeSpan diff = DateTime.Now.Subtract(ip.Value);
                    if (diff.TotalSeconds > LocalCache.Instance.Configurations.BWReOverrideLength)
                    {
                        lock (_reOverrideTrack)
                        {
                            _reOverrideTrack.Remove(ip.Key);
                        }

                        if (RemovedReOverrideWait != null)
                        {
                            RemovedReOverrideWait(ip.Key);
                        }
                    }
                }
            }
            else
            {
                // Inside the window, SetBandwidth(0) is called only when the current bandwidth is
                // nonzero, so it is not repeated every tick. Once BWOverrideLength seconds have
                // passed, the cached BandwidthValue is restored and the flag is cleared.
                TimeSpan diff = DateTime.Now.Subtract(_overrideAllStartTime);
                int baselineBandwidth = 0;
                IntegralApplication.BandwidthControl.GetBandwidth(out baselineBandwidth);
                
                if (diff.TotalSeconds < LocalCache.Instance.Configurations.BWOverrideLength && baselineBandwidth != 0)
                {
                    IntegralApplication.BandwidthControl.SetBandwidth(0);
                }
                else if(diff.TotalSeconds >= LocalCache.Instance.Configurations.BWOverrideLength)
                {
                    IntegralApplication.BandwidthControl.SetBandwidth(LocalCache.Instance.BandwidthValue);
                    _overriddingAll = false;
                }
            }
        }
    }
}
