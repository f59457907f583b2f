/*
 * Shows a recording-history graph for a set of cameras, fills it from the cameras' DVR systems on
 * a background thread, and shows thumbnails for the camera in the selected render panel. Loading
 * the control connects the graph, render panel and time-format events and starts the fetch worker.
 * Unloading or application exit disconnects them and stops it. Video block requests from the graph
 * are cut into pieces of at most 12 hours and put on a mutex-guarded queue; the worker takes them
 * off, queries each DVR system in batches of 16 cameras, merges blocks by start time and adds them
 * to the graph. The graph selection and the start/end pickers are kept in step. Each selection or
 * zoom change can start a new thumbnail search whose images get context menus for selecting or
 * viewing a window around their time.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Drawing;
using System.Threading;
using Integral.Common.Persistence;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using ObraNia.UI.Windows;
using System.Collections;
using Syraro.Tasks.ModifySearch;
using Syraro.Properties;

namespace Syraro.Tasks
{
    /// <summary>
    /// Interaction logic for SearchTimeEntryDSGrid.xaml
    /// </summary>
    public partial class SearchTimeEntryDSGrid : System.Windows.Controls.UserControl, ISearchTimeEntry
    {
        /// <summary>
        /// Keys under which SaveCache writes the graph state and LoadCache reads it back; both
        /// methods depend on the same strings, so a renamed key loses the cached value.
        /// </summary>
        private const string GRAPH_VIEW_TIME = "Graph View Time";
        private const string GRAPH_VIEW_SPAN = "Graph View Span";
        private const string GRAPH_SELECTIONTIME_START = "Graph SelectionTime Start";
        private const string GRAPH_SELECTIONTIME_END = "Graph SelectionTime End";
        private const string GRAPH_CAMERA_COLLECTION = "Graph Camera Collection";
        private const string GRAPH_RECORD_HISTORY_OBJECT = "Graph Record History";

        #region Private Members
        /// <summary>
        /// Worker running FetchThread; it is null while no worker exists, which is how
        /// StartFetchThread and StopFetchThread avoid starting or stopping twice.
        /// </summary>
        private Thread _fetchThread;
        /// <summary>
        /// Holds FetchQueueData items; FetchDataAsync, FetchCancel and FetchThread only touch it
        /// while holding _fetchMutex.
        /// </summary>
        private Queue _fetchQueue;
        private Mutex _fetchMutex;
        /// <summary>
        /// When set, the result of the fetch in progress is dropped; FetchCancel and a failed
        /// request set it, and FetchThread clears it after each fetch.
        /// </summary>
        private bool _fetchCancel;
        /// <summary>
        /// Loop condition of FetchThread; StopFetchThread clears it to end the worker.
        /// </summary>
        private bool _fetchThreadRunning;
        /// <summary>
        /// Random token of the latest wheel zoom; only the delayed work item carrying the matching
        /// token refreshes the thumbnails.
        /// </summary>
        private int _zoomId;

        private CameraCollection _cameras = new CameraCollection();
        /// <summary>
        /// Rebuilt on every RequestRecordedData call to group _cameras by the DVR system of their
        /// recorder.
        /// </summary>
        private Dictionary<IDVRSystem, CameraCollection> _camerasBySystem = new Dictionary<IDVRSystem, CameraCollection>();

        /// <summary>
        /// Largest span a single queued fetch may cover; graph_VideoBlockRequest cuts longer ranges
        /// into pieces of this length.
        /// </summary>
        private TimeSpan _maxQueueEntry = new TimeSpan(12, 0, 0);
        
        private ThumbnailSearch _thumbnailSearch;
        /// <summary>
        /// Guards the swap of _thumbnailSearch in GetThumbnailSearch.
        /// </summary>
        private readonly object _thumbnailSearchLock = new object();
        #endregion Private Members

        public SearchTimeEntryDSGrid()
        {
            InitializeComponent();

            _fetchThread = null;
            _fetchQueue = new System.Collections.Queue();
            _fetchMutex = new Mutex(false);
            _fetchCancel = false;

            // The control can be loaded and unloaded many times; these two handlers start and stop
            // the event wiring and the fetch thread each time.
            this.Unloaded += new RoutedEventHandler(SearchTimeEntryDSGrid_Unloaded);
            this.Loaded += new RoutedEventHandler(SearchTimeEntryDSGrid_Loaded);
        }

        private void Panel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ShowThumbnails();
        }

        /// <summary>
        /// Restores cached values only in matched pairs: cameras together with history, view time
        /// with view span, and selection start with selection end. If either key of a pair is
        /// missing, that pair is left as it is. The time bias is recomputed after the cameras
        /// change because the Source bias is taken from the first camera.
        /// </summary>
        public void LoadCache(IOutputManager manager, Wizard wizard)
        {
            // If appropriate, update the data
            if (manager.IsContentData(wizard, GRAPH_CAMERA_COLLECTION) && manager.IsContentData(wizard, GRAPH_RECORD_HISTORY_OBJECT))
            {
                _graph.HistoryData = manager.GetContentData(wizard, GRAPH_RECORD_HISTORY_OBJECT);
                _cameras = (CameraCollection)manager.GetContentData(wizard, GRAPH_CAMERA_COLLECTION);
                SetGraphTimeBias();
            }

            if (manager.IsContentData(wizard, GRAPH_VIEW_TIME) && manager.IsContentData(wizard, GRAPH_VIEW_SPAN))
            {
                _graph.ViewTime = (DateTime)manager.GetContentData(wizard, GRAPH_VIEW_TIME);
                _graph.ViewSpan = (TimeSpan)manager.GetContentData(wizard, GRAPH_VIEW_SPAN);
            }

            if (manager.IsContentData(wizard, GRAPH_SELECTIONTIME_START) && manager.IsContentData(wizard, GRAPH_SELECTIONTIME_END))
            {
                _graph.SelectionStartTime = (DateTime)manager.GetContentData(wizard, GRAPH_SELECTIONTIME_START);
                _graph.SelectionEndTime = (DateTime)manager.GetContentData(wizard, GRAPH_SELECTIONTIME_END);
            }
        }

        /// <summary>
        /// Writes all six keys every time, so a later LoadCache finds every pair present.
        /// </summary>
        public void SaveCache(IOutputManager manager, Wizard wizard)
        {
            manager.SetContentData(wizard, GRAPH_CAMERA_COLLECTION, _cameras);
            manager.SetContentData(wizard, GRAPH_RECORD_HISTORY_OBJECT, _graph.HistoryData);
            manager.SetContentData(wizard, GRAPH_VIEW_TIME, _graph.ViewTime);
            manager.SetContentData(wizard, GRAPH_VIEW_SPAN, _graph.ViewSpan);
            manager.SetContentData(wizard, GRAPH_SELECTIONTIME_START, _graph.SelectionStartTime);
            manager.SetContentData(wizard, GRAPH_SELECTIONTIME_END, _graph.SelectionEndTime);
        }

        /// <summary>
        /// Subscribed in StartFetchThread so that application shutdown also disconnects events and
        /// stops the worker while the control is still loaded.
        /// </summary>
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            this.Unloaded -= new RoutedEventHandler(SearchTimeEntryDSGrid_Unloaded);

            DisconnectEvents();
            StopFetchThread();
        }

        private void SearchTimeEntryDSGrid_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding keeps at most one Unloaded subscription. Removing a delegate
            // that is not subscribed does nothing, and delegates for the same target and method
            // compare equal.
            this.Unloaded -= new RoutedEventHandler(SearchTimeEntryDSGrid_Unloaded);
            this.Unloaded += new RoutedEventHandler(SearchTimeEntryDSGrid_Unloaded);
            // Events are connected before the worker starts. The bias is set last, using whatever
            // cameras are present at load time.
            ConnectEvents();
            StartFetchThread();
            SetGraphTimeBias();
        }

        private void SearchTimeEntryDSGrid_Unloaded(object sender, RoutedEventArgs e)
        {
            // The handler unhooks itself and is hooked again on each load, so events are
            // disconnected and the thread is stopped on every unload.
            this.Unloaded -= new RoutedEventHandler(SearchTimeEntryDSGrid_Unloaded);

            DisconnectEvents();
            StopFetchThread();
        }

        private void ConnectEvents()
        {
            _graph.VideoBlockRequest += new RoutedEventHandler(graph_VideoBlockRequest);
            _graph.Loaded += new RoutedEventHandler(GraphLoaded);
            ApplicationTimeFormat.SelectedTimeFormatChanged += new EventHandler(ApplicationTimeFormat_SelectedTimeFormatChanged);

            // Only render panels that exist now are hooked; panels added later are not hooked
            // until the next load.
            foreach (RenderPanel panel in ApplicationTaskHelpers.GetOutputItems<RenderPanel>(App.IntegralApplication))
            {
                panel.SelectionChanged += new SelectionChangedEventHandler(Panel_SelectionChanged);
            }

            this._graph.OnZoom += new EventHandler<MouseWheelEventArgs>(Graph_OnZoom);
        }

        private void DisconnectEvents()
        {
            _graph.VideoBlockRequest -= new RoutedEventHandler(graph_VideoBlockRequest);
            _graph.Loaded -= new RoutedEventHandler(GraphLoaded);
            ApplicationTimeFormat.SelectedTimeFormatChanged -= new EventHandler(ApplicationTimeFormat_SelectedTimeFormatChanged);

            foreach (RenderPanel panel in ApplicationTaskHelpers.GetOutputItems<RenderPanel>(App.IntegralApplication))
            {
                panel.SelectionChanged -= new SelectionChangedEventHandler(Panel_SelectionChanged);
            }

            this._graph.OnZoom -= new EventHandler<MouseWheelEventArgs>(Graph_OnZoom);

            // Dropping the search here makes GetThumbnailSearch build a fresh one after the next
            // load.
            if (_thumbnailSearch != null)
            {
                _thumbnailSearch.Dispose();
                _thumbnailSearch = null;
            }
        }

        private void GraphLoaded(object sender, RoutedEventArgs args)
        {
            ShowThumbnails();
        }

        /// <summary>
        /// Debounces wheel zooming. Each event stores a new random token and queues a work item
        /// that waits one second and then passes its own token to DetermineZoomGraph. For example,
        /// three wheel notches within a second leave only the last token current, so only one
        /// thumbnail refresh runs.
        /// </summary>
        private void Graph_OnZoom(object sender, MouseWheelEventArgs e)
        {
            int rand = new Random().Next();
            _zoomId = rand;

            System.Threading.ThreadPool.QueueUserWorkItem(
                obj => {
                    System.Threading.Thread.Sleep(1000);
                    this.DetermineZoomGraph(rand);
                });
        }

        /// <summary>
        /// Runs on a thread-pool thread; ShowThumbnails moves itself onto the dispatcher.
        /// </summary>
        private void DetermineZoomGraph(int zoomId)
        {
            if (zoomId == this._zoomId)
                this.ShowThumbnails();
        }

        /// <summary>
        /// Does nothing if a worker already exists. The running flag is set before Start so the
        /// worker's loop does not end at once.
        /// </summary>
        private void StartFetchThread()
        {
            if (_fetchThread == null)
            {
                System.Windows.Application.Current.Exit += new ExitEventHandler(Application_Exit);

                _fetchThread = new Thread(new ThreadStart(FetchThread));
                _fetchThread.Name = "Search grid data fetching thread";
                _fetchThreadRunning = true;
                _fetchThread.Start();
            }
        }

        /// <summary>
        /// Clears the flag and waits up to five seconds. An idle worker checks the flag every 200
        /// ms, but a server request in progress must return first. The reference is dropped whether
        /// or not the join finished in time.
        /// </summary>
        private void StopFetchThread()
        {
            if (_fetchThread != null)
            {
                System.Windows.Application.Current.Exit -= new ExitEventHandler(Application_Exit);
                _fetchThreadRunning = false;
                _fetchThread.Join(5000);
                _fetchThread = null;
            }
        }


        private void ApplicationTimeFormat_SelectedTimeFormatChanged(object sender, EventArgs e)
        {
            SetGraphTimeBias();
        }

        /// <summary>
        /// For each start/end pair with a nonzero length, zeroes the graph's blocks for the range
        /// and queues fetches backwards from the end in 12-hour pieces. For example, start 0h and
        /// end 30h queues 18–30h, then 6–18h, then the remainder 0–6h. For an exact 24h range it
        /// queues 12–24h and then 0–12h, because the loop only continues while the piece start is
        /// strictly after the range start.
        /// </summary>
        private void graph_VideoBlockRequest(object sender, RoutedEventArgs e)
        {
            if (e is HistoryGraph.VideoBlockRequestEventArgs)
            {
                HistoryGraph.VideoBlockRequestEventArgs args = e as HistoryGraph.VideoBlockRequestEventArgs;

                for (int i = 0; i < args.StartTimes.Count; i++)
                {
                    if (args.StartTimes[i] != args.EndTimes[i])
                    {
                        // The range is cleared before its pieces are queued, so the worker's
                        // results are added to a range that starts at zero.
                        _graph.SetRecordBlockToZero(args.StartTimes[i], args.EndTimes[i]);                                                                     
                        DateTime currentEnd = args.EndTimes[i];

                        DateTime currentStart = args.EndTimes[i].Subtract(_maxQueueEntry);

                        while (currentStart > args.StartTimes[i])
                        {
                            FetchDataAsync(currentStart, currentEnd);
                            currentEnd = currentStart;                                                        
                            currentStart = currentEnd.Subtract(_maxQueueEntry);                            
                        }
                        
                        FetchDataAsync(args.StartTimes[i], currentEnd);
                        Console.WriteLine("*** VideoBlockRequest from " + args.StartTimes[i].ToString() + " to " + args.EndTimes[i].ToString() + "\n");
                    }
                }
            }
        }

        /// <summary>
        /// Local uses a default TimeBias and any format other than Local or Source uses the GMT
        /// bias. Source uses the offset between the first camera recorder's source time and UTC,
        /// measured at this instant. With Source selected and no cameras, or a first camera that is
        /// not a recorder, the bias is left unchanged.
        /// </summary>
        private void SetGraphTimeBias()
        {
            switch (ApplicationTimeFormat.SelectedTimeFormat)
            {
                case ClientTimeFormat.Local:
                    _graph.TimeBias = new TimeBias();
                    break;
                case ClientTimeFormat.Source:
                    if (_cameras.Count > 0)
                    {
                        if (_cameras[0].Source is IRecorder)
                        {
                            // For example, if the recorder's source clock is two hours ahead of
                            // UTC, ConvertTime returns now plus two hours and the bias becomes
                            // +2h.
                            DateTime refernceUtcTime = DateTime.UtcNow;
                            DateTime sourceUtcTime = ApplicationTimeFormat.ConvertTime(_cameras[0].Source as IRecorder,
                                refernceUtcTime, ClientTimeFormat.UTC, ClientTimeFormat.Source);

                            _graph.TimeBias = new TimeBias(sourceUtcTime.Subtract(refernceUtcTime));
                        }
                    }
                    break;
                default:
                    _graph.TimeBias = TimeBias.GMTTimeBias;
                    break;
            }
        }

        /// <summary>
        /// One queued fetch range, copied into and out of the non-generic queue as a boxed value.
        /// </summary>
        private struct FetchQueueData
        {
            public DateTime StartDate;
            public DateTime EndDate;
        }

        /// <summary>
        /// Only enqueues the range and returns; the worker does the request later. Ranges are
        /// fetched in the order they were queued.
        /// </summary>
        private void FetchDataAsync(DateTime startTime, DateTime endTime)
        {
            _fetchMutex.WaitOne();

            FetchQueueData queueData = new FetchQueueData();
            queueData.StartDate = startTime;
            queueData.EndDate = endTime;

            _fetchQueue.Enqueue(queueData);

            _fetchMutex.ReleaseMutex();
        }

        /// <summary>
        /// Empties the queue and marks the fetch in progress to be dropped when it returns.
        /// </summary>
        private void FetchCancel()
        {
            _fetchMutex.WaitOne();

            _fetchQueue.Clear();
            _fetchCancel = true;

            _fetchMutex.ReleaseMutex();
        }

        /// <summary>
        /// The outer loop runs until the running flag is cleared. The inner loop polls the queue
        /// every 200 ms, holding the mutex only for the dequeue, so the UI thread can keep
        /// enqueuing while a server request is running.
        /// </summary>
        private void FetchThread()
        {
            try
            {
                bool dataToFetch = false;
                FetchQueueData fetchData = new FetchQueueData();
                do
                {
                    do
                    {
                        _fetchMutex.WaitOne();

                        if (_fetchQueue.Count > 0)
                        {
                            fetchData = (FetchQueueData)_fetchQueue.Dequeue();
                            dataToFetch = true;
                        }
                        else
                        {
                            dataToFetch = false;
                        }
                        
                        _fetchMutex.ReleaseMutex();

                        if (!dataToFetch)
                            Thread.Sleep(200);
                    }
                    while (!dataToFetch && _fetchThreadRunning);

                    // A stop request made while idle ends the inner loop with no item, so nothing
                    // is fetched.
                    if (_fetchThreadRunning)
                    {
                        RecordedVideoBlock[] history = null;

                        try
                        {
                            history = RequestRecordedData(fetchData.StartDate, fetchData.EndDate);
                        }
                        catch (Exception ex)
                        {
                            App.IntegralApplication.EventLogger.WriteEntry(ex);
                            // A failed request is logged and flagged so that nothing from this
                            // round reaches the graph.
                            _fetchCancel = true;
                        }

                        // Store the blocks and requery the commands on the UI thread
                        if (!_fetchCancel && history.Length > 0)
                        {
                            // Convert the time to local time
                            TimeSpan timespan = new TimeSpan(0);
                            // The offset passed to the graph is taken from the first camera's
                            // recorder whatever time format is selected, and is zero when there is
                            // no such camera.
                            if (_cameras.Count > 0 && _cameras[0].Source is IRecorder)
                            {
                                DateTime refernceUtcTime = DateTime.UtcNow;
                                timespan = ApplicationTimeFormat.ConvertTime(_cameras[0].Source as IRecorder, refernceUtcTime,
                                    ClientTimeFormat.UTC, ClientTimeFormat.Source).Subtract(refernceUtcTime);
                            }

                            _graph.AddRecordBlock(history, timespan);

                            // Posted to the dispatcher so that command CanExecute states are
                            // re-evaluated on the UI thread after new blocks arrive.
                            this.Dispatcher.BeginInvoke(
                                new ThreadStart(delegate
                                {                                    
                                    System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                                }));
                        }
                        // Cleared after every fetched item so a cancel or failure affects only the
                        // current one.
                        _fetchCancel = false;
                    }
                }
                while (_fetchThreadRunning);
            }
            catch (Exception ex)
            {
                App.IntegralApplication.EventLogger.WriteEntry(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Gets the record history from the server.
        /// </summary>
        private RecordedVideoBlock[] RequestRecordedData(DateTime startTime, DateTime endTime)
        {
            // Groups the cameras by DVR system, skipping any whose source is not a recorder or
            // whose recorder has no DVR system. It then queries each system in batches and merges
            // the results by block start time. With no usable cameras it returns an empty array.
            RecordedVideoBlock[] recordedVideoBlock = null;
            _camerasBySystem.Clear();

            // Separate the cameras by DVRSystem
            foreach (ICamera camera in _cameras)
            {
                if (camera.Source is IRecorder)
                {
                    IDVRSystem dvrSystem = (camera.Source as IRecorder).DVRSystem;

                    if (dvrSystem != null)
                    {
                        if (_camerasBySystem.ContainsKey(dvrSystem))
                        {
                            _camerasBySystem[dvrSystem].Add(camera);
                        }
                        else
                        {
                            _camerasBySystem.Add(dvrSystem, new CameraCollection());
                            _camerasBySystem[dvrSystem].Add(camera);
                        }
                    }
                }
            }

            // Get all the recorded data
            SortedDictionary<DateTime, RecordedVideoBlock> recHistory = new SortedDictionary<DateTime, RecordedVideoBlock>();

            foreach (KeyValuePair<IDVRSystem, CameraCollection> item in _camerasBySystem)
            {
                // Batches of at most 16 cameras. For example, 40 cameras give batches starting at
                // 0, 16 and 32 with counts 16, 16 and 8; start then becomes 48 and the loop ends.
                int start = 0;

                int count = item.Value.Count > 16 ?
                    16 : item.Value.Count;

                while (start < item.Value.Count)
                {
                    ICamera[] cameras = new ICamera[count];
                    item.Value.CopyTo(start, cameras, count);

                    CameraCollection cameraCollection = new CameraCollection(cameras);

                    recordedVideoBlock = item.Key.GetRecordedHistory(startTime, endTime, cameraCollection, 0);

                    foreach (RecordedVideoBlock recBlock in recordedVideoBlock)
                    {
                        // Blocks with equal start times, whether from other batches or other
                        // systems, are summed into the first block stored for that time, so that
                        // object's counts change. For example, blocks at 10:00 with total counts 5
                        // and 7 become one block with 12.
                        if (recHistory.ContainsKey(recBlock.TimeStart))
                        {
                            recHistory[recBlock.TimeStart].AlarmImageCount += recBlock.AlarmImageCount;
                            recHistory[recBlock.TimeStart].EventImageCount += recBlock.EventImageCount;
                            recHistory[recBlock.TimeStart].MotionImageCount += recBlock.MotionImageCount;
                            recHistory[recBlock.TimeStart].TotalImageCount += recBlock.TotalImageCount;
                        }
                        else
                        {
                            recHistory.Add(recBlock.TimeStart, recBlock);
                        }
                    }

                    start += 16;
                    count = (item.Value.Count - start) > 16 ?
                    16 : (item.Value.Count - start);
                }
            }

            // SortedDictionary yields its values in ascending start-time order, so the returned
            // array is ordered by TimeStart.
            recordedVideoBlock = new RecordedVideoBlock[recHistory.Count];
            recHistory.Values.CopyTo(recordedVideoBlock, 0);

            return recordedVideoBlock;
        }


        /// <summary>
        /// Counts the new set as the same when the counts match and each new camera Equals some
        /// current camera, regardless of order. For example, [A,B] then [B,A] keeps the graph,
        /// while [A,C] replaces it. On a change, the cameras are replaced and the recorded blocks
        /// cleared. The selection times are read before the clear and written back after it, which
        /// also recenters the view through the setters. The bias is recomputed in both cases.
        /// </summary>
        public void AddCameraRange(CameraCollection cameras)
        {
            bool isSame = true;

            // Do a check to see if the cameras are the same in the existing collection.
            // If so, don't clear the graph.
            if (cameras.Count == _cameras.Count)
            {
                foreach (ICamera camera in cameras)
                {
                    isSame = false;
                    foreach (ICamera oldCamera in _cameras)
                    {
                        if (oldCamera.Equals(camera))
                        {
                            isSame = true;
                            break;
                        }
                    }

                    if (!isSame)
                    {
                        break;
                    }
                }
            }
            else
            {
                isSame = false;
            }

            if (!isSame)
            {
                _cameras.Clear();

                foreach (ICamera camera in cameras)
                {
                    _cameras.Add(camera);
                }

                DateTime startTime = TimeStart;
                DateTime endTime = TimeEnd;

                _graph.ClearRecordBlocks();

                TimeStart = startTime;
                TimeEnd = endTime;
            }

            SetGraphTimeBias();
        }
        
        private void UpdateThumbs(object sender, MouseButtonEventArgs e)
        {
            this.ShowThumbnails();
        }

        /// <summary>
        /// Moves itself onto the dispatcher first. With low bandwidth enabled, it only hides the
        /// thumbnail strip. Otherwise it shows the strip and starts a search only when the graph is
        /// loaded and visible, a camera is selected and the search parameters are valid. Each call
        /// replaces the previous search, because GetThumbnailSearch disposes the old one.
        /// </summary>
        private void ShowThumbnails()
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.BeginInvoke(new Action(this.ShowThumbnails));
                return;
            }

            if (Integral.Common.Persistence.LocalCache.Instance.Configurations.LowBandwidthEnabled)
            {
                if (this.StackPanel_thumbnails.Visibility == System.Windows.Visibility.Visible)
                    this.StackPanel_thumbnails.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                if (this.StackPanel_thumbnails.Visibility != System.Windows.Visibility.Visible)
                    this.StackPanel_thumbnails.Visibility = System.Windows.Visibility.Visible;

                if (!_graph.IsLoaded || !_graph.IsVisible)
                    return;

                var selectedCamera = GetSelectedCamera();
                if (null == selectedCamera)
                    return;

                var thumbnailSearch = GetThumbnailSearch(selectedCamera);
                if (null == thumbnailSearch)
                    return;

                // Search runs on the thread pool; its Updated event leads back into
                // UpdateThumbnails.
                System.Threading.ThreadPool.QueueUserWorkItem(
                    o => thumbnailSearch.Search());
            }
        }

        /// <summary>
        /// Returns the first camera of the first selected render panel, or null when nothing is
        /// selected or that panel has no cameras.
        /// </summary>
        static ICamera GetSelectedCamera()
        {
            var selectedRenderPanels = ApplicationTaskHelpers.GetSelectedRenderPanelItems(App.IntegralApplication, null);
            if (null == selectedRenderPanels || selectedRenderPanels.Length <= 0 || selectedRenderPanels[0].Streams.Cameras.Count <= 0)
                return null;

            return selectedRenderPanels[0].Streams.Cameras[0];
        }

        /// <summary>
        /// Determines the thumbnail search.
        /// </summary>
        /// <returns>A thumbnail search, or null in case of any invalid thumbnail search parameter.</returns> 
        private ThumbnailSearch GetThumbnailSearch(ICamera cam)
        {
            DateTime startTime, endTime;
            System.Drawing.Size size;

            if (!GetSearchParameters(out startTime, out endTime, out size))
                return null;

            lock (_thumbnailSearchLock)
            {
                ThumbnailSearch thumbnailSearch = _thumbnailSearch;

                if (thumbnailSearch != null)
                {
                    thumbnailSearch.Updated -= UpdateThumbnails;
                    thumbnailSearch.Completed -= ThumbnailSearchCompleted;
                    thumbnailSearch.Dispose();
                }
              
                _thumbnailSearch = new ThumbnailSearch(cam, startTime.ToUniversalTime(), endTime.ToUniversalTime(), size);
                _thumbnailSearch.Updated += UpdateThumbnails;
                _thumbnailSearch.Completed += ThumbnailSearchCompleted;

                return _thumbnailSearch;
            }
        }

        /// <summary>
        /// Gets the thumbnail search parameters.
        /// </summary>        
        private bool GetSearchParameters(out DateTime startTime, out DateTime endTime, out System.Drawing.Size size)
        {
            startTime = new DateTime();
            endTime = new DateTime();
            size = new System.Drawing.Size();

            // Get the thumbnail parameters.
            if (!_graph.IsLoaded || !_graph.IsVisible)
                return false;

            if (StackPanel_thumbnails.ActualWidth <= 0 || StackPanel_thumbnails.ActualHeight <= 0)
                return false;

            startTime = _start.Value;
            endTime = _end.Value;

            if (endTime < startTime)
            {
                DateTime tempTime = startTime;
                startTime = endTime;
                endTime = tempTime;
            }
            else if (endTime == startTime)
            {
                endTime = endTime.AddSeconds(3);
            }

            size = new System.Drawing.Size((int)StackPanel_thumbnails.ActualWidth, (int)StackPanel_thumbnails.ActualHeight);

            return true;
        }

        private void ThumbnailSearchCompleted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Re-posts itself with the same sender and arguments when raised off the UI thread. It
        /// then builds one Image per thumbnail and replaces the strip's children in a single pass.
        /// An image that cannot be converted is shown as a blank bitmap of the search's image size.
        /// </summary>
        private void UpdateThumbnails(object sender, EventArgs eventArgs)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.BeginInvoke(new EventHandler(UpdateThumbnails), sender, eventArgs);
                return;
            }

            ThumbnailSearch thumbnailSearch = (ThumbnailSearch)sender;
            ThumbnailSearch.Thumbnail[] thumbnails = thumbnailSearch.GetImages();

            List<System.Windows.Controls.Image> thumbs = new List<System.Windows.Controls.Image>();

            foreach (ThumbnailSearch.Thumbnail thumb in thumbnails)
            {
                System.Drawing.Bitmap bmap = thumb.Image as System.Drawing.Bitmap;

                ImageSource source = CreateImageSource(bmap);

                if (null == source)
                {
                    var emptyBitmap = new System.Drawing.Bitmap(thumbnailSearch.ImageSize.Width, thumbnailSearch.ImageSize.Height);
                    // The using block disposes the blank GDI bitmap once it has been converted.
                    using (emptyBitmap)
                        source = App.CreateImageSource(emptyBitmap);
                }

                System.Windows.Controls.Image image = new System.Windows.Controls.Image
                {
                    Margin = new Thickness(0, 0, 5, 0),
                    Source = source,
                    Width = source.Width,
                    Height = source.Height,
                    ToolTip = thumb.Time.ToLocalTime().ToString()
                };
                
                // Disable selecting the thumbnail by right-clicking it.
                image.MouseRightButtonDown += (s, e) => e.Handled = true;

                this.CreateCtxItems(image);
                thumbs.Add(image);
            }

            StackPanel_thumbnails.Children.Clear();
            foreach (System.Windows.Controls.Image image in thumbs)
            {
                StackPanel_thumbnails.Children.Add(image);
            }
        }

        /// <summary>
        /// Maps any conversion exception to null, which UpdateThumbnails replaces with a blank
        /// image.
        /// </summary>
        private static ImageSource CreateImageSource(System.Drawing.Bitmap bitmap)
        {
            try { return App.CreateImageSource(bitmap); }
            catch { return null; }
        }

        /// <summary>
        /// Recovers the thumbnail's time from its tooltip text and builds two submenus. Select gets
        /// before/after/surrounding entries for 5, 10, 20, 60 and 120 minutes, which makes 15
        /// items. View gets the same entries for 20, 60 and 120 minutes only, which makes 9 items.
        /// Each item carries a ThumbnailCxt that MenuItem_Click reads.
        /// </summary>
        private void CreateCtxItems(System.Windows.Controls.Image parent)
        {
            if (null == parent) return;
            if (null == parent.ContextMenu)
                parent.ContextMenu = new ContextMenu();

            var time = DateTime.Now;

            DateTime.TryParse((string)parent.ToolTip, out time);

            var timeMenu = new MenuItem()
            {
                Header = time.ToString("g"),
                IsHitTestVisible = false
            };
            var viewMenu = new MenuItem() { Header = Syraro.Properties.Resources.Thumbnail_View };
            var selectMenu = new MenuItem() { Header = Syraro.Properties.Resources.Thumbnail_Select };

            // The loop index picks the window length: 0→5, 1→10, 2→20, 3→60, 4→120 minutes.
            for (int i = 0; i < 5; i++)
            {
                var minuteLimits = 1;

                if (i == 0)
                    minuteLimits = 5;
                else if (i == 1)
                    minuteLimits = 10;
                else if (i == 2)
                    minuteLimits = 20;
                else if (i == 3)
                    minuteLimits = 60;
                else if (i == 4)
                    minuteLimits = 120;

                var format = Syraro.Properties.Resources.Thumbnail_NameFmt;

                var opt = ThumbnailCxt.Option.Unknown;
                var selectOpt = ThumbnailCxt.Option.Unknown;
                // The index picks the direction: 0 before, 1 after, 2 surrounding, each with its
                // matching view and select option.
                for (int j = 0; j < 3; j++)
                {
                    var timeFormat = string.Empty;
                    if (j == 0)
                    {
                        timeFormat = Syraro.Properties.Resources.Thumbnail_Before;
                        opt = ThumbnailCxt.Option.ViewBefore;
                        selectOpt = ThumbnailCxt.Option.SelectBefore;
                    }
                    else if (j == 1)
                    {
                        timeFormat = Syraro.Properties.Resources.Thumbnail_After;
                        opt = ThumbnailCxt.Option.ViewAfter;
                        selectOpt = ThumbnailCxt.Option.SelectAfter;
                    }
                    else if (j == 2)
                    {
                        timeFormat = Syraro.Properties.Resources.Thumbnail_Surrounding;
                        opt = ThumbnailCxt.Option.View;
                        selectOpt = ThumbnailCxt.Option.Select;
                    }

                    var viewName = string.Format(format, minuteLimits, timeFormat);
                    var selectName = string.Format(format, minuteLimits, timeFormat);

                    var imgSource = "ModifySearch_Image.png";

                    var data = new ThumbnailCxt(time, TimeSpan.FromMinutes(minuteLimits), selectOpt);
                    var selectTask = new ContextTask(selectName, imgSource) { Tag = data };

                    var selectItem = new MenuItem()
                    {
                        Style = App.IntegralApplication.MainPage.ContextItemStyle,
                        Header = selectTask
                    };
                    selectItem.Click += this.MenuItem_Click;
                    selectMenu.Items.Add(selectItem);
                    
                    // Windows under 20 minutes get only a select entry; the view entry below is
                    // skipped.
                    if (minuteLimits < 20)
                        continue;

                    data = new ThumbnailCxt(time, TimeSpan.FromMinutes(minuteLimits), opt);
                    var task = new ContextTask(viewName, imgSource) { Tag = data };

                    var item = new MenuItem()
                    {
                        Style = App.IntegralApplication.MainPage.ContextItemStyle,
                        Header = task
                    };
                    item.Click += this.MenuItem_Click;
                    viewMenu.Items.Add(item);
                }
            }

            // Menu order: the time header, a separator, the Select submenu, then the View submenu.
            parent.ContextMenu.Items.Add(timeMenu);
            parent.ContextMenu.Items.Add(new Separator());
            parent.ContextMenu.Items.Add(selectMenu);
            parent.ContextMenu.Items.Add(viewMenu);
        }

        /// <summary>
        /// Ignores clicks whose header is not a ContextTask. The image time is converted to UTC
        /// before it is written to the graph. For example, Select with 5 minutes at 10:00 selects
        /// 09:55–10:05. View with 20 minutes sets a 40-minute span at 10:00. ViewAfter with 60
        /// minutes sets a 60-minute span with ViewTime 10:30.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is MenuItem) || !((sender as MenuItem).Header is ContextTask))
                return;

            var task = (sender as MenuItem).Header as ContextTask;

            var data = (ThumbnailCxt)task.Tag;

            var time = data.ImageTime.ToUniversalTime();

            switch (data.GraphOption)
            {
                case ThumbnailCxt.Option.Select:
                    _graph.SelectionStartTime = time.AddMinutes(-data.BufferedTime.TotalMinutes);
                    _graph.SelectionEndTime = time.AddMinutes(data.BufferedTime.TotalMinutes);
                    break;

                case ThumbnailCxt.Option.SelectAfter:
                    _graph.SelectionStartTime = time;
                    _graph.SelectionEndTime = time.AddMinutes(data.BufferedTime.TotalMinutes);
                    break;

                case ThumbnailCxt.Option.SelectBefore:
                    _graph.SelectionStartTime = time.AddMinutes(-data.BufferedTime.TotalMinutes);
                    _graph.SelectionEndTime = time;
                    break;

                case ThumbnailCxt.Option.View:
                    _graph.ViewSpan = data.BufferedTime.Add(data.BufferedTime);
                    _graph.ViewTime = time;
                    break;

                case ThumbnailCxt.Option.ViewAfter:
                    _graph.ViewSpan = data.BufferedTime;
                    _graph.ViewTime = time + TimeSpan.FromMinutes(data.BufferedTime.TotalMinutes / 2);
                    break;

                case ThumbnailCxt.Option.ViewBefore:
                    _graph.ViewSpan = data.BufferedTime;
                    _graph.ViewTime = time - TimeSpan.FromMinutes(data.BufferedTime.TotalMinutes / 2);
                    break;
            }
        }


        /// <summary>
        /// Passes straight through to the _timeFormat text element.
        /// </summary>
        public string TimeFormat
        {
            set
            {
                _timeFormat.Text = value;
            }
            get
            {
                return _timeFormat.Text;
            }
        }

        /// <summary>
        /// Reads MinValue unless there are cameras and the graph has selected frames. Setting it
        /// moves the selection start and recenters the view.
        /// </summary>
        public DateTime TimeStart 
        {
            set
            {
                _graph.SelectionStartTime = value;
                this.OnStartEndTimesChanged();
            }
            get
            {
                if (_cameras.Count > 0 && _graph.SelectedFrames > 0)
                {
                    return _graph.SelectionStartTime;
                }

                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Same rules as TimeStart, applied to the selection end.
        /// </summary>
        public DateTime TimeEnd
        {
            set
            {
                _graph.SelectionEndTime = value;
                this.OnStartEndTimesChanged();
            }
            get
            {
                if (_cameras.Count > 0 && _graph.SelectedFrames > 0)
                {
                    return _graph.SelectionEndTime;
                }

                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Centres the view on the selection midpoint once both ends are set. For example,
        /// 10:00–12:00 gives a ViewTime of 11:00. A failure in the date arithmetic is swallowed,
        /// breaking into the debugger only if one is attached.
        /// </summary>
        protected virtual void OnStartEndTimesChanged()
        {
            if (_graph.SelectionStartTime != DateTime.MinValue && _graph.SelectionEndTime != DateTime.MinValue)
            {
                try
                {
                    TimeSpan delta = _graph.SelectionEndTime.Subtract(_graph.SelectionStartTime);
                    _graph.ViewTime = _graph.SelectionStartTime.AddTicks(delta.Ticks / 2);
                }
                catch (Exception)
                {
                    if (System.Diagnostics.Debugger.IsAttached)
                        System.Diagnostics.Debugger.Break();
                }
            }
        }

        /// <summary>
        /// Rewrites both ends from the pickers, converted to UTC through the graph's bias, then
        /// recenters the view and refreshes the thumbnails.
        /// </summary>
        private void StartTime_ValueChanged(object sender, RoutedPropertyChangedEventArgs<DateTime> e)
        {
            using (this.SelectionLock.Enter())
            {
                if (this.SelectionLock.Busy)
                    return;

                _graph.SelectionStartTime = _graph.TimeBias.ToUniversal(e.NewValue);
                _graph.SelectionEndTime = _graph.TimeBias.ToUniversal(_end.Value);

                this.OnStartEndTimesChanged();
                this.ShowThumbnails();
            }
        }

        private void EndTime_ValueChanged(object sender, RoutedPropertyChangedEventArgs<DateTime> e)
        {
            // Returns without changes when SelectionLock reports Busy after entry.
            using (this.SelectionLock.Enter())
            {
                if (this.SelectionLock.Busy)
                    return;

                _graph.SelectionStartTime = _graph.TimeBias.ToUniversal(_start.Value);
                _graph.SelectionEndTime = _graph.TimeBias.ToUniversal(e.NewValue);

                this.OnStartEndTimesChanged();
                this.ShowThumbnails();
            }
        }

        /// <summary>
        /// Shared by the two picker handlers and the graph selection handler, so all three use the
        /// same Busy check.
        /// </summary>
        private SimpleMonitor SelectionLock = new SimpleMonitor();

        /// <summary>
        /// If either graph end is unset, both the graph and the pickers are set to the current
        /// time. Otherwise the pickers take the graph's selection converted to the current
        /// locality. The thumbnails are refreshed in both cases.
        /// </summary>
        private void Graph_SelectionChanged(object sender, RoutedEventArgs e)
        {
            using (this.SelectionLock.Enter())
            {
                if (this.SelectionLock.Busy)
                    return;

                if (_graph.SelectionStartTime == DateTime.MinValue || _graph.SelectionEndTime == DateTime.MinValue)
                {
                    // The chained assignment sets the picker first, then gives the graph the same
                    // value.
                    _graph.SelectionStartTime = _start.Value = DateTime.Now;
                    _graph.SelectionEndTime = _end.Value = DateTime.Now;
                }
                else
                {
                    _start.Value = _graph.SelectionStartTimeCurrentLocality;
                    _end.Value = _graph.SelectionEndTimeCurrentLocality;
                }

                this.ShowThumbnails();
            }
        }
    }
}
