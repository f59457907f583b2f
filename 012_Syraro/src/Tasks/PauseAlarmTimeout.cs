/*
 * Dialog that pauses alarm popups on connected systems for a number of minutes. When shown, it
 * centers over an optional WPF parent, fills the combo box with an all-systems or none-connected
 * entry followed by each connected system, and widens the panel to fit the longest entry. Apply
 * sets AlarmPopup to false on the chosen systems and starts one one-shot System.Threading.Timer
 * per system, stored under an address-and-name key in _timerDict behind _timerLock. When a timer
 * fires it removes itself and sets AlarmPopup back to true. Starting a new pause for a system
 * disposes and replaces its earlier timer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Windows;

using Integral.Common.Persistence;
using Integral.Common.Utility;

using Timer = System.Threading.Timer;

namespace Syraro.Tasks
{
    public partial class PauseAlarmTimeout : Form
    {
        #region Constants
        
        private const int DEFAULT_PANEL_WIDTH = 230;
        private const int DEFAULT_PANEL_HEIGHT = 67;
        /// <summary>
        /// In a C# string \b is the backspace character, so this class matches one digit or a
        /// backspace.
        /// </summary>
        private const string REGEX_PATTERN = "[0-9\b]";
        
        #endregion

        #region Properties

        public PauseAlarmTimeout()
        {
            InitializeComponent();
            WpfParent = null;
        }

        public PauseAlarmTimeout(Window wnd) : this()
        {
            WpfParent = wnd;
        }

        /// <summary>
        /// get/set parent form
        /// </summary>
        private System.Windows.Window WpfParent { get; set; }


        /// <summary>
        /// Gets the currently selected integral system.
        /// </summary>
        private IIntegralSystem SelectedSystem
        {
            get
            {
                IIntegralSystem system = null;
                // Returns null when the first entry, a plain string, is selected.
                object selectedSystem = comboBoxSystems.SelectedItem;

                if (selectedSystem is IIntegralSystem)
                    system = selectedSystem as IIntegralSystem;

                return system;
            }
        }

        #endregion

        #region Events

        private void PauseAlarmTimeout_VisibleChanged(object sender, System.EventArgs e)
        {
            // center form over parent window
            if (Visible && WpfParent != null)
            {
                // Centers horizontally and places the form a quarter of the leftover height from
                // the top. For example, parent Left 100, ActualWidth 1000 and form Width 400 give
                // 100 + 300 = 400.
                int newLeft = (int)WpfParent.Left + ((int)WpfParent.ActualWidth - Width) / 2;
                int newTop = (int)WpfParent.Top + ((int)WpfParent.ActualHeight - Height) / 4;
                SetDesktopLocation(newLeft, newTop);
            }

            // The list is rebuilt each time the form becomes visible, so it reflects which systems
            // are connected at that moment.
            if (Visible)
                LoadAllSystems();
        }

        // Only accepts numbers and the backspace key.
        private void textBoxMinutes_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Rejected keys are marked handled so they never reach the text box.
            if (!Regex.IsMatch(e.KeyChar.ToString(), REGEX_PATTERN))
                e.Handled = true;
        }

        private void LoadAllSystems()
        {
            comboBoxSystems.Items.Clear();

            string allSystems = string.Empty;

            var systems = LocalCache.Instance.Systems.Where(system => system.IsConnected);

            // Apply is disabled when nothing is connected, since the list then holds only the
            // notice string.
            if (systems.Count() > 0)
            {
                allSystems = ALL_SYSTEMS;
                buttonApply.Enabled = true;
            }
            else
            {
                allSystems = NO_SYSTEM_CONNECTED;
                buttonApply.Enabled = false;
            }

            comboBoxSystems.Items.Add(allSystems);
            systems.ToList().ForEach(system => comboBoxSystems.Items.Add(system));

            // Index 0 is the string entry added just above, so the default choice is all systems
            // or the notice.
            comboBoxSystems.SelectedIndex = 0;
            FitFormToSystems();
        }

        /// <summary>
        /// Resets the panel to its default size first so it can shrink again after a wider list. If
        /// the combo box is 150 pixels wide and the widest entry measures 190.4, the panel grows by
        /// 40, because Convert.ToInt32 rounds 190.4 to 190.
        /// </summary>
        private void FitFormToSystems()
        {
            panelMain.Size = new System.Drawing.Size(DEFAULT_PANEL_WIDTH, DEFAULT_PANEL_HEIGHT);
            Graphics graphics = comboBoxSystems.CreateGraphics();
            float maxWidth = 0;
            string name;
            float width;
            foreach (object item in comboBoxSystems.Items)
            {
                name = item.ToString();
                width = graphics.MeasureString(name, comboBoxSystems.Font).Width;
                if (width > maxWidth)
                    maxWidth = width;
            }
            graphics.Dispose();

            if (comboBoxSystems.Width < maxWidth)
                panelMain.Width += Convert.ToInt32(maxWidth) - comboBoxSystems.Width;
        }

        /// <summary>
        /// Picking the all-systems entry collects every system item in the list. Picking the notice
        /// string yields an empty list, and nothing happens.
        /// </summary>
        private void buttonApply_Click(object sender, System.EventArgs e)
        {
            List<IIntegralSystem> selectedSystems = new List<IIntegralSystem>();
            IIntegralSystem system = SelectedSystem;

            if (system == null &&
                comboBoxSystems.SelectedItem.ToString() == ALL_SYSTEMS)
            {
                foreach (object item in comboBoxSystems.Items)
                {
                    if (item is IIntegralSystem)
                        selectedSystems.Add(item as IIntegralSystem);
                }
            }
            else if (system != null)
                selectedSystems.Add(system);

            int minutes;
            // Text that does not parse leaves minutes at 0, which AddTimer treats as no pause.
            int.TryParse(textBoxMinutes.Text, out minutes);

            foreach (var syst in selectedSystems)
            {
                AddTimer(syst, minutes);

                bool hasTimer;
                // Popups are turned off only for systems that actually got a timer, so a zero or
                // out-of-range minute count leaves them on.
                lock (_timerLock)
                    hasTimer = syst != null && _timerDict.ContainsKey(GetKey(syst));
                if (hasTimer)
                    syst.AlarmPopup = false;
            }
        }

        void textBoxMinutes_TextChanged(object sender, System.EventArgs e)
        {
            buttonApply.Enabled = textBoxMinutes.Text.Length > 0;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Runs on a thread-pool thread. state is the {system, timer} array built in AddTimer. A
        /// callback whose timer is no longer the one stored for its key, because it was replaced or
        /// disposed, returns without touching the system.
        /// </summary>
        private void TimerTick(object state)
        {
            object[] args = state as object[];
            IIntegralSystem system = args[0] as IIntegralSystem;

            lock (_timerLock)
            {
                Timer current;
                if (!_timerDict.TryGetValue(GetKey(system), out current) || current != args[1])
                    return;

                DisposeTimer(system);
            }

            system.AlarmPopup = true;
        }

        private void AddTimer(IIntegralSystem system, int minutes)
        {
            if ((system == null) ||
                string.IsNullOrEmpty(textBoxMinutes.Text) ||
                minutes == 0)
                return;

            lock (_timerLock)
            {
                // The timer slot is filled after construction because the timer needs args first;
                // TimerTick then compares args[1] with the dictionary entry to recognise its own
                // timer.
                object[] args = new object[] { system, null };
                Timer timer;
                try
                {
                    // A period of -1 ms is Timeout.Infinite, so the timer fires once after the
                    // given minutes.
                    timer = new Timer(new TimerCallback(TimerTick), args, new TimeSpan(0, minutes, 0), new TimeSpan(0, 0, 0, 0, -1));
                }
                catch (ArgumentOutOfRangeException)
                {
                    // A minute count the timer cannot represent starts no timer.
                    return;
                }
                args[1] = timer;

                // Any earlier timer for the same key is disposed and removed first, so Add does
                // not throw on a duplicate key and the old callback is ignored.
                DisposeTimer(system);

                _timerDict.Add(GetKey(system), timer);
            }
        }

        /// <summary>
        /// Locking again here works inside AddTimer and TimerTick because a monitor can be
        /// re-entered by the thread that already holds it.
        /// </summary>
        private void DisposeTimer(IIntegralSystem system)
        {
            lock (_timerLock)
            {
                if (_timerDict.ContainsKey(GetKey(system)))
                {
                    _timerDict[GetKey(system)].Dispose();
                    _timerDict[GetKey(system)] = null;
                    _timerDict.Remove(GetKey(system));
                }
            }
        }

        /// <summary>
        /// The key is "address:name", so two systems with the same address and name share one timer
        /// slot; a null system gives the empty string.
        /// </summary>
        private string GetKey(IIntegralSystem system)
        {
            string key = string.Empty;

            if (system != null)
                key = string.Format("{0}:{1}", system.IpAddress, system.Name);

            return key;
        }

        #endregion

        #region data members

        private readonly string ALL_SYSTEMS = Properties.Resources.All_Systems;
        private readonly string NO_SYSTEM_CONNECTED = Properties.Resources.NoSystemsConnected;

        private Dictionary<string, Timer> _timerDict = new Dictionary<string, Timer>();
        /// <summary>
        /// Guards _timerDict, which both the UI thread and the timer callbacks touch.
        /// </summary>
        private readonly object _timerLock = new object();

        #endregion
    }
}
