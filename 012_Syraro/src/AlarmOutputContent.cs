/*
 * A WPF alarm page that lists alarms and, for the selected one, shows video in a live pane and a
 * recorded playback pane. Selecting a row collects the alarm's stream and any associated zone
 * cameras, starts an asynchronous search over the alarm's time window, and points the live panel
 * at the same streams; OnSearchComplete later puts the search results into the search panel.
 * Clearing, marking valid or false, and adding notes can talk to a JPEG export service, with
 * running exports tracked in ActiveExports by system IP and camera number. While the control is
 * loaded, a background loop re-checks every five seconds which listed system alarms are still
 * unacknowledged. The flags _inSearch, IsClearing and _checkAcknowledgedAlarms coordinate these
 * paths.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using ObraNia.Context;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;
using Integral.Common.Persistence;
using Integral.Common.Utility;
using Integral.ErrorHandler;
using JpegExportAPI;
using Syraro.Alarms;
using System.Diagnostics;
using Syraro.Properties;
using System.ComponentModel;

namespace Syraro
{
    public class AlarmOutputContent : OutputAlarmPopup, IOutputContent, IDisposable, IGenerateContext
    {
        private string _text;
        private string _type;
        private bool _visible;
        /// <summary>
        /// Set once the search box text has been fully selected for the current focus; it stops a
        /// later mouse-up from selecting again, and losing focus resets it.
        /// </summary>
        private bool _alreadyFocused;
        /// <summary>
        /// Run flag for the background acknowledgement loop. It is written on the UI thread and
        /// read by the worker, which exits once it sees false.
        /// </summary>
        private bool _checkAcknowledgedAlarms;
        private IRenderPanel _livePanel;
        private IRenderPanel _searchPanel;
        /// <summary>
        /// The playback search currently in use. StartSearchForSearchGroup replaces it, and
        /// DisposeSearch unhooks, disposes and nulls it.
        /// </summary>
        private Search _search;
        /// <summary>
        /// Running JPEG exports keyed by system IP address, a dot and a camera number, so camera 3
        /// gives a key ending in ".3". Several keys can point at the same CameraExport.
        /// </summary>
        private Dictionary<string, ExtendedAlarmInfo> _activeExports;

        /// <summary>
        /// The render group the pending search was started for. OnSearchComplete builds its result
        /// group from it and does nothing while it is null.
        /// </summary>
        protected ObraNia.Sources.RenderGroup SearchRenderGroup { get; set; }
        /// <summary>
        /// True from the start of a search until OnSearchComplete finishes or ClearAlarms resets
        /// it. While it is set, StartSearchForSearchGroup refuses to begin another search.
        /// </summary>
        private bool _inSearch = false;
        /// <summary>
        /// Re-entry guard so that only one OnSearchComplete body runs at a time.
        /// </summary>
        private bool _inThisEvent = false;

        public delegate void ButtonClickHandler(AlarmListItem item);

        /// <summary>
        /// Raised by ClearAlarm for each alarm that passes its rights, confirmation and note
        /// checks, just before the alarm is removed from AlarmPageList.
        /// </summary>
        public event ButtonClickHandler ClearButtonClicked;
        
        public enum AlarmPane { Live, Playback }

        private Dictionary<string, ExtendedAlarmInfo> ActiveExports
        {
            get { return _activeExports; }
            set { _activeExports = value; }
        }

        /// <summary>
        /// Builds both panels with the layouts stored in LocalCache and makes the playback panel
        /// loop its clip. The SearchPanel setter subscribes to its events, but the private
        /// LivePanel setter does not, so the live panel's handlers are attached here at the end.
        /// </summary>
        public AlarmOutputContent()
        {
            IRenderPanel livePanel = RenderPanelHelper.GenerateBasicLiveAlarmRenderPanel();
            livePanel.LayoutFormat = LocalCache.Instance.Configurations.AlarmPageLiveLayout;
            LivePanel = livePanel;
            RenderPanel searchPanel = RenderPanelHelper.GenerateBasicSearchAlarmRenderPanel();
            searchPanel.LayoutFormat = LocalCache.Instance.Configurations.AlarmPagePlaybackLayout;
            searchPanel.LoopContinuously = true;
            SearchPanel = searchPanel;

            PART_AlarmList.SelectionChanged += PART_AlarmList_SelectionChanged;

            // Created here so the clear, valid and note handlers always find a dictionary.
            ActiveExports = new Dictionary<string, ExtendedAlarmInfo>();
            _alreadyFocused = false;
            IsClearing = false;

            // Each time the live panel gets a new render group, its on-screen display settings are
            // reloaded.
            LivePanel.RenderGroupChanged += OnLiveRenderGroupChanged;
            LivePanel.SelectionChanged += OnLiveSelectionChanged;
        }

        /// <summary>
        /// Shows or hides one pane and reflows the two-column grid. When both panes are visible
        /// they sit in columns 0 and 1 with the splitter between them; a single visible pane spans
        /// both columns. Calls from other threads are re-run synchronously on the dispatcher.
        /// </summary>
        public void HideAlarmPanel(AlarmPane pane, bool hide)
        {
            if (!this.CheckAccess())
            {
                Dispatcher.Invoke(() => HideAlarmPanel(pane, hide));
                return;
            }


            // Pausing or clearing happens before the visibility change, so hidden panes stop using
            // video.
            HaltRenderPanel(pane, hide);

            if (hide)
            {
                switch (pane)
                {
                    case AlarmPane.Live:
                        PART_LiveView.Visibility = Visibility.Collapsed;
                        // With the live pane gone, the playback pane moves to column 0 and spans
                        // both columns, and the vertical splitter is hidden.
                        if (PART_SearchView.Visibility == Visibility.Visible)
                        {
                            PART_VertSplit.Visibility = Visibility.Collapsed;
                            PART_SearchView.SetValue(Grid.ColumnProperty, 0);
                            PART_SearchView.SetValue(Grid.ColumnSpanProperty, 2);
                        }
                        break;
                    case AlarmPane.Playback:
                        PART_SearchView.Visibility = Visibility.Collapsed;
                        if (PART_LiveView.Visibility == Visibility.Visible)
                        {
                            PART_VertSplit.Visibility = Visibility.Collapsed;
                            PART_LiveView.SetValue(Grid.ColumnSpanProperty, 2);
                        }
                        break;
                }
            }
            else
            {
                switch (pane)
                {
                    case AlarmPane.Live:
                        PART_LiveView.Visibility = Visibility.Visible;
                        if (PART_SearchView.Visibility == Visibility.Visible)
                        {
                            // Both panes are now visible, so each gets one column again and the
                            // playback pane goes back to column 1.
                            PART_VertSplit.Visibility = Visibility.Visible;
                            PART_SearchView.SetValue(Grid.ColumnSpanProperty, 1);
                            PART_SearchView.SetValue(Grid.ColumnProperty, 1);
                            PART_LiveView.SetValue(Grid.ColumnSpanProperty, 1);
                        }
                        else
                        {
                            PART_LiveView.SetValue(Grid.ColumnSpanProperty, 2);
                        }
                        break;
                    case AlarmPane.Playback:
                        PART_SearchView.Visibility = Visibility.Visible;
                        if (PART_LiveView.Visibility == Visibility.Visible)
                        {
                            PART_VertSplit.Visibility = Visibility.Visible;
                            PART_SearchView.SetValue(Grid.ColumnSpanProperty, 1);
                            PART_SearchView.SetValue(Grid.ColumnProperty, 1);
                            PART_LiveView.SetValue(Grid.ColumnSpanProperty, 1);
                        }
                        else
                        {
                            PART_SearchView.SetValue(Grid.ColumnProperty, 0);
                            PART_SearchView.SetValue(Grid.ColumnSpanProperty, 2);
                        }
                        break;
                }
            }

            // The top grid row holds the video panes. If it was collapsed to zero and a pane is
            // visible again, its height is set to the list row's height divided by 2.5; a
            // 500-pixel list row gives a 200-pixel video row.
            if (PART_LiveView.Visibility == Visibility.Visible || PART_SearchView.Visibility == Visibility.Visible)
            {
                //Restore split to 2.5
                if (PART_MainGrid.RowDefinitions[0].ActualHeight == 0)
                {
                    PART_HorSplit.Visibility = Visibility.Visible;

                    var tempHeight = PART_MainGrid.RowDefinitions[1].ActualHeight;
                    PART_MainGrid.RowDefinitions[0].Height = new GridLength((tempHeight / 2.5));
                    // Forces a layout pass so ActualHeight is current for the next call, which
                    // checks whether row 0 is zero.
                    PART_MainGrid.UpdateLayout();
                }
            }
            else
            {
                // With neither pane visible, the top row and horizontal splitter collapse so the
                // alarm list takes the whole grid.
                PART_HorSplit.Visibility = Visibility.Collapsed;
                PART_MainGrid.RowDefinitions[0].Height = new GridLength(0.0);
                PART_MainGrid.UpdateLayout();
            }
        }

        /// <summary>
        /// Playback is paused or resumed through the current search and does nothing if there is no
        /// search. Live is cleared when hidden; showing it does nothing here, because
        /// SwitchVideoToSelectedAlarm fills it again. Errors are traced, and if a debugger is
        /// attached it breaks.
        /// </summary>
        private void HaltRenderPanel(AlarmPane pane, bool hide)
        {
            try
            {
                switch (pane)
                {
                    case AlarmPane.Playback:
                        if (_search == null)
                            return;

                        if (hide) _search.Pause();
                        else _search.Play();
                        break;

                    case AlarmPane.Live:
                        if (hide)
                        {
                            _livePanel.Clear();
                        }
                        break;
                }
            }
            catch (Exception exc)
            {
                if (Debugger.IsAttached)
                    Debugger.Break();

                Trace.WriteLine(exc);
            }
        }

        /// <summary>
        /// Runs later on the dispatcher. Selecting tiles in the live panel clears the search
        /// panel's selection, so SelectedContext reports one panel, and listeners are then told the
        /// selection changed.
        /// </summary>
        private void OnLiveSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Dispatcher.BeginInvoke((ThreadStart)(() =>
            {
                if (LivePanel.SelectedItems.Count > 0)
                    SearchPanel.SelectedItems.Clear();

                OnSelectedContextChanged();
            }));
        }

        /// <summary>
        /// Mirror of the live handler: selecting tiles in the search panel clears the live
        /// selection before SelectedContextChanged is raised.
        /// </summary>
        private void OnSearchSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Dispatcher.BeginInvoke((ThreadStart)(() =>
            {
                if (SearchPanel.SelectedItems.Count > 0)
                    LivePanel.SelectedItems.Clear();

                OnSelectedContextChanged();
            }));
        }

        protected virtual void OnLiveRenderGroupChanged(object sender, RoutedEventArgs e)
        {
            RenderPanelHelper.LoadOSDSettings(LivePanel);
        }

        protected virtual void OnSearchRenderGroupChanged(object sender, RoutedEventArgs e)
        {
            RenderPanelHelper.LoadOSDSettings(SearchPanel);
        }

        /// <summary>
        /// True while ClearAlarms is running its bulk loop. It stops list selection changes from
        /// switching video, and stops ClearAlarm from asking for a note for each alarm.
        /// </summary>
        public bool IsClearing { get; protected set; }

        /// <summary>
        /// With JPEG export on, the valid and false buttons are disabled for an alarm that has
        /// already been marked, so it can't be marked twice. Any other selection change switches
        /// the video panes to the newly selected alarm.
        /// </summary>
        private void PART_AlarmList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (IsClearing)
                return;
            if (LocalCache.Instance.AlarmPopup.JPEGExportEnabled)
            {
                if (PART_AlarmList.SelectedItem != null)
                    if ((PART_AlarmList.SelectedItem as AlarmListItem).ItemMarked)
                    {
                        
                        PART_FalseButton.IsEnabled = false;
                        PART_ValidButton.IsEnabled = false;
                    }
                    else
                    {
                        PART_FalseButton.IsEnabled = true;
                        PART_ValidButton.IsEnabled = true;                            
                    }
            }

            SwitchVideoToSelectedAlarm();
        }

        /// <summary>
        /// Setting SelectedIndex raises the list's SelectionChanged, and that loads the alarm's
        /// video.
        /// </summary>
        public void SelectLatestAlarm(int indexSelected)
        {
            PART_AlarmList.SelectedIndex = indexSelected;
            var selIdx = PART_AlarmList.SelectedIndex;
            var selectedItem = PART_AlarmList.SelectedItem as AlarmListItem;
        }

        /// <summary>
        /// Finds the output registered as the application's alarm page and gives both of its panels
        /// an empty render group in the same layout, which stops their video. It acts on that
        /// registered page, whichever instance this method is called on.
        /// </summary>
        public void StopVideo()
        {
            AlarmOutputContent aoc;
            foreach (IOutputContent output in App.IntegralApplication.OutputManager.Outputs)
            {
                if (output == App.IntegralApplication.AlarmPage)
                {
                    aoc = output as AlarmOutputContent;
                    aoc.SearchPanel.RenderGroup = new RenderGroup(aoc.SearchPanel.LayoutFormat);
                    aoc.LivePanel.RenderGroup = new RenderGroup(aoc.LivePanel.LayoutFormat);
                }
            }
        }

        /// <summary>
        /// Clears every clearable alarm in one pass. It stops video, drops the search, asks at most
        /// once for a shared note, then clears each row with ClearButton_Click. The finally block
        /// resets IsClearing even if a dialog or a clear throws.
        /// </summary>
        public void ClearAlarms()
        {
            try
            {
                IsClearing = true;

                StopVideo();
                DisposeSearch();
                // The pending search's completion handler was removed, so its flag is reset here.
                _inSearch = false;

                string savedNote = string.Empty;
                // The note dialog is shown only if notes are required and there is at least one
                // alarm; the note it returns is given to every row.
                if (LocalCache.Instance.Configurations.RequireAlarmNote
                    && PART_AlarmList.Items.Count > 0)
                {
                    using (AlarmNote notePopup = new AlarmNote(isMassAcknowledged: true))
                    {
                        notePopup.ShowDialog();
                        savedNote = notePopup.SavedAlarmNote;
                    }
                }

                // Walks backwards because each successful clear removes its row; removing from the
                // end leaves the lower indexes pointing at the same items.
                for (int i = PART_AlarmList.Items.Count - 1; i >= 0; i--)
                {
                    AlarmListItem alarmItem = (AlarmListItem)PART_AlarmList.Items.GetItemAt(i);
                    alarmItem.Note = savedNote;

                    if (alarmItem != null && alarmItem.AllowClear)
                    {
                        // ClearButton_Click is called with this as sender rather than a Button, so
                        // it takes the alarm from SelectedItem; selecting the row first is what
                        // picks it.
                        PART_AlarmList.SelectedItem = alarmItem;
                        ClearButton_Click(this, new RoutedEventArgs());
                    }
                }
            }
            finally
            {
                IsClearing = false;
            }
        }

        /// <summary>
        /// Called when the async search started by StartSearchForSearchGroup finishes; the sender
        /// is that Search. It builds a result render group from SearchRenderGroup, keeps the search
        /// panel's current layout, shows the result and starts playback. The finally block also
        /// runs on the early return, so _inSearch is always cleared and the next selection can
        /// start a search.
        /// </summary>
        private void OnSearchComplete(object sender, AsyncCompletedEventArgs e)
        {
            
            try
            {
                if (_inThisEvent || SearchRenderGroup == null)
                    return;

                _inThisEvent = true;

                Search search;
                try
                {
                    search = (Search)sender;

                    if (SearchRenderGroup != null)
                    {
                        RenderGroup rg = RenderGroupHelper.GenerateSearchResultRenderGroup(search, SearchRenderGroup);
                        rg.Layout = SearchPanel.RenderGroup.Layout;
                        SearchPanel.RenderGroup = rg;

                        search.Play();
                    }
                }
                catch (ObjectDisposedException exc)
                {
                    ErrorDebug.Suppress(exc);
                    return;
                }
            }
            finally
            {
                _inThisEvent = false;
                _inSearch = false;
            }
        }

        /// <summary>
        /// Moving the RenderGroupChanged and SelectionChanged handlers from the old panel to the
        /// new one means a replaced panel stops reporting here, and the new one is hosted in the
        /// playback view.
        /// </summary>
        public IRenderPanel SearchPanel
        {
            
            get
            {
                return _searchPanel;
            }
            set
            {
                if (_searchPanel != null)
                {
                    _searchPanel.RenderGroupChanged -= OnSearchRenderGroupChanged;
                    _searchPanel.SelectionChanged -= OnSearchSelectionChanged;
                }

                _searchPanel = value;
                if (_searchPanel != null)
                {
                    _searchPanel.RenderGroupChanged += OnSearchRenderGroupChanged;
                    _searchPanel.SelectionChanged += OnSearchSelectionChanged;
                }

                PART_SearchView.Content = value;
            }
        }

        /// <summary>
        /// Only the constructor assigns this, so the handlers attached there stay on the same
        /// panel.
        /// </summary>
        public IRenderPanel LivePanel
        {
            
            get
            {
                return _livePanel;
            }
            private set
            {
                _livePanel = value;
                PART_LiveView.Content = value;
            }
        }

        /// <summary>
        /// Rebuilds the list filter inside DeferRefresh, so the view refreshes once when the
        /// disposer runs in the finally block, including on the early return. Empty text or the
        /// placeholder text leaves the list unfiltered. Text fields are lower-cased before
        /// matching, so typing "Door" keeps rows whose name, camera, description, event type or
        /// frame count contains "door". The two times are matched through ToString without
        /// lower-casing.
        /// </summary>
        protected override void PART_SearchBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (PART_AlarmList == null)
                    return;
                IDisposable disposer = PART_AlarmList.Items.DeferRefresh();
                try
                {
                    
                    // The old filter is removed first, so an empty box ends with every row
                    // showing.
                    PART_AlarmList.Items.Filter = null;

                    if (PART_SearchBox.Text == string.Empty || PART_SearchBox.Text == Properties.Resources.FilterText)
                        return;

                    var filterText = PART_SearchBox.Text.ToLower();
                    PART_AlarmList.Items.Filter = delegate(object item)
                    {
                        AlarmListItem alarmItem = (AlarmListItem)item;
                        return (alarmItem.AlarmName.ToLower().Contains(filterText)
                            || alarmItem.CameraName.ToLower().Contains(filterText)
                            || alarmItem.Description.ToLower().Contains(filterText)

                            || (alarmItem.DisplayEndTime.ToString().Contains(filterText))
                            || (alarmItem.EventType.ToLower().Contains(filterText))
                            || (alarmItem.FrameCount.ToLower().Contains(filterText))
                            || (alarmItem.DisplayStartTime.ToString().Contains(filterText)));
                    };
                }finally
                {
                    if (disposer != null)
                        disposer.Dispose();
                }
            }
            catch (Exception exc)
            {
                ErrorDebug.ShowException(exc);
            }
        }

        /// <summary>
        /// Resets the select-on-focus state and puts the placeholder text back when the box was
        /// left empty, which the text filter then ignores.
        /// </summary>
        protected override void PART_SearchBox_LostFocus(object sender, RoutedEventArgs e)
        {
            _alreadyFocused = false;
            PART_SearchBox.Select(0, 0);
            if (PART_SearchBox.Text == string.Empty)
            {
                PART_SearchBox.Text = Properties.Resources.FilterText;
            }
        }

        /// <summary>
        /// Focus from the keyboard selects all the text. Focus from a mouse press is left to
        /// MouseUp, so the release does not undo the selection.
        /// </summary>
        protected override void PART_SearchBox_GotFocus(object sender, RoutedEventArgs e)
        {
            if (Mouse.LeftButton == MouseButtonState.Pressed || Mouse.RightButton == MouseButtonState.Pressed)
                return;
            PART_SearchBox.SelectAll();
            _alreadyFocused = true;
        }

        /// <summary>
        /// On the first click after focus, selects all unless the user dragged to select part of
        /// the text.
        /// </summary>
        protected override void PART_SearchBox_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (_alreadyFocused || PART_SearchBox.SelectionLength != 0)
                return;

            PART_SearchBox.SelectAll();
            _alreadyFocused = true;
        }

        /// <summary>
        /// Removes one alarm from the list. The user must hold the clear right on the alarm's
        /// system; an alarm with no System skips that check. With JPEG export on, the user must
        /// confirm, and any export running for the alarm's cameras is stopped. A required note must
        /// exist unless the background check already marked the alarm cleared. Then
        /// ClearButtonClicked is raised and the row is removed.
        /// </summary>
        private void ClearAlarm(AlarmListItem alarmItem)
        {
            if (alarmItem == null)
                return;
            var rSys = alarmItem.System;
            if (rSys != null && !rSys.UserRights.HasRight(rSys, UserRightList.AlarmClearer))
                return;
    
            if (LocalCache.Instance.AlarmPopup.JPEGExportEnabled)
            {
                AlarmListItem alarmToBeCleared = alarmItem;

                string strAlertJpegExportRemoveAlarm = Properties.Resources.Jpeg_Export_Remove_Alarm_From_List;
                string strAlertJpegExportRemoveInfoAlarm = Properties.Resources.Jpeg_Export_Remove_Alarm_Information;
                string str = Properties.Resources.General_Alert;
                // The dialog defaults to No; answering No leaves the alarm in the list untouched.
                string strAlertSelectionJpegExportRemoveAlarm = new TaskDialog()
                {
                    MainInstruction = strAlertJpegExportRemoveAlarm,
                    Information = strAlertJpegExportRemoveInfoAlarm,
                    Commands = { DialogCommands.Yes, DialogCommands.No },
                    DefaultCommand = DialogCommands.No.Name,
                    ShowInTaskbar = false,
                    Width = 400,
                    Title = str,
                    Icon = App.CreateImageSource("Exclamation_Image.png"),
                }.ShowDialog(App.IntegralApplication.MainPage, WindowStartupLocation.CenterOwner);

                if (strAlertSelectionJpegExportRemoveAlarm == DialogCommands.No.Name)
                    return;

                if (alarmToBeCleared == null)
                    return;

                IIntegralSystem system = GetSystemFromAlarm(alarmToBeCleared);

                // Without a matching system there is no export to stop, but the alarm is still cleared.
                if (system != null)
                {
                List<string> allAssociatedCams = null;
                // This is the 1-based trigger camera number, or -1 when the alarm has no camera.
                int camNum = (FindCamNum(alarmToBeCleared));

                allAssociatedCams = Utils.GetAssociatedCamerasForTriggerAlarm(system.Username, system.Password, system.IpAddress, camNum);

                // When the service reports no associated cameras, only the trigger camera is used;
                // trigger 4 gives the list "4".
                if (allAssociatedCams == null || allAssociatedCams.Count == 0)
                {
                    allAssociatedCams = new List<string>();
                    allAssociatedCams.Add(camNum.ToString());
                }

                ExtendedAlarmInfo eai = null;
                bool soleExport = false;

                // Only the first associated camera with an active export is taken. ValidButton
                // registers one CameraExport under every associated key, so stopping it stops the
                // shared export.
                foreach (string sCamNum in allAssociatedCams)
                {
                    if (ActiveExports.ContainsKey(system.IpAddress + "." + sCamNum))
                    {
                        soleExport = true;
                        eai = ActiveExports[system.IpAddress + "." + sCamNum];
                        break;
                    }
                }

                if (soleExport)
                {
                    // The callback is attached before the stop, so a connection failure during the
                    // stop reaches CamExport_ConnInfoAvailTcp, which then detaches itself.
                    eai.ExportingCam.ConnInfoAvailTcp += CamExport_ConnInfoAvailTcp;
                    Utils.EnterLogEntry(system.Username, system.Password, system.IpAddress, eai.AlarmNumber, Utils.LogType.STOP_ALARM_FROM_CLIENT);
                    eai.ExportingCam.StopJpegExportLive();
                }

                // Every associated key is removed, whether or not an export was found, so a later
                // valid mark can start a new export.
                foreach (string sCamNum in allAssociatedCams)
                {
                    if (ActiveExports.ContainsKey(system.IpAddress + "." + sCamNum))
                        ActiveExports.Remove(system.IpAddress + "." + sCamNum);
                }
                }
            }

            // Asks for a note for this alarm alone, only when it is not part of a ClearAlarms run
            // and was not already marked cleared by the background check.
            if (!IsClearing && LocalCache.Instance.Configurations.RequireAlarmNote)
            {
                if (!alarmItem.AlreadyCleared)
                {                    
                    string savedNote = string.Empty;
                    using (AlarmNote notePopup = new AlarmNote(isMassAcknowledged: true))
                    {
                        notePopup.ShowDialog();
                        savedNote = notePopup.SavedAlarmNote;
                        alarmItem.Note = savedNote;
                    }

                }
            }

            // A required note that is still missing stops the clear, so cancelling the note dialog
            // leaves the alarm listed. Alarms the background check already marked cleared skip
            // this rule.
            if (LocalCache.Instance.Configurations.RequireAlarmNote && !alarmItem.NoteExists)
            { 
                if (!alarmItem.AlreadyCleared)
                { 
                return; 
                }           
            }

            FireClearButtonClicked(alarmItem);
            // The index comes from the alarm's EventID; a missing ID gives -1, which
            // RemoveAlarmAtIndex ignores.
            RemoveAlarmAtIndex(AlarmPageList.IndexOf(alarmItem.EventID));
        }

        /// <summary>
        /// A row's clear button carries the alarm's EventID in its Tag. Selecting that row first
        /// makes SelectedItem the alarm behind the clicked button, and the selection change also
        /// switches video unless IsClearing is set.
        /// </summary>
        protected override void ClearButton_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            if (button != null)
            {
                int idx = AlarmPageList.IndexOf(button.Tag as string);
                PART_AlarmList.SelectedIndex = idx;
            }

            AlarmListItem alarmItem = PART_AlarmList.SelectedItem as AlarmListItem;
            ClearAlarm(alarmItem);
        }

        private void FireClearButtonClicked(AlarmListItem alarmItem)
        {
            if (ClearButtonClicked != null)
                ClearButtonClicked(alarmItem);
        }

        /// <summary>
        /// Starts the worker only when it is not already running; passing false lets the running
        /// loop end within one 250 ms sleep.
        /// </summary>
        private void CheckAcknowledgedAlarms(bool check)
        {
            if (check)
            {
                if (!_checkAcknowledgedAlarms)
                {
                    _checkAcknowledgedAlarms = true;
                    ThreadPool.QueueUserWorkItem(CheckAcknowledgedAlarms);
                }
            }
            else
            {
                if (_checkAcknowledgedAlarms)
                    _checkAcknowledgedAlarms = false;
            }
        }

        /// <summary>
        /// Background loop. For each DS system that should still be checked, it collects the alarms
        /// still unacknowledged for the event types the list is showing. It then hands a comparison
        /// to the UI thread, waits up to five seconds, and repeats until the flag is cleared.
        /// </summary>
        private void CheckAcknowledgedAlarms(object obj)
        {
            while (_checkAcknowledgedAlarms)
            {
                var unclearedAlarms = new List<UnacknowledgedAlarm>();
                // Iterates over a thread-safe copy so the systems collection can change on other
                // threads during the pass.
                foreach (IIntegralSystem dsSystem in IntegralApplication.CreateThreadSafeCopy(LocalCache.Instance.Systems).DSOnly(true))
                {
                    if(!DSMessages.ShouldContinueChecking(dsSystem))
                        continue;

                    // Zone alarms are queried only while event type "0" is shown in the list, and
                    // DS error alarms only while "DSErrorMessage" is shown.
                    if(App.IntegralApplication.AlarmList.IsShowingEventType("0"))
                    {
                        List<UnacknowledgedAlarm> unclearedZoneAlarms = DatabaseHelper.GetUnacknowledgedZoneAlarms(dsSystem);
                        unclearedAlarms.AddRange(unclearedZoneAlarms);
                    }
                    if(App.IntegralApplication.AlarmList.IsShowingEventType("DSErrorMessage"))
                    {
                        List<UnacknowledgedAlarm> unclearedDsAlarms = DatabaseHelper.GetUnacknowledgedDsAlarms(dsSystem);
                        unclearedAlarms.AddRange(unclearedDsAlarms);
                    }
                }

                // Runs on the dispatcher because it reads list containers and changes row brushes.
                // The lock on AlarmList is re-entrant on the same thread, so ClearAlarm taking the
                // same lock in RemoveAlarmAtIndex inside this block does not block.
                Action action = () =>
                {
                    lock (App.IntegralApplication.AlarmList)
                    {
                        var alarms = App.IntegralApplication.AlarmList
                            .Cast<AlarmListItem>()
                            .Where(systemAlarm => systemAlarm is ZoneAlarmItem || systemAlarm is DSErrorAlarmitem)
                            .ToList();
                        if(alarms.Count <= 0)
                            return;

                        var removeIndexes = new List<int>();
                        foreach (var systemAlarm in alarms)
                        {
                            int id = 0;
                            string eId = systemAlarm.EventID;

                            // A system alarm's EventID is a system-specific zone or DS prefix
                            // followed by the event number. Stripping whichever prefix it contains
                            // leaves the number, so the zone prefix followed by 57 yields 57; IDs
                            // that are still not numeric are skipped.
                            var zonePrefix = DSMessages
                                .GetFormattedZoneEventIdPrefix(systemAlarm.System.IPAddress);
                            var dsPrefix = DSMessages
                                .GetFormattedDsEventIdPrefix(systemAlarm.System.IPAddress);

                            if(eId.Contains(zonePrefix))
                            {
                                eId = eId.Replace(zonePrefix, string.Empty);
                            }
                            else if(eId.Contains(dsPrefix))
                                eId = eId.Replace(dsPrefix, string.Empty);

                            if(!int.TryParse(eId, out id))
                                continue;

                            // Built only for comparison. List.Contains uses UnacknowledgedAlarm's
                            // equality, so an alarm still in the unacknowledged set stays
                            // untouched.
                            var unAckedAlarm = new UnacknowledgedAlarm
                            {
                                EventId = id,
                                SystemIp = systemAlarm.System.IPAddress,
                                SystemName = systemAlarm.System.Name
                            };

                            if(unclearedAlarms.Contains(unAckedAlarm))
                                continue;

                            // Rows that have no generated container are skipped without being
                            // marked, so a later pass handles them.
                            var lvi = PART_AlarmList.ItemContainerGenerator.ContainerFromItem(systemAlarm) as ListViewItem;
                            if(lvi == null)
                                continue;

                            if(systemAlarm.AlreadyCleared)
                                continue;

                            // Marked before the branch so each alarm is acted on once; later
                            // passes skip it through the AlreadyCleared check.
                            systemAlarm.AlreadyCleared = true;

                            // Without auto-clear, an acknowledged alarm stays listed but is shown
                            // white on red.
                            if(!LocalCache.Instance.AlarmPopup.AutoClearSystemAlarms)
                            {
                                lvi.Foreground = Brushes.White;
                                lvi.Background = Brushes.Red;
                                continue;
                            }

                            // The index is taken in the list's current view, the same view
                            // GetItemAt reads below.
                            var removeIndex = PART_AlarmList.Items.IndexOf(systemAlarm);
                            if(removeIndex < 0)
                                continue;

                            removeIndexes.Add(removeIndex);
                        }

                        if(!LocalCache.Instance.AlarmPopup.AutoClearSystemAlarms)
                            return;
                        if (!(removeIndexes.Count > 0))
                            return;
                        // Sorted descending because Select fetches each item lazily, just before
                        // it is cleared. With indexes 2 and 5, clearing 5 first leaves index 2 on
                        // the same item; ascending order would shift it.
                        removeIndexes.Sort((x, y) => -x.CompareTo(y));
                        foreach (var systemAlarm in removeIndexes.Select(t => PART_AlarmList.Items.GetItemAt(t)).OfType<AlarmListItem>().ThatIsNotNull())
                            ClearAlarm(systemAlarm);
                    }
                };
                Dispatcher.BeginInvoke(action);

                // Sleeps in 250 ms steps for up to five seconds so a stop request is noticed
                // quickly, rather than after a full interval.
                var waitTill = DateTime.Now.AddSeconds(5);
                while (DateTime.Now < waitTill && _checkAcknowledgedAlarms)
                    Thread.Sleep(250);
            }
        }

        /// <summary>
        /// Removes the row under the AlarmList lock. An out-of-range index, including -1, does
        /// nothing. An empty list clears both panels. Otherwise, if the selection was lost, the row
        /// that moved into the same index is selected, or the last row when the end was removed;
        /// removing index 3 of 4 selects index 2. Any exception ends the call without effect.
        /// </summary>
        private void RemoveAlarmAtIndex(int index)
        {
            try
            {
                if (index < 0 || index >= AlarmPageList.Count)
                    return;
                lock (App.IntegralApplication.AlarmList)
                {
                        AlarmPageList.RemoveAt(index);
                }

                if (AlarmPageList.Count == 0)
                {
                    LivePanel.RenderGroup = new RenderGroup(LivePanel.LayoutFormat);
                    SearchPanel.RenderGroup = new RenderGroup(SearchPanel.LayoutFormat);
                }
                else if (PART_AlarmList.SelectedIndex < 0)
                {
                    if (index < AlarmPageList.Count)
                        PART_AlarmList.SelectedIndex = index;
                    else
                        PART_AlarmList.SelectedIndex = AlarmPageList.Count - 1;
                }
            } 
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Marks the selected alarm as real after a Yes. It needs a matching system. It flags the
        /// row as marked and clearable, sends the alarm with a note to the JPEG export service, and
        /// registers the export under each associated camera. The export starts only when at least
        /// one associated camera had no active export.
        /// </summary>
        protected override void PART_ValidButton_Click(object sender, RoutedEventArgs e)
        {
            if (PART_AlarmList.SelectedIndex < 0) return;

            string strAlertMarkJpegValidAlarms = Properties.Resources.Jpeg_Export_Mark_Real_Alarm;
            string strEmpty = string.Empty;
            string str = Properties.Resources.General_Alert;
            string strAlertSelectionJpegExportMarkRealAlarms = new TaskDialog()
            {
                MainInstruction = strAlertMarkJpegValidAlarms,
                Information = strEmpty,
                Commands = { DialogCommands.Yes, DialogCommands.No },
                DefaultCommand = DialogCommands.No.Name,
                ShowInTaskbar = false,
                Width = 400,
                Title = str,
                Icon = App.CreateImageSource("Exclamation_Image.png"),
            }.ShowDialog(App.IntegralApplication.MainPage, WindowStartupLocation.CenterOwner);

            if (strAlertSelectionJpegExportMarkRealAlarms != DialogCommands.Yes.Name) return;

            AlarmListItem markedAlarm = (AlarmListItem)PART_AlarmList.SelectedItem;
            IIntegralSystem integralSystem = GetSystemFromAlarm(markedAlarm);
            if (integralSystem == null) return;

            int camNum = (FindCamNum(markedAlarm));

            // Marking disables both buttons and allows the row to be cleared; Refresh redraws the
            // rows with the new flags.
            markedAlarm.ItemMarked = true;
            PART_FalseButton.IsEnabled = false;
            PART_ValidButton.IsEnabled = false;
            markedAlarm.AllowClear = true;
            PART_AlarmList.Items.Refresh();
            // The system's alarm event IDs are serialized into the alarm list passed to the export
            // service.
            Dictionary<string, List<string>> allAlarmsDict = LocalCache.Instance.Systems[LocalCache.Instance.Systems.IndexOf(integralSystem)].AlarmEventIDs;
            string allAlarmsString = Utils.SerializeAlarmIds(allAlarmsDict);
            string branchnum = Convert.ToString(LocalCache.Instance.Systems[LocalCache.Instance.Systems.IndexOf(integralSystem)].BranchNumber);
            JpegExportAPI.Tcp.InitialAlarmInfo initialTextMessageForValidAlarm = new JpegExportAPI.Tcp.InitialAlarmInfo()
            {
                AlarmType = JpegExportAPI.Tcp.InitialAlarmInfo.AlmType.Valid,
                AlarmMessage = "Alarm occurred on trigger number " + camNum,
                AlarmSite = branchnum,
                AlarmDate = DateTime.Now.AddMinutes(-1),
                ConfirmDate = DateTime.Now,
                User = integralSystem.Username
            };

            AlarmNote popup = new AlarmNote();
            popup.ShowDialog();
            initialTextMessageForValidAlarm.Comments = popup.SavedAlarmNote;
            popup.Dispose();

            string site = branchnum;
            string cameraNumber = camNum.ToString();
            string quality = GetJPEGExtractQuality().ToString();
            string width = string.Format("{0}", 640);
            string height = string.Format("{0}", 480);
            string username = integralSystem.Username;
            string password = integralSystem.Password;
            string ftpUrl = LocalCache.Instance.AlarmPopup.FTPURL;
            string savePath = LocalCache.Instance.JPEGSavePath;
            string useFtp = LocalCache.Instance.AlarmPopup.UseFTP ? Boolean.TrueString : Boolean.FalseString;
            string alarmlist = allAlarmsString;
            // The pre-alarm window is the minute before the click, in UTC and in the round-trip
            // sortable "s" format.
            string preAlarmStartDT = DateTime.UtcNow.AddMinutes(-1).ToString("s");
            string preAlarmEndDT = DateTime.UtcNow.ToString("s");
            
            var iei = new JpegExportAPI.Tcp.ExtractionInfo(site, cameraNumber, quality, width, height, username, password, ftpUrl, savePath, useFtp, alarmlist, preAlarmStartDT, preAlarmEndDT, integralSystem.IpAddress, integralSystem.DvrPort.ToString(), LocalCache.Instance.AlarmPopup.FTPUsername, LocalCache.Instance.AlarmPopup.FTPPassword);
            var valid_file_export = new CameraExport(iei);
            Utils.EnterLogEntry(integralSystem.Username, integralSystem.Password, integralSystem.IpAddress, camNum, Utils.LogType.REAL_ALARM_FROM_CLIENT);

            List<string> allAssociatedCams = Utils.GetAssociatedCamerasForTriggerAlarm(integralSystem.Username, integralSystem.Password, integralSystem.IpAddress, camNum);

            if (allAssociatedCams == null || allAssociatedCams.Count == 0)
            {
                allAssociatedCams = new List<string>() { camNum.ToString() };
            }

            bool soleExport = false;

            // Keys already present are skipped. Each new key gets its own ExtendedAlarmInfo
            // pointing at this one CameraExport. With cameras "3" and "4" and only ".3" active,
            // just ".4" is added and the export starts; if both were active, nothing is added and
            // this export is never started.
            foreach (string sCamNum in allAssociatedCams)
            {
                if (ActiveExports.ContainsKey(integralSystem.IpAddress + "." + sCamNum))
                {
                    continue;
                }
                else
                {
                    soleExport = true;

                    ExtendedAlarmInfo extendedInfo = new ExtendedAlarmInfo() { AlarmNumber = camNum, ExportingCam = valid_file_export };
                    ActiveExports.Add(integralSystem.IpAddress + "." + sCamNum, extendedInfo);
                }
            }

            if (soleExport)
            {
                // The initial message and the failure callback are set up before the TCP export
                // starts, so the first connection result is handled.
                valid_file_export.AddTextMessage(true, Utils.CreateInitialTextMessage(initialTextMessageForValidAlarm));
                valid_file_export.ConnInfoAvailTcp += CamExport_ConnInfoAvailTcp;
                valid_file_export.StartJpegExportTcp();
            }
        }

        /// <summary>
        /// One-shot connection callback: it detaches itself first. On failure it shows an error
        /// dialog through the dispatcher, removes the key for the export's own camera number, and
        /// logs the failure to the service. Keys for the other associated cameras stay in place,
        /// and success does nothing.
        /// </summary>
        private void CamExport_ConnInfoAvailTcp(Object obj, bool success, string info)
        {
            CameraExport cam = obj as CameraExport;
            cam.ConnInfoAvailTcp -= CamExport_ConnInfoAvailTcp;

            if (!success)
            {
                this.Dispatcher.BeginInvoke(new ThreadStart(() =>
                {
                    string strAlertJpegExportTCPFail = Properties.Resources.Jpeg_Export_Tcp_Fail;
                    string strJpegExportTCPFail = info;
                    string str = Properties.Resources.General_Alert;
                    string strAlertJpegExportTCPFail1 = new TaskDialog()
                    {
                        MainInstruction = strAlertJpegExportTCPFail,
                        Information = strJpegExportTCPFail,
                        Commands = { DialogCommands.Ok },
                        DefaultCommand = DialogCommands.Ok.Name,
                        ShowInTaskbar = false,
                        Width = 400,
                        Title = str,
                        Icon = App.CreateImageSource("Error_Image.png"),
                    }.ShowDialog(App.IntegralApplication.MainPage, WindowStartupLocation.CenterOwner);
                }));

                if (ActiveExports.ContainsKey(cam.TcpExInfo.IpAddress + "." + cam.TcpExInfo.CameraNumber))
                    ActiveExports.Remove(cam.TcpExInfo.IpAddress + "." + cam.TcpExInfo.CameraNumber);

                int c = Convert.ToInt32(cam.TcpExInfo.CameraNumber);

                Utils.EnterLogEntry(cam.TcpExInfo.Username, cam.TcpExInfo.Password, cam.TcpExInfo.IpAddress, c, Utils.LogType.UNABLE_COMMUNICATE_WITH_SERVICE);
            }
        }

        /// <summary>
        /// A stored quality of 0 falls back to 50; any other stored value is used as is.
        /// </summary>
        private int GetJPEGExtractQuality()
        {
            int returnValue = 50;
            if (LocalCache.Instance.JPEGQuality != 0)
            {
                returnValue = LocalCache.Instance.JPEGQuality;
            }
            return returnValue;
        }

        /// <summary>
        /// Converts the camera's 0-based Number to a 1-based trigger number, so Number 0 gives 1;
        /// an alarm without a camera gives -1.
        /// </summary>
        private int FindCamNum(AlarmListItem almLstItm)
        {
            ICamera cam = almLstItm.Camera;

            return cam == null ? -1 : cam.Number + 1;
        }

        /// <summary>
        /// Adds a note to a running export. The note is asked for first, and an empty note ends
        /// here. A selection, a matching system and a camera are then required. The note goes to
        /// the first associated camera that has an active export; if none has one, an error dialog
        /// is shown.
        /// </summary>
        protected override void MenuItem_ClickNote(object sender, RoutedEventArgs e)
        {
            var popup = new AlarmNote();
            var savedNote = string.Empty;

            popup.ShowDialog();
            if (popup.SavedAlarmNote != string.Empty)
            {
                savedNote = popup.SavedAlarmNote;
            }

            popup.Dispose();

            if (savedNote == String.Empty) return;

            if (PART_AlarmList.SelectedIndex < 0) return;

            AlarmListItem markedAlarm = (AlarmListItem)PART_AlarmList.SelectedItem;
            IIntegralSystem integralSystem = GetSystemFromAlarm(markedAlarm);
            if (integralSystem == null) return;
            int camNum = FindCamNum(markedAlarm);

            if (camNum == -1) return;

            List<string> allAssociatedCams = Utils.GetAssociatedCamerasForTriggerAlarm(integralSystem.Username, integralSystem.Password, integralSystem.IpAddress, camNum);

            bool soleExport = false;

            if (allAssociatedCams == null || allAssociatedCams.Count == 0)
            {
                allAssociatedCams = new List<string>();
                allAssociatedCams.Add(camNum.ToString());
            }

            foreach (string sCamNum in allAssociatedCams)
            {
                // The number is parsed and printed again, so a service value of "03" looks up the
                // key ending in ".3".
                int iCamNum = Convert.ToInt32(sCamNum);
                
                if (!ActiveExports.ContainsKey(integralSystem.IpAddress + "." + iCamNum.ToString())) continue;

                soleExport = true;

                ExtendedAlarmInfo eAx = null;
                ActiveExports.TryGetValue(integralSystem.IpAddress + "." + iCamNum.ToString(), out eAx);

                if (eAx == null)
                {
                    continue;
                }

                Utils.EnterLogEntry(integralSystem.Username, integralSystem.Password, integralSystem.IpAddress, iCamNum, Utils.LogType.TEXT_MESSAGE_FROM_CLIENT);
                // Attaches the one-shot failure callback before sending, as the clear path does.
                eAx.ExportingCam.ConnInfoAvailTcp += CamExport_ConnInfoAvailTcp;
                eAx.ExportingCam.AddTextMessage(savedNote);

                break;
            }

            if (!soleExport)
            {
                string strAlertJpegExportNoteFeature = Properties.Resources.Jpeg_Export_Note_Feature;
                string strEmpty = string.Empty;
                string str = Properties.Resources.General_Alert;
                string strAlertJpegExportNoteNotSuccess = new TaskDialog()
                {
                    MainInstruction = strAlertJpegExportNoteFeature,
                    Information = strEmpty,
                    Commands = { DialogCommands.Ok },
                    DefaultCommand = DialogCommands.Ok.Name,
                    ShowInTaskbar = false,
                    Width = 400,
                    Title = str,
                    Icon = App.CreateImageSource("Error_Image.png"),
                }.ShowDialog(App.IntegralApplication.MainPage, WindowStartupLocation.CenterOwner);
            }
        }

        /// <summary>
        /// The menu item's header is a camera name set in PART_AlarmList_MouseRightButtonUp. That
        /// camera is found on the alarm system's DVR and shown in place of the alarm's own stream.
        /// </summary>
        private void MenuItem_ClickCamera(object sender, RoutedEventArgs e)
        {
            string camName = (sender as MenuItem).Header.ToString();
            IIntegralSystem integralSystem = GetSystemFromAlarm(PART_AlarmList.SelectedItem as AlarmListItem);
            SwitchVideoToSelectedAlarm(ApplicationTaskHelpers.GetCameraFromName(integralSystem.DvrSystem, camName));
        }

        private void ShowCamerasInSearchView(CameraSearch.SearchParams searchParams)
        {
            CameraSearch search = new CameraSearch();
            search.Search(searchParams);
        }

        private void SwitchVideoToSelectedAlarm()
        {
            SwitchVideoToSelectedAlarm(null);
        }

        /// <summary>
        /// Chooses the stream: the alarm's own stream, or a named camera's stream, plus any
        /// zone-associated cameras. Playback is started first unless hidden. If a search is still
        /// pending, the live panel is left unchanged too. The live panel keeps its current layout;
        /// the search group uses the panel's stored layout.
        /// </summary>
        private void SwitchVideoToSelectedAlarm(ICamera cam)
        {
            if (SelectedAlarm == null)
                return;

            IStream cameraToSearch;
            if (cam == null)
                cameraToSearch = SelectedAlarm.Stream;
            else
                cameraToSearch = cam.Source.Streams.FindByName(cam.Name);

            var streams = new List<IStream>();
            if (cameraToSearch != null && !streams.Contains(cameraToSearch))
            {
                streams.Add(cameraToSearch);
            }

            var associatedZoneAlarmCams = GetAssociatedZoneAlarmCameras(cameraToSearch);
            streams.AddRange(associatedZoneAlarmCams);

            // Nothing to show; the panels keep their current content.
            if (streams.Count <= 0)
                return;

            bool failedToOpenSearch = false;

            if (!LocalCache.Instance.Configurations.HidePlaybackOnAlarm)
            {

                RenderGroup searchRenderGroup = RenderGroupHelper.GenerateRenderGroup(streams);
                searchRenderGroup.Layout = SearchPanel.LayoutFormat;
                failedToOpenSearch = !StartSearchForSearchGroup(searchRenderGroup);
            }

            if (!failedToOpenSearch)
            {
                if (!LocalCache.Instance.Configurations.HideLiveOnAlarm)
                {
                    
                    LayoutFormat lf = LivePanel.RenderGroup.Layout;
                    RenderGroup renderGroup = RenderGroupHelper.GenerateRenderGroup(streams);
                    renderGroup.Layout = lf;

                    LivePanel.RenderGroup = renderGroup;
                }
            }
        }

        /// <summary>
        /// Returns false only when an earlier search is still pending; a null group counts as
        /// success with nothing started. It drops the old search, feeds every stream of the group
        /// into a new Search, sets the time window and starts the search asynchronously.
        /// OnSearchComplete picks up the result.
        /// </summary>
        private bool StartSearchForSearchGroup(RenderGroup searchGroup)
        {
            try
            {
                if (searchGroup == null)
                    return true;

                if (_inSearch)
                    return false;

                _inSearch = true;

                DisposeSearch();
                if (_search != null)
                    return true;

                _search = new Search();

                foreach (var renderItem in searchGroup.Items.Values)
                {
                    _search.InputStreams.AddRange(renderItem.Streams);
                }

                // An alarm without an end time is searched up to the present.
                var endDateTime = SelectedAlarm.EndTime ?? DateTime.UtcNow;
                DateTime startDateTime = SelectedAlarm.StartTime;

                // Event types other than "0" get one extra minute on each side, and the end always
                // gets one second more: 10:00:00 to 10:02:00 becomes 09:59:00 to 10:03:01; for
                // type "0" it becomes 10:00:00 to 10:02:01.
                if (SelectedAlarm.EventType != "0")
                {
                    endDateTime = endDateTime.AddMinutes(1);
                    startDateTime = startDateTime.AddMinutes(-1);
                }

                _search.TimeEnd = endDateTime.AddSeconds(1);
                _search.TimeStart = startDateTime;
                _search.ApplySourceTimeOffset = false;

                // Stored and hooked before the async call so the completion handler can find the
                // group, even if the search finishes immediately.
                SearchRenderGroup = searchGroup;
                _search.SearchCompleted += OnSearchComplete;
                _search.PerformSearchAsync();
            }
            catch (Exception exc)
            {
                ErrorDebug.ShowException(exc);
            }

            return true;
        }

        /// <summary>
        /// Cameras linked to the selected alarm's zone on its DS connection, leaving out the given
        /// stream so it is not added twice. Gives an empty sequence when there is no connection or
        /// no associated cameras.
        /// </summary>
        private IEnumerable<IStream> GetAssociatedZoneAlarmCameras(IStream stream)
        {
            DSConnection connection = App.IntegralApplication.AlarmList.GetDSConnectionByEventId(SelectedAlarm.EventID);
            if (connection == null || !connection.ZoneInfo[SelectedAlarm.EventID].HasAssocCameras())
                return new IStream[] { };

            return connection.ZoneInfo[SelectedAlarm.EventID].AssociatedCams.Where(c => c != stream).Cast<IStream>(); ;
        }

        /// <summary>
        /// Finds the first configured system that has a DVR and a recorder with the same IP address
        /// as the alarm's source recorder; returns null when none matches.
        /// </summary>
        private IIntegralSystem GetSystemFromAlarm(AlarmListItem a)
        {
            IRecorder rec = a.Source as IRecorder;

            foreach (IIntegralSystem integralSystem in LocalCache.Instance.Systems.Where(tempSys => tempSys.DvrSystem != null))
            {
                if (integralSystem.DvrSystem.Recorders.Any(recorder => rec.IPAddress == recorder.IPAddress))
                {
                    return integralSystem;
                }
            }

            return null;
        }

        /// <summary>
        /// Rebuilds the context menu on each right-click. It adds a note item when JPEG export is
        /// on, then an associated-cameras submenu. That submenu lists cameras from the alarm's DS
        /// zone, or else from the export service, plus an item that opens them all in search mode.
        /// An empty menu is hidden.
        /// </summary>
        protected override void PART_AlarmList_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.PART_ContextMenu.Items.Clear();
            AlarmListItem alarmItem = (AlarmListItem)PART_AlarmList.SelectedItem;
            if (alarmItem == null) return;

            if (LocalCache.Instance.AlarmPopup.JPEGExportEnabled)
            {
                MenuItem defineNoteMenuItem = new MenuItem();
                defineNoteMenuItem.Header = Properties.Resources.Create_Note;
                defineNoteMenuItem.Click += MenuItem_ClickNote;
                this.PART_ContextMenu.Items.Add(defineNoteMenuItem);
            }

            var system = GetSystemFromAlarm(alarmItem);
            List<string> cameraNames = new List<string>();
            List<ICamera> cameras = new List<ICamera>();

            DateTime startTimeWithWideRange = alarmItem.StartTime;
            DateTime endTimeWithWideRange = alarmItem.EndTime ?? DateTime.UtcNow;

            if (system != null)
            {
                var camNum = FindCamNum(alarmItem);
                if (camNum >= 0)
                {
                    var connection = App.IntegralApplication.AlarmList.GetDSConnectionByEventId(alarmItem.EventID);
                    if (connection != null && connection.ZoneInfo[alarmItem.EventID].HasAssocCameras())
                    {
                        foreach (ICamera camera in connection.ZoneInfo[alarmItem.EventID].AssociatedCams)
                        { 
                            // Stored 1-based to match the numbers the export service returns; they
                            // are turned back into 0-based numbers for lookup.
                            cameraNames.Add((camera.Number + 1).ToString());
                        }
                    }

                    if (cameraNames.Count == 0 && LocalCache.Instance.AlarmPopup.JPEGExportEnabled)
                    {
                        try
                        {
                            // The service is asked only when the zone gave no cameras; a failure
                            // is reported and the menu is built without it.
                            cameraNames = Utils.GetAssociatedCamerasForTriggerAlarm(system.Username, system.Password, system.IpAddress, camNum);
                        }
                        catch (Exception exc)
                        {
                            ErrorDebug.ShowException(exc);
                        }
                    }

                    if (cameraNames != null && cameraNames.Count > 0)
                    {
                        bool dispAssocCams = false;
                        MenuItem assocCamMenu = new MenuItem();
                        assocCamMenu.Header = Properties.Resources.Associated_Cameras;

                        var dsrv = alarmItem.System;

                        foreach (string cam in cameraNames)
                        {
                            int iCam = Convert.ToInt32(cam);
                            
                            ICamera camera = null;
                            // Cameras are searched on every recorder of the alarm's system,
                            // otherwise on the alarm's own source; numbers that don't resolve get
                            // no menu item.
                            if(dsrv != null)
                            {
                                foreach(IRecorder dRec in dsrv.Recorders)
                                {
                                    camera = dRec.Cameras.FindByNumber(iCam - 1);
                                    if(camera != null)
                                        break;
                                }
                            }
                            else
                                camera = alarmItem.Source.Cameras.FindByNumber(iCam - 1);
               
                            if (camera == null)
                                continue;

                            cameras.Add(camera);

                            MenuItem camMenuItem = new MenuItem();
                            camMenuItem.Header = camera.Name;
                            camMenuItem.Click += MenuItem_ClickCamera;
                            dispAssocCams = true;
                            assocCamMenu.Items.Add(camMenuItem);
                        }

                        if (dispAssocCams)
                        {
                            CameraSearch.SearchParams searchParams = null;

                            if (LocalCache.Instance.AlarmPopup.JPEGExportEnabled)
                                this.PART_ContextMenu.Items.Add(new Separator());

                            if (alarmItem.EventType != "0")
                            {
                                startTimeWithWideRange = startTimeWithWideRange.AddMinutes(-1);
                                endTimeWithWideRange = endTimeWithWideRange.AddMinutes(1);
                            }

                            MenuItem searchAssocCamMenu = new MenuItem();
                            // The plural wording depends on how many numbers were found, not how
                            // many resolved to cameras.
                            searchAssocCamMenu.Header = cameraNames.Count >= 2 ? Properties.Resources.View_All_In_Search_Mode : Properties.Resources.View_In_Search_Mode;
                            // Uses the same window as the playback search, widened for event types
                            // other than "0" and extended by one second; the lambda captures these
                            // parameters.
                            searchParams = new CameraSearch.SearchParams(startTimeWithWideRange, endTimeWithWideRange.AddSeconds(1), new CameraCollection(cameras));
                            searchAssocCamMenu.Click += (arg, arg2) => ShowCamerasInSearchView(searchParams);
                            assocCamMenu.Items.Add(searchAssocCamMenu);

                            this.PART_ContextMenu.Items.Add(assocCamMenu);
                        }
                    }
                }
            }

            if (this.PART_ContextMenu.Items.Count == 0)
            {
                this.PART_ContextMenu.Visibility = Visibility.Hidden;
            }
            else
            {
                this.PART_ContextMenu.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Marks the selected alarm as false after a Yes. With a matching system, it logs the false
        /// alarm and builds a CameraExport carrying a false-alarm message with the user's note.
        /// That export is not added to ActiveExports. The alarm is then removed directly, bypassing
        /// ClearAlarm, so ClearButtonClicked is not raised.
        /// </summary>
        protected override void PART_FalseButton_Click(object sender, RoutedEventArgs e)
        {
            if (PART_AlarmList.SelectedIndex < 0) return;

            string strAlertJpegExportFalseAlarms = Properties.Resources.Jpeg_Export_Mark_False;
            string strEmpty = string.Empty;
            string str = Properties.Resources.General_Alert;
            string strAlertSelectionJpegExportMarkFalseAlarms = new TaskDialog()
            {
                MainInstruction = strAlertJpegExportFalseAlarms,
                Information = strEmpty,
                Commands = { DialogCommands.Yes, DialogCommands.No },
                DefaultCommand = DialogCommands.No.Name,
                ShowInTaskbar = false,
                Width = 400,
                Title = str,
                Icon = App.CreateImageSource("Exclamation_Image.png"),
            }.ShowDialog(App.IntegralApplication.MainPage, WindowStartupLocation.CenterOwner);

            if (strAlertSelectionJpegExportMarkFalseAlarms != DialogCommands.Yes.Name) return;

            AlarmListItem markedAlarm = (AlarmListItem)PART_AlarmList.SelectedItem;
            IIntegralSystem integralSystem = GetSystemFromAlarm(markedAlarm);
            int camNum = (FindCamNum(markedAlarm));
                
            if (integralSystem != null)
            {                    
                Utils.EnterLogEntry(integralSystem.Username, integralSystem.Password, integralSystem.IpAddress, camNum, Utils.LogType.FALSE_ALARM_FROM_CLIENT);
                Dictionary<string, List<string>> allAlarmsDict = LocalCache.Instance.Systems[LocalCache.Instance.Systems.IndexOf(integralSystem)].AlarmEventIDs;
                string allAlarmsString = Utils.SerializeAlarmIds(allAlarmsDict);
                string branchnum = Convert.ToString(LocalCache.Instance.Systems[LocalCache.Instance.Systems.IndexOf(integralSystem)].BranchNumber);
                JpegExportAPI.Tcp.InitialAlarmInfo initialTextMessageForFalseAlarm = new JpegExportAPI.Tcp.InitialAlarmInfo()
                {
                    AlarmType = JpegExportAPI.Tcp.InitialAlarmInfo.AlmType.False,
                    AlarmMessage = "Alarm occurred on trigger number " + camNum,
                    AlarmSite = branchnum,
                    AlarmDate = DateTime.Now.AddMinutes(-1),
                    ConfirmDate = DateTime.Now,
                    User = integralSystem.Username
                };

                AlarmNote popup = new AlarmNote();
                popup.ShowDialog();
                initialTextMessageForFalseAlarm.Comments = popup.SavedAlarmNote;
                popup.Dispose();

                string site = branchnum;
                string cameraNumber = camNum.ToString();
                string quality = GetJPEGExtractQuality().ToString();
                string width = string.Format("{0}", 640);
                string height = string.Format("{0}", 480);
                string username = integralSystem.Username;
                string password = integralSystem.Password;
                string ftpUrl = LocalCache.Instance.AlarmPopup.FTPURL;
                string savePath = LocalCache.Instance.JPEGSavePath;
                string useFtp = LocalCache.Instance.AlarmPopup.UseFTP ? Boolean.TrueString : Boolean.FalseString;
                string alarmlist = allAlarmsString;
                string preAlarmStartDT = DateTime.UtcNow.AddMinutes(-1).ToString("s");
                string preAlarmEndDT = DateTime.UtcNow.ToString("s");

                var iei = new JpegExportAPI.Tcp.ExtractionInfo(site, cameraNumber, quality, width, height, username, password, ftpUrl, savePath, useFtp, alarmlist, preAlarmStartDT, preAlarmEndDT, integralSystem.IpAddress, integralSystem.DvrPort.ToString(), LocalCache.Instance.AlarmPopup.FTPUsername, LocalCache.Instance.AlarmPopup.FTPPassword);
                var invalid_file_export = new CameraExport(iei);
                invalid_file_export.AddTextMessage(false, Utils.CreateInitialTextMessage(initialTextMessageForFalseAlarm));
            }

            RemoveAlarmAtIndex(AlarmPageList.IndexOf(markedAlarm));
        }

        #region IOutputContent Members

        string IOutputContent.Name
        {
            get
            {
                return Properties.Resources.AlarmPage_Name;
            }
        }

        public string Description
        {
            get
            {
                return Properties.Resources.AlarmPopup_Description;
            }
        }

        #endregion

        #region IOutputContext Members

        /// <summary>
        /// A null or empty value falls back to the alarm popup tab title the next time it is read.
        /// </summary>
        public string Text
        {
            get
            {
                if (string.IsNullOrEmpty(_text))
                {
                    _text = Properties.Resources.OutputTabTitle_AlarmPopup;
                }

                return _text;
            }
            set
            {
                _text = value;
            }
        }

        /// <summary>
        /// A null or empty value falls back to the alarm popup navigation key when read.
        /// </summary>
        public string Type
        {
            get
            {
                if (string.IsNullOrEmpty(_type))
                {
                    _type = PrimaryNavigationContextProvider.KEY_AlarmPopup;
                }

                return _type;
            }
            set
            {
                _type = value;
            }
        }

        public bool CanDispose
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Pauses or resumes both panels to match the page's visibility. When the page is shown
        /// with alarms but no selection, the first alarm is selected, and that loads its video.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return _visible;
            }
            set
            {
                _visible = value;
                UpdateVisibility(LivePanel, value);
                UpdateVisibility(SearchPanel, value);

                if (value && PART_AlarmList.SelectedIndex == -1 && PART_AlarmList.Items.Count > 0)
                {
                    PART_AlarmList.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Applies the saved hide settings to both panes, ticks the matching checkboxes, and starts
        /// the acknowledgement loop that runs while the control is loaded.
        /// </summary>
        protected override void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            HideAlarmPanel(AlarmPane.Playback, LocalCache.Instance.Configurations.HidePlaybackOnAlarm);
            HideAlarmPanel(AlarmPane.Live, LocalCache.Instance.Configurations.HideLiveOnAlarm);
            if (LocalCache.Instance.Configurations.HidePlaybackOnAlarm)
                checkboxHideSearch.IsChecked = true;
            if (LocalCache.Instance.Configurations.HideLiveOnAlarm)
                checkboxHideLive.IsChecked = true;

            CheckAcknowledgedAlarms(true);
        }

        protected override void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Clears the loop flag; the worker exits within its next sleep step.
            CheckAcknowledgedAlarms(false);
        }

        /// <summary>
        /// Applies the change at once, then saves it so the next Loaded restores it.
        /// </summary>
        protected override void checkboxHideSearch_Click(object sender, RoutedEventArgs e)
        {
            bool hide = checkboxHideSearch.IsChecked == true;
            HideAlarmPanel(AlarmPane.Playback, hide);

            LocalCache.Instance.Configurations.HidePlaybackOnAlarm = hide;
            LocalCache.Instance.Save();
        }

        protected override void checkboxHideLive_Click(object sender, RoutedEventArgs e)
        {
            bool hide = checkboxHideLive.IsChecked == true;
            HideAlarmPanel(AlarmPane.Live, hide);

            LocalCache.Instance.Configurations.HideLiveOnAlarm = hide;
            LocalCache.Instance.Save();
        }

        /// <summary>
        /// On show, the valid and false buttons follow the JPEG export setting and every video
        /// stream in the panel is unpaused. On hide, seekable groups pause each seekable source,
        /// while other groups mark every stream paused. Errors in either direction are only traced.
        /// </summary>
        protected virtual void UpdateVisibility(IRenderPanel _renderPanel, bool isVisible)
        {
            if (isVisible)
            {
                if (!LocalCache.Instance.AlarmPopup.JPEGExportEnabled)
                {
                    PART_ValidButton.Visibility = Visibility.Collapsed;
                    PART_FalseButton.Visibility = Visibility.Collapsed;
                }
                else
                {
                    PART_ValidButton.Visibility = Visibility.Visible;
                    PART_FalseButton.Visibility = Visibility.Visible;
                }

                try
                {
                    //Scope un-Pause to Live and Search streams when displaying the alarm page
                    foreach (IStreamRenderInfo info in _renderPanel.SelectStreamRenderInfos())
                    {
                        // A flag test: a stream counts as video if its Type includes the Video
                        // bit, even when other bits are set.
                        if ((info.Stream.Type & StreamType.Video) == StreamType.Video)
                        {
                            info.IsPaused = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(string.Format("Error trying to unpause foreground tab. {0}", ex));
                }
            }
            else
            {
                if (_renderPanel.RenderGroup.IsSeekable)
                {
                    try
                    {
                        foreach (RenderPanelItem item in _renderPanel.Items)
                        {
                            foreach (StreamRenderInfo renderInfo in item.StreamRenderInfos)
                            {
                                if (!(renderInfo.Source is ISeekableSource))
                                    continue;

                                var source = renderInfo.Source as ISeekableSource;
                                source.Pause();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(string.Format("Error trying to pause background seekable tab. {0}", ex));
                    }
                }
                else
                {
                    //Scope Pause to Live and Search streams when hiding the alarm page
                    try
                    {
                        foreach (RenderPanelItem item in _renderPanel.Items)
                        {
                            foreach (IStreamRenderInfo renderInfo in item.StreamRenderInfos)
                            {
                                renderInfo.IsPaused = true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(string.Format("Error trying to pause background live tab. {0}", ex));
                    }
                }
            }
        }

        /// <summary>
        /// Saves both panel layouts for the next constructor, empties the live panel, then drops
        /// the playback search.
        /// </summary>
        public void Dispose()
        {
            LocalCache.Instance.Configurations.AlarmPageLiveLayout = _livePanel.LayoutFormat;
            LocalCache.Instance.Configurations.AlarmPagePlaybackLayout = _searchPanel.LayoutFormat;
            LocalCache.Instance.Save();

            if (_livePanel != null)
                _livePanel.RenderGroup = new RenderGroup(_livePanel.LayoutFormat);

            DisposeSearch();
        }

        /// <summary>
        /// Empties the search panel, then detaches OnSearchComplete before disposing, so a search
        /// finishing late no longer changes the panel. It leaves _inSearch as it is; ClearAlarms
        /// and OnSearchComplete reset it.
        /// </summary>
        protected void DisposeSearch()
        {
            if (_searchPanel != null)
                _searchPanel.RenderGroup = new RenderGroup(_searchPanel.LayoutFormat);

            if (_search == null)
                return;

            try
            {
                _search.SearchCompleted -= OnSearchComplete;
                _search.Dispose();
                _search = null;
            }
            catch (Exception exc)
            {
                ErrorDebug.ShowException(exc);
            }
        }

        #endregion

        #region IGenerateContext Members

        /// <summary>
        /// Returns a new empty list on each read.
        /// </summary>
        public IEnumerable<IContextNode> Context
        {
            get
            {
                var list = new List<IContextNode>();

                return list;
            }
        }

        public event EventHandler ContextChanged;

        protected virtual void OnContextChanged()
        {
            EventHandler handler = ContextChanged;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Builds the selection context on each read: a root node for this control, then one panel
        /// node and one node per selected tile. The live panel wins when both have a selection,
        /// though the selection handlers normally clear the other. The returned list is flat (root,
        /// panel, tiles), while the tree is linked through each node's Items.
        /// </summary>
        public IEnumerable<IContextNode> SelectedContext
        {
            get
            {
                var list = new List<IContextNode>();

                var rootNode = new ContextNode("ObraNia.OutputContent") { Name = "AlarmOutputContent", ContextObject = this };
                list.Add(rootNode);

                if (LivePanel.SelectedItems.Count > 0)
                {
                    var renderPanelNode = new ContextNode("ObraNia.Sources.UI.RenderPanel")
                    {
                        ContextObject = LivePanel,
                        Name = "AlarmOutputRenderPanel_Live"
                    };
                    rootNode.Items.Insert(0, renderPanelNode);
                    list.Add(renderPanelNode);

                    foreach (RenderPanelItem renderPanelItem in LivePanel.SelectedItems)
                    {
                        var renderPanelItemNode = new ContextNode("ObraNia.Sources.UI.RenderPanelItem")
                        {
                            ContextObject = renderPanelItem,
                            Name = string.Format("AlarmOutputRenderPanel_Live[{0}]", renderPanelItem.Name)
                        };

                        // Inserting at Count appends, so item nodes keep the panel's selection
                        // order.
                        renderPanelNode.Items.Insert(renderPanelNode.Items.Count, renderPanelItemNode);
                        list.Add(renderPanelItemNode);
                    }
                }
                else if (SearchPanel.SelectedItems.Count > 0)
                {
                    var renderPanelNode = new ContextNode("ObraNia.Sources.UI.RenderPanel")
                    {
                        ContextObject = SearchPanel,
                        Name = "AlarmOutputRenderPanel_Search"
                    };
                    rootNode.Items.Insert(0, renderPanelNode);
                    list.Add(renderPanelNode);

                    foreach (RenderPanelItem renderPanelItem in SearchPanel.SelectedItems)
                    {
                        var renderPanelItemNode = new ContextNode("ObraNia.Sources.UI.RenderPanelItem")
                        {
                            ContextObject = renderPanelItem,
                            Name = string.Format("AlarmOutputRenderPanel_Search[{0}]", renderPanelItem.Name)
                        };

                        renderPanelNode.Items.Insert(renderPanelNode.Items.Count, renderPanelItemNode);
                        list.Add(renderPanelItemNode);
                    }
                }

                return list;
            }
        }

        public event EventHandler SelectedContextChanged;

        protected virtual void OnSelectedContextChanged()
        {
            EventHandler handler = SelectedContextChanged;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        #endregion

        public static string eventLogDsReports = "Alarm Output Event Log";
        public static string eventLogSource = "class_AlarmOutputContent_Source";
    }
}
