/*
 * Shows a window that lists systems for a bandwidth throttle override and lets the user start one,
 * with a live countdown and status on each row. The BWOverrideSystem setting picks the mode:
 * either one row per connected system, or a single all-systems row. A one-second
 * System.Threading.Timer recomputes each row's Countdown from the start times held by the
 * application's ThrottleManager and from ORLen and ReORLen. ThrottleItem turns that countdown into
 * the IsOverridden text, and the list view groups rows by that text. OK sends the request to
 * ThrottleManager, or shows a warning if the row is still inside its window. ThrottleManager
 * events and the Refresh button rebuild the grouped view, and closing the window stops the timer
 * and detaches those events.
 */
using ObraNia.UI.Windows;
using Integral.Common.Persistence;
using Syraro.Properties;
using Syraro.Tasks;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Threading;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using ObraNia.Sources;
using System.Linq;

namespace Syraro
{
	/// <summary>
	/// Interaction logic for ThrottleAssistant.xaml
	/// </summary>
	public partial class ThrottleAssistant : Window
	{
        /// <summary>
        /// Override length in seconds, since the countdown arithmetic subtracts elapsed seconds
        /// from it; only the admin apply button changes it after construction.
        /// </summary>
        public int ORLen
        {
            get { return this._overrideLength; }
            private set { this._overrideLength = value; }
        }

        /// <summary>
        /// Grace length in seconds that follows an override; the OK handler lets a tracked system
        /// be overridden again only when this is 0.
        /// </summary>
        public int ReORLen
        {
            get { return this._reOverrideLength; }
            private set { this._reOverrideLength = value; }
        }

		/// <summary>
		/// Fires once a second on a thread-pool thread; OnClosed disposes it.
		/// </summary>
		System.Threading.Timer _timer;
        /// <summary>
        /// Backing collection for the grouped view; it holds one row per connected system in
        /// per-system mode, or the one all-systems row otherwise.
        /// </summary>
        private ObservableCollection<ThrottleItem> _sysItems = null;
		public ObservableCollection<ThrottleItem> SystemItems { get { return this._sysItems; } }
        /// <summary>
        /// Together with _lastDirection, this remembers the last sort, so a second click on the
        /// same header toggles the direction.
        /// </summary>
        GridViewColumnHeader _lastHeaderClicked = null;
        ListSortDirection _lastDirection = ListSortDirection.Ascending;

        /// <summary>
        /// These initializers read the cached configuration once, at construction;
        /// btnAdminApply_Click is the only later writer.
        /// </summary>
        int _overrideLength = LocalCache.Instance.Configurations.BWOverrideLength;
        int _reOverrideLength = LocalCache.Instance.Configurations.BWReOverrideLength;

        /// <summary>
        /// The collection must exist before the view source wraps it. The timer starts after the
        /// view is set, and it may tick before Window_Loaded fills the list, in which case it just
        /// sees an empty snapshot.
        /// </summary>
        public ThrottleAssistant()
		{
			InitializeComponent();
			this._sysItems = new ObservableCollection<ThrottleItem>();
            this.tbOverrideLength.Text = this.ORLen.ToString();
            this.tbReOverrideTime.Text = this.ReORLen.ToString();
			
			// Make changes if user is not admin
			IApplicationTask task = App.IntegralApplication.GetTask<LockSetupTask>();
			// Unlocking happens only when the lock task exists and is not password protected;
			// otherwise the apply button and the text boxes keep their markup state.
			if (task != null && task is LockSetupTask)
			{
				LockSetupTask lockSetupTask = task as LockSetupTask;
				// If password is not protected, show the apply button and enable the length text boxes
				if (!lockSetupTask.PasswordProtected)
				{
					this.btnAdminApply.Visibility = System.Windows.Visibility.Visible;
					this.tbOverrideLength.IsEnabled = true;
					this.tbReOverrideTime.IsEnabled = true;
				}

			}

            // Create grouped collection view with ItemsSource collection
            CollectionViewSource viewSource = new CollectionViewSource();
            viewSource.Source = _sysItems;
            // Grouping by the IsOverridden string makes a row move between groups whenever the
            // Countdown setter changes its status text.
            PropertyGroupDescription groupDesc = new PropertyGroupDescription("IsOverridden");
            viewSource.GroupDescriptions.Add(groupDesc);
			
            this.lvSystems.ItemsSource = viewSource.View;

			// Create timer to make count down
			TimerCallback _callBack = new TimerCallback(Timer_Tick);
			// The timer reference is put into the state after the timer is built, because the
			// timer needs the state object first; Timer_Tick does not read the state.
			TimerExampleState _timeState = new TimerExampleState();
			this._timer = new Timer(_callBack, _timeState, 1000, 1000);
			_timeState.tmr = this._timer;

            // Set handlers for external override file delete
            App.IntegralApplication.ThrottleManager.RemovedOverrideOnIP += new RemovedOverride(ThrottleManager_RemovedOverrideOnIP);
            App.IntegralApplication.ThrottleManager.RemovedReOverrideWait += new RemovedOverride(ThrottleManager_RemovedReOverrideWait);
		}

        #region Non-UI Methods

        /// <summary>
        /// Adds a row for each connected system. The remaining time is looked up in TimerTrack by
        /// IpAddress: for example, ORLen 60, ReORLen 30 and a start 20 s ago give 60+30-20 = 70.
        /// With no entry, the countdown is 0.
        /// </summary>
        private void LoadSystems()
        {
            ThrottleItem item;
            foreach (IIntegralSystem sys in LocalCache.Instance.Systems)
            {
                // add connected systems
                if (sys.IsConnected)
                {
                    item = new ThrottleItem();
                    item.IpAddress = sys.IpAddress;
                    item.Name = sys.Name;
                    item.ResolvedIp = sys.DvrSystem.IPAddress;

                    // Check if timer is counting down
                    int timeLeft = 0;
                    if (App.IntegralApplication.ThrottleManager.TimerTrack.ContainsKey(sys.IpAddress))
                    {
                        TimeSpan adjTime = DateTime.Now.Subtract(App.IntegralApplication.ThrottleManager.TimerTrack[sys.IpAddress]);
                        // Convert.ToInt32 on a double rounds to the nearest integer, so 20.6
                        // elapsed seconds count as 21.
                        timeLeft = this.ORLen + this.ReORLen - System.Convert.ToInt32(adjTime.TotalSeconds);
                    }
                    // A negative result is not stored by the Countdown setter, but it still sets
                    // the status to available.
                    item.Countdown = timeLeft;

                    this._sysItems.Add(item);
                }
            }
        }

        /// <summary>
        /// Updates the current list of systems by adding new systems that have come online and
        /// deleting systems that have gone offline.
        /// </summary>
        private void AddRemoveUpdateSystems()
        {
            // The copy is used only for lookups, so adds and removes made to _sysItems during this
            // pass do not change which rows are found. Rows whose system no longer appears in
            // LocalCache.Instance.Systems are left alone, since only listed systems are visited.
            ObservableCollection<ThrottleItem> currItems = new ObservableCollection<ThrottleItem>(this._sysItems);
            foreach (IIntegralSystem sys in LocalCache.Instance.Systems)
            {
                bool isOnList = false;
                bool isOnline = false;
                ThrottleItem toRemoveItem = null;

                // determine if system is now online
                if (sys.IsConnected)
                    isOnline = true;

                // determine if system is already on the tracking list
                foreach (ThrottleItem item in currItems)
                {
                    // Rows are matched to systems by IpAddress, not by ResolvedIp.
                    if (item.IpAddress == sys.IpAddress)
                    {
                        isOnList = true;
                        toRemoveItem = item;
                        break;
                    }
                }

                // add new systems to the tracking list
                if (!isOnList && isOnline)
                {
                    ThrottleItem newItem = new ThrottleItem();
                    newItem.IpAddress = sys.IpAddress;
                    newItem.Name = sys.Name;
                    newItem.ResolvedIp = sys.DvrSystem.IPAddress;
                    // New rows start at countdown 0 with the available status until the next timer
                    // tick sets them.
                    this._sysItems.Add(newItem);
                }

                // delete offline systems from the tracking list
                if (isOnList && !isOnline)
                {
                    this._sysItems.Remove(toRemoveItem);
                }
            }
        }

        /// <summary>
        /// Refresh the system list via UI thread safe call
        /// </summary>
        private void RefreshList()
        {
            // The timer thread and the ThrottleManager events both call this. Off the UI thread,
            // the rebuild is queued without waiting for it.
            if (this.lvSystems.Dispatcher.Thread == System.Threading.Thread.CurrentThread)
            {
                this.btnRefresh_Click(null, null);
            }
            else
            {
                this.Dispatcher.BeginInvoke(new Action(() => this.btnRefresh_Click(null, null)));
            }
        }

        /// <summary>
        /// Applies the new sorting.
        /// </summary>
        /// <param name="sortBy">The new sort criteria.</param>
        /// <param name="direction">The new direction.</param>
        private void Sort(string sortBy, ListSortDirection direction)
        {
            // DeferRefresh batches the clear and the add into a single refresh. The view that
            // btnRefresh_Click builds starts with no sort descriptions.
            ICollectionView dataView = CollectionViewSource.GetDefaultView(this.lvSystems.ItemsSource);
            using (dataView.DeferRefresh())
            {
                dataView.SortDescriptions.Clear();                
                SortDescription sd = new SortDescription(sortBy, direction);
                dataView.SortDescriptions.Add(sd);
            }
        }

        /// <summary>
        /// A modal alert owned by the main page, raised when the OK handler refuses at least one
        /// override.
        /// </summary>
        private void ThrottleOverrideWarning()
        {
            TaskDialog dlg = new TaskDialog();
            dlg.MainInstruction = Properties.Resources.BWOverride_Warning;
            dlg.Information = Properties.Resources.BWOverride_Error;
            dlg.Commands.Add(DialogCommands.Ok);
            dlg.DefaultCommand = DialogCommands.Ok.Name;
            dlg.ShowInTaskbar = false;
            dlg.Width = 400;
            dlg.FontSize = 14;
            dlg.Title = Properties.Resources.General_Alert;
            dlg.Icon = App.CreateImageSource(@"Error_Image.png");
            dlg.ShowDialog(App.IntegralApplication.MainPage, WindowStartupLocation.CenterOwner);
        }

        #endregion

        #region UI Events

        /// <summary>
        /// Runs on the timer's thread. The snapshot is taken through a blocking Dispatcher.Invoke,
        /// so the collection is read on its UI thread; Countdown is then set from this thread.
        /// </summary>
        private void Timer_Tick(object state)
		{
            IntegralApplication appInstance = App.IntegralApplication;
			// If there is no application instance, the tick does nothing.
			if (appInstance != null)
            {
                // enumerate throttle systems in the list
                ThrottleItem[] items = (ThrottleItem[])this.Dispatcher.Invoke(DispatcherPriority.Normal, new Func<ThrottleItem[]>(() => this._sysItems.ToArray()));
                foreach (ThrottleItem item in items)
                {
                    // The mode flag is read on every tick, so the branch taken follows the current
                    // configuration.
                    if (LocalCache.Instance.Configurations.BWOverrideSystem)
                    {
                        // system is currently overridden, countdown override timer
                        if (appInstance.ThrottleManager.TimerTrack.ContainsKey(item.ResolvedIp))
                        {
                            try
                            {
                                TimeSpan adjTime = DateTime.Now.Subtract(appInstance.ThrottleManager.TimerTrack[item.ResolvedIp]);
                                // Example: ORLen 60, ReORLen 30 and 10.4 s elapsed give 90-10-1 =
                                // 79. Any exception leaves this row's Countdown unchanged for the
                                // tick.
                                item.Countdown = this.ORLen + this.ReORLen - System.Convert.ToInt32(adjTime.TotalSeconds) - 1;
                            }
                            catch (Exception)
                            {
                            }
                        }
                            // system is currently overridden, countdown grace period timer
                        else if (appInstance.ThrottleManager.ReOverrideTrack.ContainsKey(item.ResolvedIp))
                        {
                            try
                            {
                                TimeSpan diff = DateTime.Now.Subtract(appInstance.ThrottleManager.ReOverrideTrack[item.ResolvedIp]);
                                // Example: ReORLen 30 and 12 s since the grace period started give
                                // 30-12-1 = 17; an exception sets 0, which shows the row as
                                // available.
                                item.Countdown = this.ReORLen - System.Convert.ToInt32(diff.TotalSeconds) - 1;
                            }
                            catch (Exception)
                            {
                                item.Countdown = 0;
                            }
                        }
                    }
                    else // BW All override is selected
                    {
                        // BW All override is currently on, so correspondingly editing system status
                        if (appInstance.ThrottleManager.OverriddingAll ||
                            (DateTime.Now.Subtract(appInstance.ThrottleManager.OverrideAllStartTime).TotalSeconds >= 0
                            && DateTime.Now.Subtract(appInstance.ThrottleManager.OverrideAllStartTime).TotalSeconds <= this.ORLen + this.ReORLen))
                        {
                            TimeSpan diff = DateTime.Now.Subtract(appInstance.ThrottleManager.OverrideAllStartTime);
                            item.Countdown = this.ORLen + this.ReORLen - System.Convert.ToInt32(diff.TotalSeconds) - 1;
                            // In this mode the view is rebuilt once per row on every tick, so the
                            // grouping follows the new status.
                            this.RefreshList();
                        }
                    }
                }
			}
		}

        /// <summary>
        /// Per-system mode fills rows from connected systems. Otherwise a single placeholder row
        /// shows the resource text in the IP column, and its ResolvedIp stays empty.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (LocalCache.Instance.Configurations.BWOverrideSystem)
            {
                this.LoadSystems();
            }
            else
            {
                ThrottleItem item = new ThrottleItem();
                item.IpAddress = Properties.Resources.BWOverride_AllSystems;
                item.Name = string.Empty;
                item.Countdown = 0;
                this._sysItems.Add(item);
            }
        }

        /// <summary>
        /// Disposing stops further ticks, and detaching stops ThrottleManager from calling
        /// RefreshList on this closed window.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            this._timer.Dispose();
            App.IntegralApplication.ThrottleManager.RemovedOverrideOnIP -= new RemovedOverride(ThrottleManager_RemovedOverrideOnIP);
            App.IntegralApplication.ThrottleManager.RemovedReOverrideWait -= new RemovedOverride(ThrottleManager_RemovedReOverrideWait);
        }

        // event handler when external dll deletes override file based on countdown timer
        void ThrottleManager_RemovedOverrideOnIP(object sender)
        {
            this.RefreshList();
        }

        // event handler when external dll deletes override file based on re-override timer
        void ThrottleManager_RemovedReOverrideWait(object sender)
        {
            this.RefreshList();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // Collects the ResolvedIp of each selected row that may be overridden now; refused
            // rows only raise the warning.
            List<string> ipList = new List<string>();
            bool shouldHaveWarning = false;
            if (LocalCache.Instance.Configurations.BWOverrideSystem)
            {
                foreach (ThrottleItem selItem in this.lvSystems.SelectedItems)
                {
                    // Override should go through system if system is not on timer tracking list and not on re-override tracking list
                    // OR if system is on one of the timer tracking lists but re-override is set to 0
                    bool override1 = !App.IntegralApplication.ThrottleManager.TimerTrack.ContainsKey(selItem.ResolvedIp)
                        && !App.IntegralApplication.ThrottleManager.ReOverrideTrack.ContainsKey(selItem.ResolvedIp);
                    bool override2 = (App.IntegralApplication.ThrottleManager.TimerTrack.ContainsKey(selItem.ResolvedIp)
                        || App.IntegralApplication.ThrottleManager.ReOverrideTrack.ContainsKey(selItem.ResolvedIp))
                        && this.ReORLen == 0;

                    if (override1 || override2)
                    {
                        ipList.Add(selItem.ResolvedIp);
                        // Update list with the full countdown so that it is sorted automatically by the system timer later
                        selItem.Countdown = this.ORLen + this.ReORLen - 1;
                    }
                    else
                    {
                        shouldHaveWarning = true;
                    }
                }
                // Called even when the list is empty, for example when every selected row was
                // refused.
                App.IntegralApplication.ThrottleManager.AddSystems(ipList);
            }
            else
            {
                if (this.ReORLen == 0)      // no grace period necessary
                {
                    App.IntegralApplication.ThrottleManager.OverrideAll();
                }
                else                        // has grace period
                {
                    // Only the elapsed time is checked here, not OverriddingAll. Example: with
                    // 60+30, a start 95 s ago passes because 95 > 90, while 50 s ago raises the
                    // warning.
                    if (DateTime.Now.Subtract(App.IntegralApplication.ThrottleManager.OverrideAllStartTime).TotalSeconds > this.ORLen + this.ReORLen)
                    {
                        App.IntegralApplication.ThrottleManager.OverrideAll();
                    }
                    else
                    {
                        shouldHaveWarning = true;
                    }
                }
            }

            if (shouldHaveWarning)
            {
                this.ThrottleOverrideWarning();
            }

            // The view is rebuilt after every outcome, so new countdowns are regrouped at once.
            this.btnRefresh_Click(null, null);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// In per-system mode, rows are first synced with connectivity. A fresh grouped view then
        /// replaces ItemsSource, built the same way as in the constructor.
        /// </summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            if (LocalCache.Instance.Configurations.BWOverrideSystem)
            {
                this.AddRemoveUpdateSystems();
            }

            // Create grouped collection view with ItemsSource collection
            CollectionViewSource viewSource = new CollectionViewSource();
            viewSource.Source = _sysItems;
            PropertyGroupDescription groupDesc = new PropertyGroupDescription("IsOverridden");
            viewSource.GroupDescriptions.Add(groupDesc);

            this.lvSystems.ItemsSource = viewSource.View;
        }

        /// <summary>
        /// Sorts by the clicked header. A new header starts ascending and clears the arrow on the
        /// previous one; the same header flips the direction. Padding headers are ignored.
        /// </summary>
        private void lvSystems_Click(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader headerClicked = e.OriginalSource as GridViewColumnHeader;
            if (headerClicked != null)
            {
                if (headerClicked.Role != GridViewColumnHeaderRole.Padding)
                {
                    ListSortDirection direction;
                    if (headerClicked != this._lastHeaderClicked)
                    {
                        direction = ListSortDirection.Ascending;
                        if (this._lastHeaderClicked != null)
                        {
                            this._lastHeaderClicked.Column.HeaderTemplate = null;
                        }
                    }
                    else
                    {
                        direction = (this._lastDirection == ListSortDirection.Ascending) ? ListSortDirection.Descending : ListSortDirection.Ascending;
                    }

                    // Each clicked column must be a TaggedGridViewColumn with a non-null Tag,
                    // because the cast result and the Tag are used without checks; the Tag is the
                    // sort property path.
                    string header = (headerClicked.Column as TaggedGridViewColumn).Tag.ToString();
                    this.Sort(header, direction);

                    if (direction == ListSortDirection.Ascending)
                    {
                        headerClicked.Column.HeaderTemplate = this.Resources["HeaderTemplateArrowUp"] as DataTemplate;
                    }
                    else
                    {
                        headerClicked.Column.HeaderTemplate = this.Resources["HeaderTemplateArrowDown"] as DataTemplate;
                    }

                    // save last sorting
                    this._lastHeaderClicked = headerClicked;
                    this._lastDirection = direction;
                }
            }
        }

        /// <summary>
        /// Empty boxes are written back as 0 first. The button is enabled only after
        /// ValidateApplyButtonState has parsed both texts, so these conversions normally see
        /// integers. The values go to the configuration cache, which ThrottleItem's status
        /// thresholds read directly, and to the local properties. The button is then disabled until
        /// the next edit.
        /// </summary>
        private void btnAdminApply_Click(object sender, RoutedEventArgs e)
		{
            if (this.tbOverrideLength.Text == string.Empty)
                this.tbOverrideLength.Text = Convert.ToString(0);
            if (this.tbReOverrideTime.Text == string.Empty)
                this.tbReOverrideTime.Text = Convert.ToString(0);

			int x;
			LocalCache.Instance.Configurations.BWOverrideLength = x = System.Convert.ToInt32(this.tbOverrideLength.Text);
            this.ORLen = x; 
			LocalCache.Instance.Configurations.BWReOverrideLength = x = System.Convert.ToInt32(this.tbReOverrideTime.Text);
            this.ReORLen = x;
			btnAdminApply.IsEnabled = false;
		}
		
		private void tbOverrideLength_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			// Any composed text that contains a non-numeric character is rejected as a whole.
			e.Handled = !e.Text.All(Char.IsNumber);
			base.OnPreviewTextInput(e);	
		}

        private void tbReOverrideTime_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !e.Text.All(Char.IsNumber);
            base.OnPreviewTextInput(e);
        }

		/// <summary>
		/// Any command routed through the binding that uses this handler is disabled and marked
		/// handled, so it goes no further.
		/// </summary>
		private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = false;
			e.Handled = true;
		}

		/// <summary>
		/// Blocks the Space key at key-down, alongside the numeric filter on text input.
		/// </summary>
		private void tbOverrideLength_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			e.Handled = (e.Key == Key.Space);
		}

        private void tbReOverrideTime_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = (e.Key == Key.Space);
        }

		/// <summary>
		/// Every key release re-checks whether the typed values differ from the current ones.
		/// </summary>
		private void tbOverrideLength_KeyUp(object sender, KeyEventArgs e)
		{
			ValidateApplyButtonState();
		}

        private void tbReOverrideTime_KeyUp(object sender, KeyEventArgs e)
        {
            ValidateApplyButtonState();
        }

		#endregion

		#region Helpers 
		/// <summary>
		/// An empty box counts as valid and keeps the current value, because TryParse is skipped.
		/// Example: with ORLen 60, the text "60" or "" leaves the button disabled, while "75"
		/// enables it unless the other box fails to parse.
		/// </summary>
		private void ValidateApplyButtonState()
		{
            int orLen = this.ORLen, reOrLen = this.ReORLen;
            bool valid = (this.tbOverrideLength.Text == string.Empty || int.TryParse(this.tbOverrideLength.Text, out orLen))
                && (this.tbReOverrideTime.Text == string.Empty || int.TryParse(this.tbReOverrideTime.Text, out reOrLen));
            if (valid && (orLen != this.ORLen || reOrLen != this.ReORLen))
            {
                btnAdminApply.IsEnabled = true;
            }
            else
            {
                btnAdminApply.IsEnabled = false;
            }
		}
		#endregion
	}


    // Wrapper class for binding throttle system items
    public class ThrottleItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Bindable list row. Setting Countdown also sets IsOverridden, and IsOverridden is the key
        /// the list view groups by.
        /// </summary>
        public ThrottleItem()
        {
        }

        private string _ipAddress;
        private string _name;
        /// <summary>
        /// The initial status matches the initial countdown of 0.
        /// </summary>
        private string _isOverridden = "Available for Override";
        private int _countdown;
        private string _resolvedIp = string.Empty;

        /// <summary>
        /// Raises no change notification, so a change made after display is not pushed to bindings.
        /// </summary>
        public string ResolvedIp
        {
            get { return this._resolvedIp; }
            set { this._resolvedIp = value; }
        }

        /// <summary>
        /// The private setter means only Countdown changes the status, and every assignment
        /// notifies, even when the text is unchanged.
        /// </summary>
        public string IsOverridden
        {
            get { return this._isOverridden; }
            private set
            {
                this._isOverridden = value;
                this.NotifyPropertyChanged("IsOverridden");
            }
        }

        public string IpAddress
        {
            get { return this._ipAddress; }
            set
            {
                if (value != this._ipAddress)
                {
                    this._ipAddress = value;
                    this.NotifyPropertyChanged("IpAddress");
                }
            }
        }

        public string Name
        {
            get { return this._name; }
            set
            {
                if (value != this._name)
                {
                    this._name = value;
                    this.NotifyPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Thresholds come from the cached configuration. Example with lengths 60 and 30: 45 gives
        /// Overridden, 30 gives Waiting for Refresh, and 0 or -5 give the available status, with -5
        /// not stored. A value of 95 is stored, then reset to 0, and the status is left as it was.
        /// </summary>
        public int Countdown
        {
            get { return this._countdown; }
            set
            {
                // only set countdown if value is positive
                if (value != this._countdown && value >= 0)
                {
                    this._countdown = value;
                }

                // Update IsOverridden value
                int TotalTime = LocalCache.Instance.Configurations.BWOverrideLength + LocalCache.Instance.Configurations.BWReOverrideLength;
                if (value <= 0)
                {
                    this.IsOverridden = "Available for Override";
                }
                else if (value > 0 && value <= TotalTime)
                {
                    if (value > LocalCache.Instance.Configurations.BWReOverrideLength)
                    {
                        this.IsOverridden = "Overridden";
                    }
                    else
                    {
                        this.IsOverridden = "Waiting for Refresh";
                    }
                }
                else if (value > TotalTime)
                {
                    this._countdown = 0;
                }

                this.NotifyPropertyChanged("Countdown");
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// PropertyChanged is raised on whichever thread sets the property.
        /// </summary>
        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

    }


    /// <summary>
    /// State object handed to the countdown timer; it carries a reference back to that timer and a
    /// counter.
    /// </summary>
    class TimerExampleState
    {
        public int counter = 0;
        public System.Threading.Timer tmr;
    }
}
