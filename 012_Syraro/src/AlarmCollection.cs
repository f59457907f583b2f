/*
 * Turns recorder data-channel events and DS error messages into a newest-first, observable list of
 * alarm rows and brings the alarm page into view when new alarms arrive. OnListChanged filters and
 * drains each incoming transaction batch, then queues HandleTransactionItem on the main page's
 * dispatcher; DsErrorEvent hands DS items to the same thread. Both paths end in
 * SystemIsReceivingAlarms and AddModifyAlarmItem, which insert or merge, trim and then call
 * DisplayAlarmOutputContent. Start and stop events without their own event ID are paired through
 * the shared _activeAlarms table. StartAlarms and StopAlarms keep one render subscription per
 * channel source, which is what feeds those transaction batches.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;

using ObraNia.Sources;
using Integral.Common.Persistence;
using Syraro.Alarms;
using Syraro.Properties;

namespace Syraro
{
	/// <summary>
	/// Also implements IDisposable so the DSMessages subscription and the beeper hook can be
	/// released.
	/// </summary>
	public class AlarmCollection : ObservableCollection<AlarmListItem>, IDataTransactionItemHandler, IDisposable
	{
		/// <summary>
		/// These strings are the event types that IsShowingEventType maps to the DS error and zone
		/// popup settings.
		/// </summary>
		public const string DS_ERROR_MESSAGE = "DSErrorMessage";
		public const string DS_INFORMATION	 = "Information";
		public const string DS_WARNING		 = "Warning";
		public const string DS_CRITICAL		 = "Critical";
		public const string DS_ZONE			 = "Soft Alarms";
		public const string DS_INFO			 = "Info";
		public const string DS_ZERO			 = "0";
		public const string DS_ONE			 = "1";
		public const string DS_TWO			 = "2";
		private bool disposed = false;

		#region Constructor and Dispose
        /// <summary>
        /// The handler is attached before fetching starts, so no DS error event can be raised
        /// before DsErrorEvent is listening; the beeper then sees every later change to the list.
        /// </summary>
        public AlarmCollection()
        {
            _dsErrorMessages.DsErrorEvent += DsErrorEvent;
            _dsErrorMessages.StartGettingDSErrorMessages();
            CollectionChanged += _beeper.CollectionChanged;
        }

        /// <summary>
        /// Dispose(false) returns at once, so the finalizer releases nothing.
        /// </summary>
        ~AlarmCollection()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only an explicit Dispose does any work, and only once; the disposed flag also makes
		/// OnListChanged ignore later batches.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposing || disposed)
				return;

            _dsErrorMessages.DsErrorEvent -= DsErrorEvent;
            _dsErrorMessages.StopGettingDSErrorMessages();
            CollectionChanged -= _beeper.CollectionChanged;

            if (_dsErrorMessages != null)
            {
                _dsErrorMessages.Dispose();
                _dsErrorMessages = null;
            }

			disposed = true;
		}
		#endregion

		public DSConnection GetDSConnectionByEventId(string eventId)
		{
			return _dsErrorMessages.GetDSConnectionByEventId(eventId);
		}

		public void ForceDatabaseQuery()
		{
			_dsErrorMessages.ForceRequery();
		}

		/// <summary>
		/// While true, DisplayAlarmOutputContent returns early and new alarms are added without the
		/// alarm page being shown.
		/// </summary>
		private bool pauseForceDisplay;
		public bool PauseForceDisplay
		{
			get { return pauseForceDisplay; }
			set { pauseForceDisplay = value; }
		}

		#region Active Alarms
		protected DSMessages _dsErrorMessages = new DSMessages();
		/// <summary>
		/// Holds started alarms that arrived without an event ID, keyed by GetAlarmKey, so the
		/// matching stop event can reuse the start's generated ID. Access happens inside
		/// lock(_activeAlarms).
		/// </summary>
		private Dictionary<string, AlarmListItem> _activeAlarms = new Dictionary<string, AlarmListItem>();
		/// <summary>
		/// Hooked to CollectionChanged in the constructor.
		/// </summary>
		private Beeper _beeper = new Beeper(Beeper.ChangedAction.Add);

		protected void RemoveActiveAlarm(AlarmListItem item)
		{
			_activeAlarms.Remove(GetAlarmKey(item));
		}

		protected AlarmListItem GetActiveAlarm(AlarmListItem item)
		{
			AlarmListItem activeAlarm = null;
			_activeAlarms.TryGetValue(GetAlarmKey(item), out activeAlarm);

			return activeAlarm;
		}

		protected void AddActiveAlarm(AlarmListItem item)
		{
			_activeAlarms.Add(GetAlarmKey(item), item);
		}

		/// <summary>
		/// Source hash 12345, camera "Lobby", type "Motion" gives "12345:Lobby:Motion"; a null
		/// source uses 0, giving "0:Lobby:Motion".
		/// </summary>
		protected string GetAlarmKey(AlarmListItem item)
		{
			int sourceHash = (item.Source != null) ? item.Source.GetHashCode() : 0;
			return string.Format("{0}:{1}:{2}", sourceHash, item.CameraName, item.EventType);
		}
        #endregion

		/// <summary>
		/// When called off the main page's thread, it re-invokes itself synchronously through the
		/// dispatcher, so SystemIsReceivingAlarms runs only on that thread.
		/// </summary>
		protected void DsErrorEvent(AlarmListItem alarmItem)
		{
			if (!App.IntegralApplication.MainPage.CheckAccess())
			{
				App.IntegralApplication.MainPage.Dispatcher.Invoke(new DSMessages.DSErrorHandler(DsErrorEvent), alarmItem);
				return;
			}

			SystemIsReceivingAlarms(alarmItem);
		}

		/// <summary>
		/// The DS string types map to the DS error or zone popup settings; recorder types map to
		/// their own setting. Stop and any unmatched type always return true.
		/// </summary>
		public bool IsShowingEventType(string type)
		{
			switch (type)
			{
				case AlarmCollection.DS_ERROR_MESSAGE:
				case AlarmCollection.DS_INFORMATION:
				case AlarmCollection.DS_WARNING:
				case AlarmCollection.DS_CRITICAL:
					return LocalCache.Instance.AlarmPopup.ShowDsErrorAlarms;

				case AlarmCollection.DS_ZERO:
				case AlarmCollection.DS_ONE:
				case AlarmCollection.DS_TWO:
					return LocalCache.Instance.AlarmPopup.ShowZoneAlarms;

				default:
					break;
			}
			
			if (type == RecorderEventType.HardAlarm.ToString())
				return LocalCache.Instance.AlarmPopup.ShowHardAlarms;

			if (type == RecorderEventType.Manual.ToString())
				return LocalCache.Instance.AlarmPopup.ShowManualRecAlarms;

			if (type == RecorderEventType.Analytics.ToString())
				return LocalCache.Instance.AlarmPopup.ShowAnalyticAlarms;

			if (type == RecorderEventType.Motion.ToString())
				return LocalCache.Instance.AlarmPopup.ShowMotionAlarms;

			if (type == RecorderEventType.Serial.ToString())
				return LocalCache.Instance.AlarmPopup.ShowSerialAlarms;

			if (type == RecorderEventType.SoftAlarm.ToString())
				return LocalCache.Instance.AlarmPopup.ShowSoftAlarms;

			if (type == RecorderEventType.Trigger.ToString())
				return LocalCache.Instance.AlarmPopup.ShowTriggerAlarms;

			if (type == RecorderEventType.VideoLoss.ToString())
				return LocalCache.Instance.AlarmPopup.ShowVideoLossAlarms;

			if (type == RecorderEventType.Stop.ToString())
				return true;

			// If type does not match any above, return default value.
			return true;
		}

		/// <summary>
		/// Tells OnListChanged which event types should trigger a DS requery. Motion and analytics
		/// only do so when DSMessages reports zones of that kind; Manual, Stop and unknown types
		/// never do.
		/// </summary>
		public bool ShouldForceRefresh(string type)
		{
			if (type == RecorderEventType.HardAlarm.ToString())
				return true;

			if (type == RecorderEventType.Motion.ToString())
				return _dsErrorMessages.HasMotionZones;

			if (type == RecorderEventType.Analytics.ToString())
				return _dsErrorMessages.HasAnalyticZones;

			if (type == RecorderEventType.Serial.ToString())
				return true;

			if (type == RecorderEventType.Trigger.ToString())
				return true;

			if (type == RecorderEventType.VideoLoss.ToString())
				return true;

			if (type == RecorderEventType.SoftAlarm.ToString())
				return true;

			return false;
		}

		/// <summary>
		/// True only for channels whose source is a Blackjack or QuattroBlackjack recorder; a null
		/// channel or a non-recorder source returns false.
		/// </summary>
		public bool ShouldForceRefresh(IDataChannel channel)
		{
			if (channel == null)
				return false;
			
			if (!(channel.Source is IRecorder))
				return false;

			IRecorder recorder = channel.Source as IRecorder;
			if (recorder.DVRType == SystemType.Blackjack || recorder.DVRType == SystemType.QuattroBlackjack)
				return true;
			
			return false;
		}

		private DateTime lastForceRefresh = DateTime.MinValue;
		public DateTime LastForceRefresh
		{
			get { return lastForceRefresh; }
			protected set { lastForceRefresh = value; }
		}

		/// <summary>
		/// Builds an AlarmListItem from an added transaction and gives it an event ID before
		/// passing it on. Deleted items and other change types are ignored.
		/// </summary>
		protected void HandleTransactionItem(DataTransactionItem transactionItem, System.ComponentModel.ListChangedType changeType)
		{
			if (transactionItem == null) return;

			string temp = null;
			switch (changeType)
			{
				case System.ComponentModel.ListChangedType.ItemAdded:
				{
					AlarmListItem alarmListItem = new AlarmListItem();
					alarmListItem.StartTime = transactionItem.TimeStamp;

					// A null EndTime marks the alarm as still active; a non-alarmed transaction is
					// a finished event ending at its timestamp.
					bool isAlarmed = transactionItem.Alarmed;
					if (isAlarmed) alarmListItem.EndTime = null;
					else alarmListItem.EndTime = transactionItem.TimeStamp;

					if (transactionItem.Channel.Source != null)
					{
						alarmListItem.Source = transactionItem.Channel.Source;
					}
                    
					// The same temp variable is reused for each lookup.
					transactionItem.TryGetValue("CameraName", ref temp); alarmListItem.CameraName = temp;
					transactionItem.TryGetValue("RecorderEventType", ref temp); alarmListItem.EventType = temp;
					transactionItem.TryGetValue("FrameCount", ref temp); alarmListItem.FrameCount = temp;
					transactionItem.TryGetValue("AlarmName", ref temp); alarmListItem.AlarmName = temp;
					alarmListItem.ItemMarked = false;
					alarmListItem.Description = transactionItem.ToString();

					// Serial events are instantaneous: start equals end and they are never treated
					// as active, so they never enter _activeAlarms.
					if (alarmListItem.EventType == RecorderEventType.Serial.ToString())
					{
						alarmListItem.EndTime = alarmListItem.StartTime;
						isAlarmed = false;
					}

					// Without a camera name, the "Trigger" value is read as a camera number. For
					// example, "3" looks up camera 3 on the source; non-numeric or negative values
					// are skipped.
					if (string.IsNullOrEmpty(alarmListItem.CameraName) && alarmListItem.Source != null && transactionItem.TryGetValue("Trigger", ref temp))
					{
						int camNum;
						if (int.TryParse(temp, out camNum) && camNum >= 0)
						{
							ICamera cam = alarmListItem.Source.Cameras.FindByNumber(camNum);
							if (cam != null) alarmListItem.CameraName = cam.Name;
						}
					}

					// With JPEG export enabled, rows are created with clearing disabled.
					if (LocalCache.Instance.AlarmPopup.JPEGExportEnabled)
					{
						alarmListItem.AllowClear = false;
					}

					// An empty or "0" event ID means the recorder gave none, so one is derived
					// from pairing with _activeAlarms; any other value is used as-is.
					transactionItem.TryGetValue("EventID", ref temp);
					if (string.IsNullOrEmpty(temp) || temp == DS_ZERO) //Default value in the FXML
					{
						// We need to lock, since we're modifying shared collection state and we're
						// doing a find/remove/add that needs to be atomic.
						lock (_activeAlarms)
						{
							AlarmListItem activeAlarm = null;

							// Only a stop (non-alarmed) transaction looks up an open start; a
							// start always gets a fresh ID.
							if (!transactionItem.Alarmed)
								activeAlarm = GetActiveAlarm(alarmListItem);

							if (activeAlarm != null)
							{
								alarmListItem.EventID = activeAlarm.EventID;
								// The stop takes the start's ID, so AddModifyAlarmItem can merge
								// it into the existing row, and the pairing entry is released.
								RemoveActiveAlarm(alarmListItem);
							}
							else
							{
								alarmListItem.EventID = Guid.NewGuid().ToString();
								// Clearing any old entry under the same key first keeps the
								// following Add from throwing on a duplicate key when a second
								// start arrives before its stop.
								RemoveActiveAlarm(alarmListItem);

								if (isAlarmed)
									AddActiveAlarm(alarmListItem);
							}
						}
					}
					else
					{
						alarmListItem.EventID = temp;
					}

					SystemIsReceivingAlarms(alarmListItem);
				}
				break;

				case  System.ComponentModel.ListChangedType.ItemDeleted:
					break;
			}
		}

		/// <summary>
		/// In per-system mode, the alarm is added only if its source recorder belongs to a system
		/// with alarm popup enabled; the first matching system wins. Otherwise every alarm is
		/// added.
		/// </summary>
		protected void SystemIsReceivingAlarms(AlarmListItem alarmListItem)
		{
			// If we are managing this alarm as part of a selected system, add it.
			if (LocalCache.Instance.AlarmPopup.AllowUniqueSystemConfig)
			{
				IDVRSystem system;
				foreach (IIntegralSystem integralSystem in LocalCache.Instance.Systems)
				{
					system = integralSystem.DvrSystem;
					if (!integralSystem.AlarmPopup || system == null)
						continue;

					if (system.Recorders.Contains(alarmListItem.Source as IRecorder))
					{
						AddModifyAlarmItem(alarmListItem);
						break;
					}
				}
			}
			else
			{
				// Probably updated from log files (singular alarm popup), go ahead and add it.
				AddModifyAlarmItem(alarmListItem);
			}
		}

	    /// <summary>
	    /// Inserts a new row in newest-first order, or merges into an existing equal row. It then
	    /// trims the list, may show the alarm page, and may select the row.
	    /// </summary>
	    public void AddModifyAlarmItem(AlarmListItem item)
		{
			if (item == null || !LocalCache.Instance.AlarmPopup.IsEnabled) return;

            int lastIndex = IndexOf(item);
			if (lastIndex < 0)
			{
                // Insert it below the start time of the current time
                DateTime time = item.DisplayStartTime;
                // Finds the first row that started no later than the new one. For example, with
                // rows at 10:05, 10:00 and 9:50, a 10:02 alarm goes to index 1, a 10:10 alarm to
                // index 0 and a 9:40 alarm to the end.
                AlarmListItem alarm = Items.FirstOrDefault(delegate(AlarmListItem i)
                {
                    return i.DisplayStartTime <= time;
                });

                lastIndex = (alarm != null) ? IndexOf(alarm) : -1;
                if (lastIndex < 0) lastIndex = Count; // Item should be last since it started before all other items

				lock (App.IntegralApplication.AlarmListLock)
				{
					InsertItem(lastIndex, item);
				}
			}
			else
			{
				// Since this is an existing item, use the earliest start time.
				if (this[lastIndex].StartTime < item.StartTime) item.StartTime = this[lastIndex].StartTime;

				// The merged row keeps the earliest start, the later end, a set mark and the old
				// AllowClear. If the old row's EndTime is null, the comparison is false and the
				// new end is kept.
				AlarmListItem i = this[lastIndex];
				if (i.EndTime > item.EndTime) item.EndTime = i.EndTime; 
				if (i.ItemMarked) item.ItemMarked = i.ItemMarked;
				item.AllowClear = i.AllowClear;
 
                lock (App.IntegralApplication.AlarmListLock)
                {
						SetItem(lastIndex, item);
                }
			}

			// Rows are removed from the end, which holds the oldest, until the count is within
			// MaxAlarmsInList; their pairing entries are dropped too.
			while (Count > LocalCache.Instance.AlarmPopup.MaxAlarmsInList)
			{
				RemoveActiveAlarm(this[Count - 1]);
				lock (App.IntegralApplication.AlarmListLock)
				{
					RemoveAt(Count - 1);
				}
			}

			DisplayAlarmOutputContent();
			// Selection happens if any of these holds.
			bool isActiveAlarm = item.EndTime == null;
		    bool isSerialAlarm = item.StartTime == item.EndTime;
			bool isZoneAlarm = item.Description.Contains(Resources.DsMessages_ZoneAlarm);
            bool isNonSerialAlarm = item.EventType != RecorderEventType.Serial.ToString();

            if (ShouldSelectLatestAlarm() && (isActiveAlarm || isSerialAlarm || isZoneAlarm || isNonSerialAlarm))
			{
				// Switch to the latest alarm after an insert.
				App.IntegralApplication.AlarmPage.SelectLatestAlarm(lastIndex);
			}
		}

		/// <summary>
		/// Only when the setting is on and the alarm page is the selected output.
		/// </summary>
		private static bool ShouldSelectLatestAlarm()
		{
			return LocalCache.Instance.Configurations.AlarmPageAlarmSelect && 
                    App.IntegralApplication.OutputManager.SelectedOutput == App.IntegralApplication.AlarmPage;
		}

		/// <summary>
		/// Default 5 seconds between automatic displays; a negative value turns the throttle off.
		/// </summary>
		private TimeSpan _minTimeBetweenDisplays = TimeSpan.FromSeconds(5);
		private DateTime _lastDisplayTime = DateTime.MinValue;
		public DateTime LastDisplayTime
		{
			get { return _lastDisplayTime; }
			protected set { _lastDisplayTime = value; }
		}
		public TimeSpan MinTimeBetweenDisplays
		{
			get { return _minTimeBetweenDisplays; }
			set { _minTimeBetweenDisplays = value; }
		}

		/// <summary>
		/// Exits early if the popup is disabled, set to manual display, or paused, or if it is
		/// inside the throttle window. Otherwise it raises or restores the alarm page according to
		/// the display option.
		/// </summary>
		protected void DisplayAlarmOutputContent()
		{
			if (!LocalCache.Instance.AlarmPopup.IsEnabled) return;

			if (LocalCache.Instance.AlarmPopup.DisplayOption == AlarmPopupDisplayOption.ManualDisplay) return;
			
			if (PauseForceDisplay) return;

			// If the last display was at 12:00:00 and it is now 12:00:03, 3 s is less than 5 s, so
			// nothing happens. The timestamp is updated before any UI work.
			if (MinTimeBetweenDisplays >= TimeSpan.Zero &&
				DateTime.Now.Subtract(LastDisplayTime) < MinTimeBetweenDisplays)
				return;

			LastDisplayTime = DateTime.Now;

			IOutputManager outputManager = App.IntegralApplication.OutputManager;

			// Check if alarm panel is open, if so, activate it (if needed)
			if (outputManager.SelectedOutput != App.IntegralApplication.AlarmPage)
			{
				// Set once the alarm page is among the open outputs. A floating page is only
				// restored and activated when the option is AlwaysUndocked; a docked one is
				// selected through SetOutput.
				bool found = false;
				foreach (IOutputContent content in App.IntegralApplication.OutputManager.Outputs)
				{
					if (content != App.IntegralApplication.AlarmPage)
						continue;

					if (App.IntegralApplication.OutputManager.SelectedOutput != content)
					{
						OutputContentControl controlHost = OutputManager.GetHostControl(content as DependencyObject);
						if (controlHost != null && controlHost.DockingHost is global::System.Windows.Window)
						{
							if (LocalCache.Instance.AlarmPopup.DisplayOption == AlarmPopupDisplayOption.AlwaysUndocked)
							{
								global::System.Windows.Window window = controlHost.DockingHost as global::System.Windows.Window;
								if (window.WindowState == System.Windows.WindowState.Minimized)
									window.WindowState = System.Windows.WindowState.Normal;

								window.Activate();
							}
						}
						else
							App.IntegralApplication.OutputManager.SetOutput(App.IntegralApplication.AlarmPage);
					}
					found = true;
					break;
				}

				// Clicking the SetOutput doesn't necessarily mean that the output is to be opened, 
				// it could also mean that UX is setting focus to that page, so only open a new page
				// if this doesn't exist - see JTR-1524 for details on why you should not shotgun through options like this
				if (!found)
				{
					switch (LocalCache.Instance.AlarmPopup.DisplayOption)
					{
						case AlarmPopupDisplayOption.AlwaysUndocked:
							// A new floating page starts 700 units tall and is then clamped to and
							// centred on the screen under its top-left corner.
							App.IntegralApplication.AlarmPage.Height = 700;

							App.IntegralApplication.OutputManager.SetOutput(App.IntegralApplication.AlarmPage, SetOutputType.Float);
							OutputContentControl controlHost = OutputManager.GetHostControl(App.IntegralApplication.AlarmPage);
							if (controlHost != null && controlHost.DockingHost is global::System.Windows.Window)
							{
								global::System.Windows.Window window = controlHost.DockingHost as global::System.Windows.Window;
								Screen screen = Screen.FromPoint(new System.Drawing.Point((int)window.Left, (int)window.Top));
								if (window.ActualWidth > screen.Bounds.Width) window.Width = screen.Bounds.Width;
								if (window.ActualHeight > screen.Bounds.Height) window.Height = screen.Bounds.Height;

								// With a screen at X 0 and width 1920 and a window 800 wide, the
								// left edge becomes 0 + (1920 - 800) / 2 = 560.
								int topLeftScreenX = screen.Bounds.X + (screen.Bounds.Width - (int)window.ActualWidth) / 2;
								int topLeftScreenY = screen.Bounds.Y + (screen.Bounds.Height - (int)window.ActualHeight) / 2;
								window.Left = topLeftScreenX;
								window.Top = topLeftScreenY;
							}
							break;

						case AlarmPopupDisplayOption.AlwaysDocked:
							App.IntegralApplication.OutputManager.SetOutput(App.IntegralApplication.AlarmPage, SetOutputType.First);
							RestoreAlarmTab();
							break;
					}
				}
				// After the page is brought up, index 0, the newest row, is selected.
				App.IntegralApplication.AlarmPage.SelectLatestAlarm(0);
			}
			else
			{
				RestoreAlarmTab();
				if (App.IntegralApplication.AlarmPage.SelectedAlarm == null)
					App.IntegralApplication.AlarmPage.SelectLatestAlarm(0);
			}
		}

		/// <summary>
		/// Un-minimizes and activates the alarm page's window only when it is hosted in a Window
		/// and the option is AlwaysUndocked or AlwaysDocked.
		/// </summary>
		private void RestoreAlarmTab()
		{
			IOutputContent outputContent = App.IntegralApplication.AlarmPage;
			OutputContentControl controlHost = OutputManager.GetHostControl(outputContent as DependencyObject);
			if (controlHost == null || !(controlHost.DockingHost is global::System.Windows.Window))
				return;

			if (LocalCache.Instance.AlarmPopup.DisplayOption != AlarmPopupDisplayOption.AlwaysUndocked &&
				LocalCache.Instance.AlarmPopup.DisplayOption != AlarmPopupDisplayOption.AlwaysDocked)
				return;

			global::System.Windows.Window window = controlHost.DockingHost as global::System.Windows.Window;
			if (window.WindowState != WindowState.Minimized)
				return;

			window.WindowState = WindowState.Normal;
			window.Activate();
		}

		/// <summary>
		/// Linear search by event ID under the shared alarm-list lock; returns -1 when no row
		/// matches.
		/// </summary>
		public int IndexOf(string eventId)
		{
			// In case this is being added to, we need to properly lock on the operation.
			lock (App.IntegralApplication.AlarmListLock)
			{
				foreach (AlarmListItem alarmListItem in Items)
				{
					if (alarmListItem.EventID == eventId)
						return IndexOf(alarmListItem);
				}
				return -1;
			}
		}


		#region IDataTransactionItemHandler
		public void HandleClientAction(DataTransactionItem action)
		{
		}

		public void OnCurrentIndexChanged(DataTransactionItemCollection list, int currentIndex)
		{
		}

		/// <summary>
		/// Consumes a whole batch under a lock on the list. It may force a throttled DS requery,
		/// drops hidden types and recorders whose system lacks the "Alarm Activity" right, and
		/// queues the rest to the dispatcher. The list is then cleared.
		/// </summary>
		public void OnListChanged(DataTransactionItemCollection list, System.ComponentModel.ListChangedEventArgs e)
		{
			if (list == null || disposed)
				return;

			// If we are scanning systems, we need to lock
			// the DataTransactionItemCollection before we access it.
			// Alarms do not care about what account (roles, views, PTZ, etc.) is being accessed,
			// only if the Recorder is part of the currently logged-in Domain.
			lock (list)
			{
				foreach (DataTransactionItem item in list)
				{
					if (item == null)
						continue;

					string type = item["RecorderEventType"];
					IDVRSystem system;
			
					if (ShouldForceRefresh(type) && ShouldForceRefresh(item.Channel) && item.Alarmed)
					{
						// Requeries are at least 500 ms apart. The MinValue check ensures the
						// first qualifying event always requeries.
						if (LastForceRefresh == DateTime.MinValue || DateTime.Now.Subtract(LastForceRefresh).TotalMilliseconds > 500)
						{
							_dsErrorMessages.ForceRequery();
							LastForceRefresh = DateTime.Now;
						}
					}

					if (!IsShowingEventType(type))
						continue;

					if (item.Channel.Source != null && item.Channel.Source is IRecorder)
					{
						system = (item.Channel.Source as IRecorder).DVRSystem;
						if (system != null && !system.UserRights.HasRight("Alarm Activity"))
							continue;
					}

					// BeginInvoke returns at once, so the item is processed after the lock is
					// released.
					App.IntegralApplication.MainPage.Dispatcher.BeginInvoke(
						(Action)(() => HandleTransactionItem(item, e.ListChangedType)));
					
				}
				// Clearing marks the batch as consumed, so items are not handled twice on the next
				// change.
				list.Clear();
			}
		}
		#endregion

		#region Alarm Start/Stop Management

		/// <summary>
		/// Restarts alarm rendering for every system. Connected Blackjack systems with all listed
		/// rights also get a DS repost, unless both DS error and zone alarms are hidden.
		/// </summary>
		public void UpdateAllAlarmsSettings()
		{
			IDVRSystem system;

			foreach (IIntegralSystem integralSystem in LocalCache.Instance.Systems)
			{
				system = integralSystem.DvrSystem;
				if (system == null)
					continue;
				
				UpdateAlarmSettings(system);
				if (!LocalCache.Instance.AlarmPopup.ShowDsErrorAlarms && !LocalCache.Instance.AlarmPopup.ShowZoneAlarms)
					continue;

				if (system.IsConnected && system.SystemType == SystemType.Blackjack &&
					system.UserRights.HasRight(system, UserRightList.RetrieveBlackjackEvents, UserRightList.SubscribeBlackjackConfig, UserRightList.SubscribeRoles, UserRightList.PublicSettings))
					_dsErrorMessages.ForceRepost();
			}

		}
		
		/// <summary>
		/// Only the first data channel of each recorder is used.
		/// </summary>
		public void StopAlarms(IDVRSystem system)
		{
			foreach (IRecorder recorder in system.Recorders)
			{
				if (recorder.DataChannels.Count > 0)
					StopAlarms(recorder.DataChannels[0]);
			}

		}

		public void UpdateAlarmSettings(IDVRSystem system)
		{
			foreach (IRecorder recorder in system.Recorders)
			{
				if (recorder.DataChannels.Count > 0)
					StartAlarms(recorder.DataChannels[0]);
			}
		}

		public void StopAlarms(IDataChannel channel)
		{
			IStreamRenderInfo info = GetExistingAlarmRenderInfo(channel);
			if (info == null) return;

			AlarmRenderInfo.Remove(info);
			info.Unrender();
		}

		/// <summary>
		/// Stopping first means a repeated start replaces the channel's render info instead of
		/// adding a second one. With JPEG export on, only soft alarms and triggers are requested;
		/// otherwise all types are requested, with a motion camera filter.
		/// </summary>
		public void StartAlarms(IDataChannel channel)
		{
			if (channel == null) return;

			StopAlarms(channel);

			RenderParameter rp = new RenderParameter(App.IntegralApplication.AlarmList);
			if (LocalCache.Instance.AlarmPopup.JPEGExportEnabled)
			{
				var recorderEventFilter = RecorderEventType.SoftAlarm | RecorderEventType.Trigger;
				rp.AddParameter("DATA_FILTER", recorderEventFilter); // recorder event type is what is used for per recorder parameters (JTR-1264)
			}
			else
			{
				rp.AddParameter("DATA_MOTIONCAMERAFILTER", channel.Source.Cameras);
				rp.AddParameter("DATA_FILTER", RecorderEventType.EnableAll); // recorder event type is what is used for per recorder parameters (JTR-1264)
			}
			IStreamRenderInfo info = channel.Render(rp);
			if (info != null)
				AlarmRenderInfo.Add(info);
		}

	    /// <summary>
	    /// Render handles for active alarm subscriptions, matched to channels by source.
	    /// </summary>
	    private List<IStreamRenderInfo> _alarmRenderInfo = new List<IStreamRenderInfo>();
		protected List<IStreamRenderInfo> AlarmRenderInfo
		{
			get { return _alarmRenderInfo; }
		}

		/// <summary>
		/// Returns the first entry whose source is the channel's source, or null.
		/// </summary>
		public IStreamRenderInfo GetExistingAlarmRenderInfo(IDataChannel channel)
		{
			return AlarmRenderInfo.Find((info) => channel.Source == info.Source);
		}
		#endregion
	}
}
