/*
 * Lets bindings show the current time. Each instance starts a one-second dispatcher timer that
 * raises PropertyChanged for DateTime, which makes bindings re-read DateTime.Now.
 */
using System;
using System.Windows.Controls;
using System.Windows.Threading;
using System.ComponentModel;

namespace Syraro
{
    public class ClockTicker : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Computed on every read; nothing is cached between ticks.
        /// </summary>
        public DateTime DateTime
        {
            get { return DateTime.Now; }
        }

        public ClockTicker()
        {
            DispatcherTimer timer = new DispatcherTimer();
            timer.Tick += new EventHandler(TimerOnTick);
            timer.Interval = TimeSpan.FromSeconds(1);
            timer.Start();
        }

        void TimerOnTick(object sender, EventArgs args)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs("DateTime"));
        }
    }
}
