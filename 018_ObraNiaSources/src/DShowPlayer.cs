/*
 * Plays, exports and searches video, audio and data streams by driving a graph manager object
 * (_graphMgr) that hands back an integer id for each stream it accepts. Render validates a
 * StreamRenderInfo, decides whether a SyncManager must pace historical playback, adds the stream
 * to the sync manager and then to the graph, and finally renders it into a window handle while
 * attaching overlay, PTZ and mouse wiring. _streamsInGraph maps each graph id to its
 * StreamRenderInfo and is the shared table behind every id lookup, removal and resize. Transport,
 * position and time-conversion calls go to the sync manager when one exists and otherwise to the
 * graph's IIntegralTransport. Graph callbacks come back through the OnNew* handlers, which raise
 * sample, export-complete, playback-complete and resize notifications.
 */
#define TRACE

using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using System.Drawing;
using System.IO;
using System.Threading;
using System.Security.Cryptography;
using System.Windows.Forms;


using DSGraphSupport;
using IntegralBaseSampleProvider;
using Integral.Rview;
using System.Collections.Generic;
using Equations;

namespace ObraNia.Sources
{
  internal sealed partial class DShowPlayer : IDisposable, IInternalStreamPlayer, ITransport, IExport, ISmartSearch, ISmartSearchData, ISampleAuthentication, IStreamVideoFormat, IStreamPlayerQuality
  {
    // Keep track of added/rendered streams
    // int == unique id returned from DSGS
    Dictionary<int, IStreamRenderInfo> _streamsInGraph;

    /// <summary>
    /// Graph ids of streams created by Export. Each id is also a key of _streamsInGraph until
    /// DShowStreamRemove drops it from both. While this list is non-empty,
    /// DShowPlayer_OnNewGraphEvent treats its codes as export events rather than playback events.
    /// </summary>
    List<int> _streamsAddedForExport;

    // The COM interfaces
    IGenericGraphManager2 _graphMgr;

    // Sync Manager (for multiple historical stream playback only)
    SyncManager _syncMgr;

    //Auth Manager
    AuthenticationManager _authMgr;

    /// <summary>
    /// Graph id of the stream that the most recent DShowStreamRender found to support the Grandeye
    /// capability, or -1. Every render resets this field and currentLiveDragonflyStream_ to -1
    /// first, so rendering a plain stream afterwards clears both. The mouse handlers use these ids
    /// as their default target.
    /// </summary>
    int currentLiveGEstream_;
    int currentLiveDragonflyStream_;

    /// <summary>
    /// Started by PauseWithRefresh when any fisheye stream is in the graph, and stopped by Play,
    /// Stop and each of the other play methods. dispatchTimerOCGErefresh__Tick re-sends the mouse
    /// PTZ state for those streams.
    /// </summary>
    System.Windows.Threading.DispatcherTimer dispatchTimer_;

    /// <summary>
    /// Holds the last CONTEXT_UNIQUEIDENTIFIER render parameter seen for any stream, starting at 0.
    /// It is shared by all streams, so DShowStreamRemove prefers a stream's own parameter and falls
    /// back to this value.
    /// </summary>
    int uniqueId_ = 0;

    /// <summary>
    /// Handler lists keyed by graph stream id. The dictionary object itself is the lock, and the
    /// callback copies a list under that lock before running it.
    /// </summary>
    Dictionary<int, List<NewSampleDelegate>> NewSampleHandlers;

    // Export settings
    string mExportFileName;
    /// <summary>
    /// These cached export settings are treated as authoritative. Each matching property getter
    /// reads the encoder's value and writes the cached one back whenever the two differ.
    /// </summary>
    ExportVideoFormat mExportVideoFormat;
    int mExportQuality;
    Size mExportResolution;
    double mExportFrameRate;
    LayoutFormat mExportLayoutFormat;

    // Smart search state
    System.Threading.Thread SmartSearchProgressThread;
    /// <summary>
    /// Loop flag for MonitorSmartSearchProgress. The monitor sets it itself once progress reaches
    /// 100, and SmartSearch and SmartSearchCancel set it after aborting the thread.
    /// </summary>
    bool StopMonitoringSmartSearchProgress;
    SmartSearchInfo mSmartSearchInfo;
    /// <summary>
    /// Ready and Active are cleared when a search starts, and both are set by OnSmartSearchComplete
    /// whatever the result. SmartSearchCancel clears Active again, and clears Ready only when the
    /// monitor thread was still alive.
    /// </summary>
    bool mSmartSearchResultsReady;
    bool mSmartSearchResultsActive;


    // Callbacks
    void DShowPlayer_OnNewSample(int StreamID, int ChannelType, int SampleNumber, int SampleSize, decimal SampleTime, object vtExtendedData)
    {
      // Starts from an empty list, so a sample for a stream id with no registered handlers does
      // nothing.
      List<NewSampleDelegate> sampleHandlers = new List<NewSampleDelegate>();
      lock (NewSampleHandlers)
      {
        List<NewSampleDelegate> registeredHandlers;
        if (NewSampleHandlers.TryGetValue(StreamID, out registeredHandlers))
        {
          // The handlers run on a copy and outside the lock. This lets a handler register or
          // unregister for the same stream without deadlocking or changing a list while it is
          // being enumerated.
          sampleHandlers = new List<NewSampleDelegate>(registeredHandlers);
        }
      }

      foreach (NewSampleDelegate handler in sampleHandlers)
      {
        handler(ChannelType, SampleNumber, SampleSize, SampleTime, vtExtendedData);
      }
    }

#region IDisposable Implementation

    bool _disposed;

    #endregion

    #region Properties

    /// <summary>
    /// Returns false when no Grandeye stream is tracked (id -1). Otherwise the result comes from
    /// asking the graph again about that stream's capability, so any non-zero answer counts as
    /// true.
    /// </summary>
    public bool IsGrandeyeStream()
    {
      int IsGrandeyeStream = 0;
      if (currentLiveGEstream_ >= 0)
      {
        _graphMgr.StreamSupportsCapability(currentLiveGEstream_, StreamCapability.Capability_Grandeye, out IsGrandeyeStream);
      }
      return IsGrandeyeStream!=0;
    }

    /// <summary>
    /// The as-cast returns null when the graph object does not implement the settings interface, so
    /// callers must check the result.
    /// </summary>
    public IIntegralGrandeyeSettings GetGrandeyeSettingsInterface()
    {
      IIntegralGrandeyeSettings gsettings = _graphMgr as IIntegralGrandeyeSettings;
      return(gsettings);
    }

    /// <summary>
    /// A tracked Dragonfly stream takes precedence. Otherwise the Grandeye id is returned, which is
    /// -1 when neither kind is tracked.
    /// </summary>
    public int GetStreamID()
    {
      if (currentLiveDragonflyStream_ >= 0)
        return currentLiveDragonflyStream_;
      return (currentLiveGEstream_);
    }

    public bool IsDragonflyStream()
    {
      int IsDragonflyStream = 0;
      if (currentLiveDragonflyStream_ >= 0)
      {
        _graphMgr.StreamSupportsCapability(currentLiveDragonflyStream_, StreamCapability.Capability_Dragonfly, out IsDragonflyStream);
      }
      return IsDragonflyStream!=0;
    }

    public IIntegralDragonflySettings GetDragonflySettingsInterface()
    {
      IIntegralDragonflySettings gsettings = _graphMgr as IIntegralDragonflySettings;
      return (gsettings);
    }
    public void Dispose()
    {
      Dispose(true);
      System.GC.SuppressFinalize(this);
    }

    #endregion

    #region VideoSizeChanged Event

    /// <summary>
    /// This is a public delegate field, not an event, so callers may assign or invoke it directly.
    /// OnVideoSizeChanged copies it to a local so the null check and the call see the same value.
    /// </summary>
    public EventHandler VideoSizeChanged;

    void OnVideoSizeChanged()
    {
      EventHandler handler = VideoSizeChanged;
      if (handler != null)
      {
        handler(this, EventArgs.Empty);
      }
        // After notifying listeners, each rendered video stream whose destination is a Control is
        // given that control's current size. Audio channels and streams without a Control
        // destination are skipped.
        foreach (KeyValuePair<int, IStreamRenderInfo> kvp in _streamsInGraph)
        {
            if (kvp.Value.Stream is IAudioChannel)
                continue;
            Control control = kvp.Value.RenderDestination as Control;
            if (control != null && ((StreamRenderInfo)kvp.Value).IsRendered && _graphMgr != null)
            {
                int error = 0;
                int NewVideoDIBSTruct = 0;
                _graphMgr.SetWindowPos(kvp.Key, control.Width, control.Height, out NewVideoDIBSTruct, out error);
            }
        }

    }


    #endregion

    #region Public Methods

    /// <summary>
    /// Throws ObjectDisposedException after disposal. On success the stream is in the sync manager
    /// (if any) and in the graph, and IsRendered is true. On failure everything added by this call
    /// is rolled back before a COMException carrying the DSGS code is thrown.
    /// </summary>
    public void Render(IStreamRenderInfo info)
    {
      if (_disposed)
        throw new ObjectDisposedException("DShowPlayer");

      ValidateRender(info);
      // This must run before the Add calls. It can create a sync manager and re-render every
      // existing stream through it, so the sync manager must exist before this stream is added to
      // it.
      InjectSyncManagerIfNecessary(info);

      DSGSReturnCodes error = DSGSReturnCodes.DSGSNoError;

      StreamRenderInfo sri = (StreamRenderInfo)info;

      // Add to sync manager first and then to DSGS
      if (_syncMgr != null)
        error = _syncMgr.Add(sri);

      // DShowStreamAdd runs only when the sync manager accepted the stream. Its failure lands in
      // the else branch, which undoes the sync manager Add before throwing.
      if (error == DSGSReturnCodes.DSGSNoError)
        error = DShowStreamAdd(sri);

      if (error == DSGSReturnCodes.DSGSNoError)
        error = DShowStreamRender(sri);
      else
      {
        if (_syncMgr != null)
          _syncMgr.Remove(sri);

        throw new COMException("Failed to add stream to graph.", (int)error);
      }

      if (error == DSGSReturnCodes.DSGSNoError)
      {
        sri.IsRendered = true;
        sri.IsExporting = false;
      }
      else
      {
        // A render failure leaves the stream added to the graph, so it is removed from the sync
        // manager and then from the graph. DShowStreamRemove also clears its PTZ and overlay.
        if (_syncMgr != null)
          _syncMgr.Remove(sri);

        DShowStreamRemove(sri);

        throw new COMException("Failed to render stream to graph.", (int)error);
      }
    }

    /// <summary>
    /// Returns quietly after disposal instead of throwing. It removes the stream from the sync
    /// manager and the graph, resets the stream's flags, and may then drop the sync manager if no
    /// remaining stream needs it.
    /// </summary>
    public void Unrender(IStreamRenderInfo info)
    {
      if (_disposed)
        return;

      ValidateUnrender(info);

      StreamRenderInfo sri = (StreamRenderInfo)info;

      DSGSReturnCodes error = DSGSReturnCodes.DSGSNoError;

      if (_syncMgr != null)
        error = _syncMgr.Remove(sri);

      // The result that decides whether to throw is the graph removal's. By the time of the throw
      // the stream has already been taken out of _streamsInGraph and the sync manager.
      error = DShowStreamRemove(sri);

      if (error != DSGSReturnCodes.DSGSNoError)
        throw new COMException("Failed to unrender stream from graph", (int)error);

      sri.IsRendered = false;
      sri.IsExporting = false;
        
      // When the sync manager is dropped here, every remaining stream is unrendered and rendered
      // again directly against the graph.
      RemoveSyncManagerIfNecessary();   
    }

    /// <summary>
    /// Play and Stop are explicit ITransport implementations, so they are reached through a cast to
    /// the interface.
    /// </summary>
    public void Start()
    {
      ((ITransport)this).Play();
    }

    public void Stop()
    {
      ((ITransport)this).Stop();
    }

    /// <summary>
    /// Live-only playback reports the wall clock. Historical playback asks the sync manager, or
    /// converts the graph's adjusted position to a UTC FILETIME.
    /// </summary>
    public DateTime AbsolutePosition
    {
      get
      {
        bool isLive = true;
        foreach (IStreamRenderInfo isri in _streamsInGraph.Values)
        {
          // A single stream without the Live flag makes the player historical. An empty graph
          // leaves isLive true and returns UtcNow.
          if ((isri.Source.Type & SourceType.Live) != SourceType.Live)
          {
            isLive = false;
            break;
          }
        }

        if (isLive)
          return DateTime.UtcNow;

        if (_syncMgr != null)
          return _syncMgr.AbsolutePosition;

        // The graph transport works in adjusted time, so the current position is first read and
        // then converted to absolute FILETIME ticks for DateTime.FromFileTimeUtc.
        long CurrentPosition = 0;
        long AbsTime = 0;
        (_graphMgr as IIntegralTransport).GetCurrentPosition(ref CurrentPosition);
        (_graphMgr as IIntegralTransport).ConvertAdjustedTimeToAbsoluteTime(CurrentPosition, out AbsTime);
        return (DateTime.FromFileTimeUtc(AbsTime));
      }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Rejects null, unknown types, a provider that is missing or is not IIntegralSampleProvider2,
    /// and live audio. It also rejects an info already present in _streamsInGraph, found by
    /// reference, so rendering the same object twice fails.
    /// </summary>
    void ValidateRender(IStreamRenderInfo info)
    {
      if (info == null)
        throw new ArgumentNullException("info");

      if (info.Stream.Type == StreamType.Unknown)
        throw new ArgumentException("Unknown stream type.");

      if (info.Source.Type == SourceType.Unknown)
        throw new ArgumentException("Unknown stream source type.");

      StreamRenderInfo sri = (StreamRenderInfo)info;

      if (sri.Provider == null)
        throw new ArgumentException("StreamRenderInfo has no provider.");

      if (!(sri.Provider is IIntegralSampleProvider2))
        throw new ArgumentException("StreamRenderInfo.Provider is not IIntegralSampleProvider2");

      if (info.Stream.Type == StreamType.Audio && (info.Source.Type & SourceType.Live) == SourceType.Live) // need to directly access the AVSound driver
        throw new ArgumentException("Audio stream is a live stream.");


      // The lookup compares object references, so a different StreamRenderInfo describing the same
      // stream still passes this check.
      if (GetStreamIdFromStreamRenderInfo(info) != -1)
        throw new InvalidOperationException("StreamRenderInfo is already rendered.");
    }

    /// <summary>
    /// Checks the same type and provider rules as ValidateRender. It then requires both the
    /// IsRendered flag and a matching entry in _streamsInGraph, so flag and table must agree for
    /// unrendering to proceed.
    /// </summary>
    void ValidateUnrender(IStreamRenderInfo info)
    {
      if (info == null)
        throw new ArgumentNullException("info");
      if (info.Stream.Type == StreamType.Unknown)
        throw new Exception("Unknown stream type");

      if (info.Source.Type == SourceType.Unknown)
        throw new Exception("Unknown stream source type");

      StreamRenderInfo sri = (StreamRenderInfo)info;

      if (sri.Provider == null)
        throw new ArgumentException("StreamRenderInfo has no provider.");

      if (!sri.IsRendered)
        throw new InvalidOperationException("StreamRenderInfo is not rendered.");

      if (!(sri.Provider is IIntegralSampleProvider2))
        throw new ArgumentException("info has no provider.");

      if (info.Stream.Type == StreamType.Audio && (info.Source.Type & SourceType.Live) == SourceType.Live) // need to directly access the AVSound driver
        throw new ArgumentException("info.Provider is not IIntegralSampleProvider2");

      if (GetStreamIdFromStreamRenderInfo(info) < 0)
        throw new InvalidOperationException("StreamRenderInfo is not rendered.");
    }

    // This is the first part of adding a stream to DSGS.
    // So that we get a unique Stream ID that we use to 'render' the stream
    // later.
    DSGSReturnCodes DShowStreamAdd(StreamRenderInfo sri)
    {
      if (sri == null)
        throw new NullReferenceException("sri");

      int StreamID = 0;

      // On success the graph returns the new stream's id through StreamID, and that id becomes the
      // key in _streamsInGraph.
      DSGSReturnCodes error = _graphMgr.StreamAdd(sri.Provider, out StreamID);
      _authMgr.StreamAdd(sri);

      if (error == DSGSReturnCodes.DSGSNoError)
      {
        // The graph is expected to hand out distinct ids. A repeat would overwrite another
        // stream's entry, so it is reported as an error.
        if (_streamsInGraph.ContainsKey(StreamID))
          throw new InvalidOperationException("Stream Add resulted in duplicate Stream ID!");

        _streamsInGraph.Add(StreamID, sri);
        // An existing VideoOverlayAbstraction is kept and retargeted to the new id. Only a video
        // stream without one gets a fresh overlay bound to the graph's overlay and
        // image-adjustment interfaces.
        if (sri.VideoOverlay is VideoOverlayAbstraction)
            (sri.VideoOverlay as VideoOverlayAbstraction).StreamID = StreamID;
        else if (sri.Stream.Type == StreamType.Video)
            sri.VideoOverlay = new VideoOverlayAbstraction(_graphMgr as IIntegralOverlayControl2, _graphMgr as IIntegralImageAdjustments, StreamID);
        // A seekable video source that still holds active smart search results has them pushed
        // into the graph, so the results survive a remove and re-add, such as a sync-manager
        // rebuild.
        if (sri.Source is ISeekableSource && sri.Stream.Type == StreamType.Video)
        {
            ISeekableSource src = sri.Source as ISeekableSource;
            if (src.SmartSearchResultsActive)
                (this as ISmartSearchData).SetSmartSearchResults(src.GetSmartSearchResults());
        }
      }
      else
      {
         // A failed add leaves no overlay. DShowStreamRemove likewise clears overlays on removal.
         sri.VideoOverlay = null;
      }

      return error;
    }

    // This is the second part of adding a stream to DSGS.
    // The stream will not be added to _streamsInGraph unless it can be rendered
    // successfuly.  The IsRendered flag on the StreamRenderInfo
    // will not be set until it has succeeded.
    DSGSReturnCodes DShowStreamRender(StreamRenderInfo sri)
    {
      if (sri == null)
        throw new NullReferenceException("sri");

      // Requires a prior successful DShowStreamAdd, since the graph id exists only in
      // _streamsInGraph.
      int StreamID = GetStreamIdFromStreamRenderInfo(sri);
      if (StreamID < 0)
        throw new InvalidOperationException("Cannot render stream that has not been added!");

      // need to detect Grandeye streams
      currentLiveGEstream_ = -1;
      // Both fisheye ids are cleared before the capability checks below, so only the stream
      // rendered last can be the tracked live fisheye stream.
      currentLiveDragonflyStream_ = -1;
      int dwHandle = 0;
      Control thisControl = sri.RenderDestination as Control;
      if (thisControl != null)
      {
          // A control's Handle is read on the thread that owns it: Invoke blocks until the UI
          // thread has stored the handle in dwHandle. A destination that is neither a Control nor
          // an IWin32Window leaves dwHandle at 0.
          if (thisControl.InvokeRequired)
          {
              thisControl.Invoke(new MethodInvoker(() => { dwHandle = thisControl.Handle.ToInt32(); }));
          }
          else
          {
              dwHandle = thisControl.Handle.ToInt32();
          }
      }
      else
      {
          // A non-Control window is read directly, with no thread marshalling.
          IWin32Window window = sri.RenderDestination as IWin32Window;
          if (window != null)
          {
              dwHandle = window.Handle.ToInt32();
          }          
      }



      // Determine a custom transform + GUID if any given in the render parameters
      object[] ppTransforms = null;
      object ppRenderer = null;
      int panX = 0;
      int panY = 0;
      int panZ = 0; //zoom
      int useAbsPtz = 0;
      // Pan, tilt, zoom and the absolute-PTZ switch come only from render parameters. Without
      // parameters they stay 0, and no absolute PTZ is applied below.
      if (sri.RenderParameters != null)
      {
        List<object> tempTransforms = new List<object>();

        // Each recognised value is unboxed with an int cast, so a value of another type throws
        // InvalidCastException here. Any number of VIDEO_TRANSFORM entries are collected in order,
        // while a repeated scalar key keeps its last value.
        foreach (KeyValuePair<string, object> pair in sri.RenderParameters)
        {
          if (pair.Key == "VIDEO_TRANSFORM")
            tempTransforms.Add(pair.Value);
          else if (pair.Key == "VIDEO_RENDERER")
            ppRenderer = pair.Value;
          else if (pair.Key == "CONTEXT_PAN")
            panX = (int)pair.Value;
          else if (pair.Key == "CONTEXT_TILT")
            panY = (int)pair.Value;
          else if (pair.Key == "CONTEXT_ZOOM")
            panZ = (int)pair.Value;
          else if (pair.Key == "CONTEXT_USEPTZ") 
            useAbsPtz = (int)pair.Value;
          else if (pair.Key == "CONTEXT_UNIQUEIDENTIFIER")
            uniqueId_ = (int)pair.Value;
        }

        // An empty transform list is passed as null rather than as an empty array.
        if (tempTransforms.Count > 0)
        {
          ppTransforms = tempTransforms.ToArray();
        }
      }

      // call _graphMgr's render API with the custom transformation, if any
      DSGSReturnCodes error = _graphMgr.StreamRenderCustomTransform(StreamID, dwHandle, ppTransforms, ppRenderer);

      // need to detect Grandeye streams
      int IsGrandeyeStream = 0;
      int IsDragonflyStream = 0;
      // The capability queries run whatever the render result, so the Grandeye/Dragonfly flags and
      // StreamNumber are set even when rendering failed.
      _graphMgr.StreamSupportsCapability(StreamID, StreamCapability.Capability_Grandeye, out IsGrandeyeStream);
      _graphMgr.StreamSupportsCapability(StreamID, StreamCapability.Capability_Dragonfly, out IsDragonflyStream);
      if (IsGrandeyeStream != 0)
      {
        currentLiveGEstream_ = StreamID;
        sri.IsGrandeyeCamera = true;
      }
      else
      {
        sri.IsGrandeyeCamera  = false;
      }
      if (IsDragonflyStream != 0)
      {
          currentLiveDragonflyStream_ = StreamID;
          sri.IsDragonflyCamera = true;
      }
      else
      {
          sri.IsDragonflyCamera = false;
      }
      sri.StreamNumber = StreamID;

      
      if (error == DSGSReturnCodes.DSGSNoError)
      {
        if (thisControl != null)
        {

          // Track sizing changes to the render window
          thisControl.SizeChanged += new EventHandler(VideoWindow_SizeChanged);
        }

        // Set the PTZ control if we can
        ICamera thisCamera = sri.Stream as ICamera;
        if (thisCamera != null)
        {
          VideoOSDSettings scopOSDSettings = thisCamera.OSDDefaults;
          // OSD defaults and database brightness/contrast are applied only to non-fisheye streams
          // that have an overlay.
          if (scopOSDSettings != null && IsGrandeyeStream == 0 && IsDragonflyStream == 0)
          {
            IVideoOverlay overlay = sri.VideoOverlay;
            if (overlay != null)
            {
              sri.VideoOverlay.SetOSDSettings(scopOSDSettings);
              SetVideoCharecteristics(sri, thisCamera.CameraID);
            }
          }

          // An existing IPIX controller is kept and retargeted to the new id. Otherwise the
          // camera's own controller is used, and for fisheye streams it is wrapped by a
          // stream-specific controller.
          if (sri.PTZControl is PTZControlIPIX)
            (sri.PTZControl as PTZControlIPIX).StreamID = StreamID;
          else
          {
            // The fisheye controllers receive the camera's original controller, its id and the
            // window handle, so they can act on the stream directly. The original controller is
            // replaced in sri but not discarded.
            IPTZControl ptz = thisCamera.PTZControl;
            if (IsGrandeyeStream != 0)
            {
              ptz = new PtzControlDsGrandeye(StreamID, _graphMgr as IIntegralPTZ, thisCamera.PTZControl, thisCamera.CameraID, dwHandle);

              // Starting pan/tilt/zoom is pushed only when CONTEXT_USEPTZ is non-zero. An
              // exception from the graph is logged and ignored, so rendering still succeeds.
              if (useAbsPtz != 0)
              {
                {
                    Console.WriteLine("DShowPlayer UniqueId [" + uniqueId_ + "] setting Absolute ePTZ values: (" + panX + ", " + panY + ", " + panZ + ")    ");
                  IIntegralGrandeyeSettings gsettings = _graphMgr as IIntegralGrandeyeSettings;
                  if(gsettings != null){
                    try
                    {
                      gsettings.SetGrandeyeCurrentPtzAbsolute(StreamID,panX,panY,panZ);
                    }
                    catch (Exception e)
                    {
                      Console.WriteLine("DShowPlayer.DShowStreamRender() at SetGrandeyeCurrentPtzAbsolute() unknown excpetion, ignored [" + e.Message);
                    }
                  }
                }
              }
            }
            if (IsDragonflyStream != 0)
            {
                ptz = new PtzControlDsDragonfly(StreamID, _graphMgr as IIntegralPTZ, thisCamera.PTZControl, thisCamera.CameraID, dwHandle);

                if (useAbsPtz != 0)
                {
                    {
                        Console.WriteLine("DShowPlayer UniqueId [" + uniqueId_ + "] setting Absolute ePTZ values: (" + panX + ", " + panY + ", " + panZ + ")    ");
                        IIntegralDragonflySettings gsettings = _graphMgr as IIntegralDragonflySettings;
                        if (gsettings != null)
                        {
                            try
                            {
                                gsettings.SetDragonflyCurrentPtzAbsolute(StreamID, panX, panY, panZ);
                            }
                            catch (Exception e)
                            {
                                Console.WriteLine("DShowPlayer.DShowStreamRender() at SetDragonflyCurrentPtzAbsolute() unknown excpetion, ignored [" + e.Message);
                            }
                        }
                    }
                }
            }
            // The IPIX capability is queried only when no controller came from the camera or a
            // fisheye wrapper. A camera that already has a controller is never checked for IPIX.
            if (ptz == null)
            {
              int supports = 0;
              _graphMgr.StreamSupportsCapability(StreamID, StreamCapability.Capability_IPIX, out supports);
              if (supports != 0)
                ptz = new PTZControlIPIX(StreamID, _graphMgr as IIntegralPTZ);
            }
            // This may store null, meaning the stream has no PTZ control.
            sri.PTZControl = ptz;
          }

          // The mouse handlers are attached on every successful render and are detached when the
          // stream is removed.
          if (IsGrandeyeStream != 0 && thisControl != null)
          {
            thisControl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.VideoWindow_MouseDown);
            thisControl.MouseUp += new System.Windows.Forms.MouseEventHandler(this.VideoWindow_MouseUp);
            thisControl.MouseMove += new System.Windows.Forms.MouseEventHandler(this.VideoWindow_MouseMove);
            thisControl.DragDrop += new System.Windows.Forms.DragEventHandler(this.VideoWindow_DragDrop);
            thisControl.DragEnter += new System.Windows.Forms.DragEventHandler(this.VideoWindow_DragDropEnter);
            thisControl.DragOver += new System.Windows.Forms.DragEventHandler(this.VideoWindow_DragDropOver);
            thisControl.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.VideoWindow_MouseWheel);
            thisControl.MouseCaptureChanged += new System.EventHandler(this.VideoWindow_MouseCaptureChanged);
            thisControl.MouseEnter += new System.EventHandler(this.VideoWindow_MouseEnter);
            thisControl.MouseLeave += new System.EventHandler(this.VideoWindow_MouseLeave);
          }
          if (IsDragonflyStream != 0 && thisControl != null)
          {
              thisControl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.VideoWindow_MouseDown);
              thisControl.MouseUp += new System.Windows.Forms.MouseEventHandler(this.VideoWindow_MouseUp);
              thisControl.MouseMove += new System.Windows.Forms.MouseEventHandler(this.VideoWindow_MouseMove);
              thisControl.DragDrop += new System.Windows.Forms.DragEventHandler(this.VideoWindow_DragDrop);
              thisControl.DragEnter += new System.Windows.Forms.DragEventHandler(this.VideoWindow_DragDropEnter);
              thisControl.DragOver += new System.Windows.Forms.DragEventHandler(this.VideoWindow_DragDropOver);
              thisControl.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.VideoWindow_MouseWheel);
              thisControl.MouseCaptureChanged += new System.EventHandler(this.VideoWindow_MouseCaptureChanged);
              thisControl.MouseEnter += new System.EventHandler(this.VideoWindow_MouseEnter);
              thisControl.MouseLeave += new System.EventHandler(this.VideoWindow_MouseLeave);
          }
        }

        sri.IsRendered = true;
        sri.IsExporting = false;
      }
      else
      {
        // A failed render clears the controller and both flags, but the stream remains added to
        // the graph. Render removes it afterwards.
        sri.PTZControl = null;
        sri.IsRendered = false;
        sri.IsExporting = false;
      }



      return error;
    }

    /// <summary>
    /// Only RViewSource streams are handled. Brightness and contrast are read from the source's
    /// database and written to the overlay. Any failure, connection errors included, is traced and
    /// ignored, leaving the overlay's defaults.
    /// </summary>
    private void SetVideoCharecteristics(StreamRenderInfo sri, int cameraId)
    {
      RViewSource source = sri.Source as RViewSource;
      if (source == null)
        return;

      try
      {
        using (dalteVia.clsMyConnection conn = new dalteVia.clsMyConnection(source.DVRSystem.UseWindowsAuth))
        {
          conn.ServerIP = source.IPAddress;
          conn.UserName = source.Username;
          conn.Password = source.Password;

          using (System.Data.SqlClient.SqlCommand sqlCmd = conn.CreateSqlCommand())
          {
            sqlCmd.CommandType = System.Data.CommandType.Text;
            // The camera id goes in as a typed parameter, not as text joined into the query.
            sqlCmd.CommandText = "SELECT Brightness, Contrast FROM CameraAssignment where CameraId = @CameraId;";
            // A 10-second timeout keeps a slow server from holding up rendering for long.
            sqlCmd.CommandTimeout = 10;
            sqlCmd.Parameters.Add("@CameraID", System.Data.SqlDbType.Int).Value = cameraId;

            System.Data.DataSet _ds = conn.GetDataSet(sqlCmd, true);

            if (_ds != null && _ds.Tables.Count > 0)
            {
              // Only the first returned row is used. No rows leaves the overlay unchanged.
              foreach (System.Data.DataRow currentRow in _ds.Tables[0].Rows)
              {
                sri.VideoOverlay.Brightness = System.Convert.ToInt32((currentRow["Brightness"]));
                sri.VideoOverlay.Contrast = System.Convert.ToInt32((currentRow["Contrast"]));
                break;
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        Trace.WriteLine(ex);
      }
    }

    DSGSReturnCodes DShowStreamRemove(StreamRenderInfo sri)
    {
      if (sri == null)
        throw new NullReferenceException("sri");

      int StreamID = GetStreamIdFromStreamRenderInfo(sri);
      if (StreamID < 0)
        throw new InvalidOperationException("Cannot remove stream that has not been added!");

      // For a Grandeye stream, its current absolute pan/tilt/zoom is saved into sri before
      // removal, so the same view can be restored when sri is rendered again.
      int IsGrandeyeStream = 0;
      _graphMgr.StreamSupportsCapability(StreamID, StreamCapability.Capability_Grandeye, out IsGrandeyeStream);
      if (IsGrandeyeStream != 0)
      {
        int GEpanX, GEpanY, GEpanZ;
        GEpanX=GEpanY=GEpanZ=0;
        IIntegralGrandeyeSettings gsettings = _graphMgr as IIntegralGrandeyeSettings;
        if (gsettings != null)
        {
          try
          {
            int srcUniqueId = -1;
            int localUniqueId = uniqueId_;
            // The stream's own CONTEXT_UNIQUEIDENTIFIER wins unless it is absent or -1. For
            // example, with uniqueId_ 3 and parameter 7, UniqueId becomes 7; with parameter -1 it
            // stays 3.
            bool foundIdParam = RenderParameter.TryGetValue<int>("CONTEXT_UNIQUEIDENTIFIER",out srcUniqueId,sri.RenderParameters);
                        
            if (foundIdParam == true)
            {
              if (( localUniqueId != srcUniqueId) &&
                  (srcUniqueId != -1))
              {
                localUniqueId = srcUniqueId;
              }
            }
            gsettings.GetGrandeyeCurrentPtzAbsolute(StreamID, out GEpanX, out GEpanY, out GEpanZ);
            sri.Pan = GEpanX;
            sri.Tilt = GEpanY;
            sri.Zoom = GEpanZ;
            sri.ValidPtz = 1;
            sri.UniqueId = localUniqueId;
          }
          catch
          {
            // If reading the PTZ fails, the position is stored as -1 with ValidPtz 0, so a later
            // render knows not to trust it.
            sri.Pan = -1;
            sri.Tilt = -1;
            sri.Zoom = -1;
            sri.ValidPtz = 0;
            sri.UniqueId = uniqueId_;
          }
        }
      }
      // Dragonfly streams get the same save-and-fallback treatment as Grandeye streams, through
      // their own settings interface.
      int IsDragonflyStream = 0;
      _graphMgr.StreamSupportsCapability(StreamID, StreamCapability.Capability_Dragonfly, out IsDragonflyStream);
      if (IsDragonflyStream != 0)
      {
          int GEpanX, GEpanY, GEpanZ;
          GEpanX = GEpanY = GEpanZ = 0;
          IIntegralDragonflySettings gsettings = _graphMgr as IIntegralDragonflySettings;
          if (gsettings != null)
          {
              try
              {
                  int srcUniqueId = -1;
                  int localUniqueId = uniqueId_;
                  bool foundIdParam = RenderParameter.TryGetValue<int>("CONTEXT_UNIQUEIDENTIFIER", out srcUniqueId, sri.RenderParameters);

                  if (foundIdParam == true)
                  {
                      if ((localUniqueId != srcUniqueId) &&
                          (srcUniqueId != -1))
                      {
                          localUniqueId = srcUniqueId;
                      }
                  }
                  gsettings.GetDragonflyCurrentPtzAbsolute(StreamID, out GEpanX, out GEpanY, out GEpanZ);
                  sri.Pan = GEpanX;
                  sri.Tilt = GEpanY;
                  sri.Zoom = GEpanZ;
                  sri.ValidPtz = 1;
                  sri.UniqueId = localUniqueId;
              }
              catch
              {
                  sri.Pan = -1;
                  sri.Tilt = -1;
                  sri.Zoom = -1;
                  sri.ValidPtz = 0;
                  sri.UniqueId = uniqueId_;
              }
          }
      }
      Control thisControl = sri.RenderDestination as Control;
      if (thisControl != null)
      {
        // A new delegate instance still removes the earlier subscription, because delegate
        // equality compares target and method.
        thisControl.SizeChanged -= new System.EventHandler(VideoWindow_SizeChanged);
      }
      // Only a fisheye stream attached the mouse handlers; an audio stream may share its control.
      if ((IsGrandeyeStream != 0 || IsDragonflyStream != 0) && thisControl != null)
      {
        thisControl.MouseDown -= new System.Windows.Forms.MouseEventHandler(this.VideoWindow_MouseDown);
        thisControl.MouseUp -= new System.Windows.Forms.MouseEventHandler(this.VideoWindow_MouseUp);
        thisControl.MouseMove -= new System.Windows.Forms.MouseEventHandler(this.VideoWindow_MouseMove);
        thisControl.DragDrop -= new System.Windows.Forms.DragEventHandler(this.VideoWindow_DragDrop);
        thisControl.DragEnter -= new System.Windows.Forms.DragEventHandler(this.VideoWindow_DragDropEnter);
        thisControl.DragOver -= new System.Windows.Forms.DragEventHandler(this.VideoWindow_DragDropOver);
        thisControl.MouseWheel -= new System.Windows.Forms.MouseEventHandler(this.VideoWindow_MouseWheel);
        thisControl.MouseCaptureChanged -= new System.EventHandler(this.VideoWindow_MouseCaptureChanged);
        thisControl.MouseEnter -= new System.EventHandler(this.VideoWindow_MouseEnter);
        thisControl.MouseLeave -= new System.EventHandler(this.VideoWindow_MouseLeave);
      }

      // The stream is unrendered before it is removed. If StreamRemove throws, the exception is
      // logged and the unrender result is what gets returned.
      DSGSReturnCodes error = _graphMgr.StreamUnrender(StreamID);
      try
      {
        error = _graphMgr.StreamRemove(StreamID);
      }
      catch (Exception e)
      {
        Console.WriteLine("DShowPlayer.DShowStreamRemove()  - unexpected exception at _graphMgr.StreamRemove(streamId)  [" + e.Message + "]");
      }

      // Both tables are updated whatever the graph returned, so the id is forgotten even when the
      // graph reported an error.
      _streamsInGraph.Remove(StreamID);
      _streamsAddedForExport.Remove(StreamID);

      _authMgr.StreamRemove(sri);

      // The old controller and overlay get id -1 before being dropped, so anything still holding
      // them no longer targets this graph id.
      if (sri.Stream.Type == StreamType.Video)
      {
        if (sri.PTZControl is PTZControlIPIX)
          (sri.PTZControl as PTZControlIPIX).StreamID = -1;
        sri.PTZControl = null;
        if (sri.VideoOverlay is VideoOverlayAbstraction)
          (sri.VideoOverlay as VideoOverlayAbstraction).StreamID = -1;
        sri.VideoOverlay = null;
      }

      sri.IsRendered = false;
      sri.IsExporting = false;

      return error;
    }

    /// <summary>
    /// Counts streams flagged as Grandeye by DShowStreamRender. PauseWithRefresh uses the count to
    /// decide whether to start the refresh timer.
    /// </summary>
    private int HowmanyGrandeyeStreamsPresent()
    {
      int numberOfGE = 0;

      foreach (KeyValuePair<int, IStreamRenderInfo> kvp in _streamsInGraph)
      {
        IStreamRenderInfo curInfo;
        curInfo = kvp.Value;
        if(curInfo.IsGrandeyeCamera == true)
        {
          numberOfGE = numberOfGE + 1;
        }
      }
      return numberOfGE;
    }


    /// <summary>
    /// Counts Grandeye streams like HowmanyGrandeyeStreamsPresent, and also sends each one mouse
    /// PTZ state 4 through IIntegralMousePTZ. This is called on each tick of the refresh timer.
    /// </summary>
    private int RefreshGrandeyeStreamsPresent()
    {
      int numberOfGE = 0;

      foreach (KeyValuePair<int, IStreamRenderInfo> kvp in _streamsInGraph)
      {
        IStreamRenderInfo curInfo;
        int streamID;
        curInfo = kvp.Value;
        if (curInfo.IsGrandeyeCamera == true)
        {
          numberOfGE = numberOfGE + 1;
          streamID = kvp.Key;
          IIntegralMousePTZ MousePTZ = _graphMgr as IIntegralMousePTZ;
          // The as-cast is not checked, so a graph without IIntegralMousePTZ makes this line
          // throw.
          MousePTZ.set_MousePtzState(streamID, 4);
        }
      }
      return numberOfGE;
    }

    private int HowmanyDragonflyStreamsPresent()
    {
      int numberOfDragonfly = 0;

      foreach (KeyValuePair<int, IStreamRenderInfo> kvp in _streamsInGraph)
      {
        IStreamRenderInfo curInfo;
        curInfo = kvp.Value;
        if (curInfo.IsDragonflyCamera == true)
        {
          numberOfDragonfly = numberOfDragonfly + 1;
        }
      }
      return numberOfDragonfly;
    }


    /// <summary>
    /// Same as RefreshGrandeyeStreamsPresent, for streams flagged as Dragonfly.
    /// </summary>
    private int RefreshDragonflyStreamsPresent()
    {
      int numberOfDragonfly = 0;

      foreach (KeyValuePair<int, IStreamRenderInfo> kvp in _streamsInGraph)
      {
        IStreamRenderInfo curInfo;
        int streamID;
        curInfo = kvp.Value;
        if (curInfo.IsDragonflyCamera == true)
        {
          numberOfDragonfly = numberOfDragonfly + 1;
          streamID = kvp.Key;
          IIntegralMousePTZ MousePTZ = _graphMgr as IIntegralMousePTZ;
          MousePTZ.set_MousePtzState(streamID, 4);
        }
      }
      return numberOfDragonfly;
    }


    /// <summary>
    /// Matches destinations by reference and returns the first match the dictionary enumerates, or
    /// -1. If several streams share one control, for example video plus audio, either id may be
    /// returned.
    /// </summary>
    int GetStreamIdFromRenderDestination(Control currCtrl)
    {
      Control thisControl = null;
      foreach (KeyValuePair<int, IStreamRenderInfo> kvp in _streamsInGraph)
      {
        thisControl = kvp.Value.RenderDestination as Control;
        if (Object.ReferenceEquals(thisControl, currCtrl) == true)
        {
          return (kvp.Key);
        }
      }
      return (-1);
    }

    /// <summary>
    /// This is a linear scan over the table by reference. -1 means the info is not in the graph.
    /// </summary>
    int GetStreamIdFromStreamRenderInfo(IStreamRenderInfo info)
    {
      foreach (KeyValuePair<int, IStreamRenderInfo> kvp in _streamsInGraph)
      {
        if (Object.ReferenceEquals(kvp.Value, info))
          return kvp.Key;
      }

      return -1;
    }

    /// <summary>
    /// Returns null for an unknown id, including -1, so callers such as Export get null rather than
    /// an exception.
    /// </summary>
    StreamRenderInfo GetStreamRenderInfoFromStreamId(int streamid)
    {
      if (_streamsInGraph.ContainsKey(streamid))
        return (StreamRenderInfo)_streamsInGraph[streamid];

      return null;
    }

    /// <summary>
    /// Live streams never need the sync manager when scrunch mode is on. A historical stream needs
    /// it when its provider cannot deliver sorted samples.
    /// </summary>
    bool IsSyncManagerRequired(IStreamRenderInfo info)
    {
      if (info == null)
        throw new NullReferenceException("info");

      // Scrunch mode off forces the sync manager for every stream, live ones included.
      if (!EnableScrunchMode)
        return true;

      if ((info.Source.Type & SourceType.Live) != SourceType.Live)
      {
        // This is a little convoluted, but pretty much, we have
        // to determine if the provider needs frame-accurate sorted samples.
        //
        // If the provider doesn't support sorted samples, the
        // the frames won't be accurate to the DShow clock and the
        // sync manager must be present.
        //
        // If the sample provider needs frame accuracy or we aren't EnableScrunchMode,
        // we need the sync manager to resequence the samples.
        //
        // There exists a case where the provider doesn't support sorted samples,
        // but we are EnableScrunchMode.  This breaks multiple event simultaneous playback,
        // but this code was not written for thread safety, so we aren't
        // designed for simultaneous playback of multiple events!
        StreamRenderInfo sri = (StreamRenderInfo)info;
        // A streaming provider is unwrapped to the provider below its SyncControl. If the
        // unwrapped provider is not IIntegralSampleProvider2, isp2 becomes null and the method
        // returns false.
        IIntegralSampleProvider2 isp2 = sri.Provider as IIntegralSampleProvider2;

        // for SyncControl Support
        if (isp2 is StreamingSampleProvider)
          isp2 = (isp2 as StreamingSampleProvider).SyncControl.LowerProvider  as IIntegralSampleProvider2;

        if (isp2 != null)
        {
          SampleProviderCapabilities caps = SampleProviderCapabilities.None;
          isp2.GetSampleProviderCapabilities(out caps);
          // Requires the SupportsSortedSamples flag itself. Other capability bits do not matter.
          if ((caps & SampleProviderCapabilities.SupportsSortedSamples) != SampleProviderCapabilities.SupportsSortedSamples)
            return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Runs only while there is no sync manager. It enforces that live and historical streams never
    /// share a player, then builds a sync manager when this new stream needs one.
    /// </summary>
    void InjectSyncManagerIfNecessary(IStreamRenderInfo info)
    {
      if (_syncMgr != null)
        return;

      if ((info.Source.Type & SourceType.Live) == SourceType.Live)
      {
        // adding a live stream
        foreach (IStreamRenderInfo isri in _streamsInGraph.Values)
        {
          if ((isri.Source.Type & SourceType.Live) != SourceType.Live)
            throw new InvalidOperationException("Cannot render a live stream in a player with historical streams.");
        }
      }
      else
      {
        // adding a historical stream
        foreach (IStreamRenderInfo isri in _streamsInGraph.Values)
        {
          if ((isri.Source.Type & SourceType.Live) == SourceType.Live)
            throw new InvalidOperationException("Cannot render a historical stream in a player with live streams.");
        }

        // The position is read while the graph is still in direct control, and restored once the
        // streams have been rebuilt.
        if (IsSyncManagerRequired(info))
        {
          TimeSpan CurrentTimePosition = CurrentPosition;
          List<IStreamRenderInfo> sris = new List<IStreamRenderInfo>(_streamsInGraph.Values);
          foreach (IStreamRenderInfo isri in sris)
          {
            Unrender(isri);
          }

          // _syncMgr is assigned before the re-render loop. Each Render call in that loop
          // therefore skips injection and adds its stream to this sync manager.
          _syncMgr = new SyncManager();
          _syncMgr.PlaybackComplete += new EventHandler(OnSyncManagerPlaybackComplete);
          // Scrunch mode is copied only when the sync manager is created. Changing
          // EnableScrunchMode later does not reach an existing sync manager.
          _syncMgr.EnableScrunchMode = this.EnableScrunchMode;

          foreach (IStreamRenderInfo isri in sris)
          {
            Render(isri);
          }

          _syncMgr.CurrentPosition = CurrentTimePosition;
        }
      }
    }

    /// <summary>
    /// Forwards the sync manager's end of playback to DShowPlaybackComplete.
    /// </summary>
    void OnSyncManagerPlaybackComplete(object sender, EventArgs e)
    {
      DShowPlaybackComplete(this, EventArgs.Empty);
    }

    /// <summary>
    /// Keeps the sync manager while any remaining stream still needs it. With no remaining streams,
    /// needsSyncManager stays false and the sync manager is disposed.
    /// </summary>
    void RemoveSyncManagerIfNecessary()
    {
      if (_syncMgr == null)
        return;

      bool needsSyncManager = false;

      foreach (IStreamRenderInfo info in _streamsInGraph.Values)
      {
        needsSyncManager = IsSyncManagerRequired(info);
        if (needsSyncManager)
          break;
      }

      if (!needsSyncManager)
      {
        // The position is taken from the sync manager before it is disposed, then written straight
        // to the graph after the re-render.
        TimeSpan CurrentTimePosition = _syncMgr.CurrentPosition;

        List<IStreamRenderInfo> sris = new List<IStreamRenderInfo>(_streamsInGraph.Values);
        foreach (IStreamRenderInfo isri in sris)
        {
          Unrender(isri);
        }

        DisposeSyncManager();


        foreach (IStreamRenderInfo isri in sris)
        {
          Render(isri);
        }
        // Restoring the position is skipped when no stream is left to play.
        if (sris.Count > 0)
          (_graphMgr as IIntegralTransport).SetCurrentPosition(CurrentTimePosition.Ticks);
      }

    }

    void DisposeSyncManager()
    {
      if (_syncMgr == null)
        return;

      // The handler is unsubscribed before disposal, so a disposed sync manager cannot raise
      // playback completion on this player.
      _syncMgr.PlaybackComplete -= new EventHandler(OnSyncManagerPlaybackComplete);
      _syncMgr.Dispose();
      _syncMgr = null;
    }


    #endregion

    #region Export implementation

    internal event EventHandler DShowPlaybackComplete;

    /// <summary>
    /// While export streams exist, codes 1, 3 and 0x8050 end the export: the streams are removed
    /// and ExportComplete reports success for 1, disk full for 0x8050, and failure for 3. Without
    /// exports, code 1 raises DShowPlaybackComplete. Code 10 always triggers a window resize.
    /// </summary>
    void DShowPlayer_OnNewGraphEvent(int lEventCode)
    {
      if (_streamsAddedForExport.Count > 0)
      {
        switch (lEventCode)
        {
          // Export completed successfully
          case 1:
          case 3:
          case 0x8050: // Export completed, disk full or max file size reached
            // After disposal the export streams are left alone, but ExportComplete is still
            // raised.
            if (_disposed == false)
              UnexportAllStreams();

            ExportCompleteStatus exportStatus = ExportCompleteStatus.ExportFailed;
            if (lEventCode == 1)
              exportStatus = ExportCompleteStatus.ExportSuccess;
            else if (lEventCode == 0x8050)
              exportStatus = ExportCompleteStatus.ExportFailedDiskFull;

            OnExportComplete(new ExportCompleteEventArgs(exportStatus));
            break;
        }
      }
      else
      {
        if (lEventCode == 1)
          DShowPlaybackComplete(this, EventArgs.Empty);
      }

      if (lEventCode == 10)
        OnVideoSizeChanged();
    }

    /// <summary>
    /// Passes time-stamped data samples to a DataSampleProvider, and only when no sync manager is
    /// present. The two 32-bit halves form a FILETIME.
    /// </summary>
    void DShowPlayer_OnNewTDSample(int StreamID, uint StreamTimeHigh, uint StreamTimeLow)
    {
      if (_syncMgr == null)
      {
        IStreamRenderInfo isri = null;
        // find the instance of _streamsInGraph with the key of StreamID
        if (_streamsInGraph.TryGetValue(StreamID, out isri))
        {
          DataSampleProvider isp2 = ((StreamRenderInfo)isri).Provider as DataSampleProvider;
          if (isp2 != null)
          {
            // The high word is shifted into the upper 32 bits and OR-ed with the low word. For
            // example, high 1 and low 5 give 4294967301.
            long streamTime = (long)StreamTimeHigh << 32 | StreamTimeLow;
            DateTime RTCsampleTime = DateTime.FromFileTimeUtc(streamTime);
            isp2.OnNewDataSample(isri, RTCsampleTime);
          }
        }
      }
    }

    #endregion

    #region Video Window Events

    /// <summary>
    /// Resizes the first rendered video stream whose destination is the sender. If that stream is
    /// no longer rendered, the handler unsubscribes itself instead. All exceptions are swallowed so
    /// a resize never faults the UI.
    /// </summary>
    void VideoWindow_SizeChanged(object sender, EventArgs args)
    {
      try
      {
        foreach (KeyValuePair<int, IStreamRenderInfo> kvp in _streamsInGraph)
        {
          if (Object.ReferenceEquals(kvp.Value.RenderDestination, sender) == true)
          {
            if (kvp.Value.Stream is IAudioChannel)
                continue;
            Control control = kvp.Value.RenderDestination as Control;
            if (control != null) 
            {
                if (((StreamRenderInfo)kvp.Value).IsRendered == true && _graphMgr != null)
                {
                    int error = 0;
                    int NewVideoDIBSTruct = 0;
                    _graphMgr.SetWindowPos(kvp.Key, control.Width, control.Height, out NewVideoDIBSTruct, out error);
                    // The loop ends after the first matching video stream, so only one stream per
                    // control is resized.
                    break;
                }
                else
                {
                    control.SizeChanged -= new System.EventHandler(VideoWindow_SizeChanged);
                    break;
                }
            }
          }
        }
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Reports a left-button press and its click count to the graph's mouse PTZ at the
    /// control-relative coordinates. Exceptions, including those from a graph without
    /// IIntegralMousePTZ, are swallowed.
    /// </summary>
    void VideoWindow_MouseDown(System.Object sender, System.Windows.Forms.MouseEventArgs e)
    {
      try
      {
        // The default target is the Dragonfly stream when one is tracked, else the Grandeye
        // stream. A Control sender replaces it with the id rendered into that control, which is -1
        // when none matches.
        int streamID = currentLiveGEstream_;

        if (currentLiveDragonflyStream_ >= 0)
          streamID = currentLiveDragonflyStream_;

        Control window = sender as Control;
        if (window != null)
          streamID = GetStreamIdFromRenderDestination(window);

        IIntegralMousePTZ MousePTZ = _graphMgr as IIntegralMousePTZ;
        MousePTZ.set_LMBChanged(streamID, (byte)e.Clicks, e.X, e.Y);
      }
      catch (Exception)
      {
      }
    }

    void VideoWindow_MouseUp(System.Object sender, System.Windows.Forms.MouseEventArgs e)
    {
      try
      {
        int streamID = currentLiveGEstream_;

        if (currentLiveDragonflyStream_ >= 0)
          streamID = currentLiveDragonflyStream_;

        Control window = sender as Control;
        if (window != null)
          streamID = GetStreamIdFromRenderDestination(window);

        IIntegralMousePTZ MousePTZ = _graphMgr as IIntegralMousePTZ;
        // A click count of 0 reports the button as released.
        MousePTZ.set_LMBChanged(streamID, (byte)0, e.X, e.Y);
      }
      catch (Exception)
      {
      }
    }

    void VideoWindow_MouseMove(System.Object sender, System.Windows.Forms.MouseEventArgs e)
    {
      try
      {
        int streamID = currentLiveGEstream_;

        if (currentLiveDragonflyStream_ >= 0)
          streamID = currentLiveDragonflyStream_;

        Control window = sender as Control;
        if (window != null)
          streamID = GetStreamIdFromRenderDestination(window);

        IIntegralMousePTZ MousePTZ = _graphMgr as IIntegralMousePTZ;
        // Only the position is sent, and the PTZ side tracks which button is held from the press
        // and release calls.
        MousePTZ.set_MouseMoved(streamID, e.X, e.Y);
      }
      catch (Exception)
      {

      }
    }

    private void VideoWindow_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
    {
    }

    private void VideoWindow_DragDropEnter(object sender, System.Windows.Forms.DragEventArgs e)
    {
    }

    private void VideoWindow_DragDropOver(object sender, System.Windows.Forms.DragEventArgs e)
    {
    }

    void VideoWindow_MouseWheel(System.Object sender, System.Windows.Forms.MouseEventArgs e)
    {
      try
      {
        int streamID = currentLiveGEstream_;

        if (currentLiveDragonflyStream_ >= 0)
          streamID = currentLiveDragonflyStream_;

        Control window = sender as Control;
        if (window != null)
          streamID = GetStreamIdFromRenderDestination(window);

        IIntegralMousePTZ MousePTZ = _graphMgr as IIntegralMousePTZ;
        // The wheel delta is passed unchanged, for example 120 or -120 per notch on a standard
        // mouse.
        MousePTZ.set_MouseWheelScroll(streamID, e.Delta);
      }
      catch (Exception)
      {

      }
    }

    private void VideoWindow_MouseCaptureChanged(object sender, System.EventArgs e)
    {
    }

    private void VideoWindow_MouseLeave(System.Object sender, System.EventArgs e)
    {
      try
      {
        int streamID = currentLiveGEstream_;

        if (currentLiveDragonflyStream_ >= 0)
          streamID = currentLiveDragonflyStream_;

        Control window = sender as Control;
        if (window != null)
          streamID = GetStreamIdFromRenderDestination(window);

        IIntegralMousePTZ MousePTZ = _graphMgr as IIntegralMousePTZ;
        // Focus 0 on leave and 1 on enter tell the PTZ side whether the pointer is over that
        // stream's window.
        MousePTZ.set_MouseFocusChanged(streamID, (byte)0);
      }
      catch
      {
      }
    }

    private void VideoWindow_MouseEnter(System.Object sender, System.EventArgs e)
    {
      try
      {
        int streamID = currentLiveGEstream_;

        if (currentLiveDragonflyStream_ >= 0)
          streamID = currentLiveDragonflyStream_;

        Control window = sender as Control;
        if (window != null)
          streamID = GetStreamIdFromRenderDestination(window);

        IIntegralMousePTZ MousePTZ = _graphMgr as IIntegralMousePTZ;
        MousePTZ.set_MouseFocusChanged(streamID, (byte)1);

      }
      catch
      {
      }
    }
    #endregion

    #region IExport Members

    public event ObraNia.Sources.ExportCompleteEventHandler ExportComplete;

    // Set and retrieve the export file name
    public string ExportFileName
    {
      // The cached name is authoritative. If the graph's name differs, the graph is corrected
      // before the cached value is returned.
      get
      {
        string returnString = _graphMgr.bstrExportFileName;
        if (returnString != mExportFileName)
          _graphMgr.bstrExportFileName = mExportFileName;

        return mExportFileName;
      }
      set
      {
        mExportFileName = value;
        _graphMgr.bstrExportFileName = mExportFileName;
      }
    }

    // Set and retrieve the export video format
    public ExportVideoFormat ExportFileVideoFormat
    {
      get
      {
        // Same resync pattern as ExportFileName, casting between the player's format enum and the
        // graph's.
        ExportVideoFormat currentExportFormat = mExportVideoFormat;
        if (currentExportFormat != (ExportVideoFormat)_graphMgr.ExportFormat)
          _graphMgr.ExportFormat = (StreamExportFormats)mExportVideoFormat;

        return mExportVideoFormat;
      }
      set
      {
        mExportVideoFormat = value;
        _graphMgr.ExportFormat = (StreamExportFormats)mExportVideoFormat;
      }
    }

    // Exports the stream and returns the newly added export stream
    // with its render destination set.
    public IStreamRenderInfo Export(IStream stream, object destination)
    {
      // Export does not return the new graph id directly, so the id list is snapshotted and
      // compared afterwards to find the entry Export(stream) appended.
      List<int> snapshot = new List<int>(_streamsAddedForExport);

      Export(stream);

      int exportStreamId = -1;
      // Each current id cancels one matching snapshot entry, and the first id with no match is the
      // new one. Before [4, 7] and after [4, 7, 9] yields 9. If nothing is new, the id stays -1
      // and null is returned.
      foreach (int currentId in _streamsAddedForExport)
      {
        int index = snapshot.IndexOf(currentId);
        if (index >= 0)
          snapshot.RemoveAt(index);
        else
        {
          exportStreamId = currentId;
          break;
        }
      }

      StreamRenderInfo sri = GetStreamRenderInfoFromStreamId(exportStreamId);
      if (sri != null)
      {
        sri.RenderDestination = destination;
      }

      return sri;
    }

    public bool IsExportSupported(IStream stream)
    {
      return true;
    }

    /// <summary>
    /// Builds a new StreamRenderInfo with its own provider, adds it through the sync manager and
    /// graph like Render, and tells the graph to export it instead of rendering it. The caller gets
    /// the info back. On failure everything is rolled back and a COMException is thrown.
    /// </summary>
    public IStreamRenderInfo Export(IStream stream, params KeyValuePair<string, object>[] parameters)
    {
      if (stream == null)
      {
        throw new ArgumentNullException("stream");
      }

      RViewCamera thisCam = stream.Parent as RViewCamera;

      // A stream whose parent is an RViewCamera has its frame rate, quality and resolution copied
      // into the export encoder before the stream is added.
      if (thisCam != null)
      {
        SetExportFramRate = thisCam.FrameRate;
        ExportQuality    = thisCam.Quality;
        SetExportResolution(thisCam.Width, thisCam.Height);                         
      }

      StreamRenderInfo sri = new StreamRenderInfo();
      sri.Stream = stream;
      sri.RenderParameters = parameters;
      // The provider is created here, so UnexportAllStreams destroys it when the export ends.
      sri.Provider = (stream as Stream).CreateProvider(new RenderParameter(null, parameters));
      if (sri.Provider is IExportOnlyProvider)
        (sri.Provider as IExportOnlyProvider).IsExportOnly = true;

      // Export follows the same live/historical rules as Render and can likewise rebuild existing
      // streams under a new sync manager.
      InjectSyncManagerIfNecessary(sri);

      DSGSReturnCodes error = DSGSReturnCodes.DSGSNoError;

      if (_syncMgr != null)
        error = _syncMgr.Add(sri);

      if (error == DSGSReturnCodes.DSGSNoError)
        error = DShowStreamAdd(sri);

      int streamID = GetStreamIdFromStreamRenderInfo(sri);
      if (error == DSGSReturnCodes.DSGSNoError)
      {
        // The id is recorded before StreamExport, so a failure can remove it again in the else
        // branch.
        _streamsAddedForExport.Add(streamID); // to unexport
        error = _graphMgr.StreamExport(streamID);
      }

      if (error == DSGSReturnCodes.DSGSNoError)
      {
        sri.IsRendered = false;
        sri.IsExporting = true;
        // While exporting, the sync manager's clock is turned off and it runs synchronized without
        // skipping frames. UnexportAllStreams turns the clock back on.
        if (_syncMgr != null)
        {
          _syncMgr.IsClockEnabled = false;
          _syncMgr.IsExporting = true;
          _syncMgr.IsSynchronized = true;
          _syncMgr.SkipFramePlayback = false;
        }
      }
      else
      {
        _streamsAddedForExport.Remove(streamID);
        if (_syncMgr != null)
          _syncMgr.Remove(sri);

        DShowStreamRemove(sri);

        throw new COMException("Failed to render stream to graph.", (int)error);
      }

      return sri;
    }

    /// <summary>
    /// The graph stops all exports first. Then each export stream is removed from the sync manager
    /// and the graph, and its provider is destroyed.
    /// </summary>
    public void UnexportAllStreams()
    {
      _graphMgr.UnexportAllStreams();

      // This iterates over a copy, because DShowStreamRemove removes ids from
      // _streamsAddedForExport during the loop.
      foreach (int streamId in _streamsAddedForExport.ToArray())
      {
        StreamRenderInfo sri = GetStreamRenderInfoFromStreamId(streamId);
        if (_syncMgr != null)
          _syncMgr.Remove(sri);

        DShowStreamRemove(sri);

        if (sri.Provider != null)
        {
          Stream stream = sri.Stream as Stream;
          stream.DestroyProvider(sri.Provider);
          sri.Provider = null;
        }
      }

      _streamsAddedForExport.Clear();

      // Returns the sync manager to normal playback: clock enabled, not exporting.
      if (_syncMgr != null)
      {
        _syncMgr.IsClockEnabled = true;
        _syncMgr.IsExporting = false;
        _syncMgr.IsSynchronized = true;
        _syncMgr.SkipFramePlayback = false;
      }
    }

    /// <summary>
    /// Same resync pattern as the other export settings: the encoder's quality is corrected to
    /// mExportQuality when they differ.
    /// </summary>
    public int ExportQuality
    {
      get
      {
        int currentExportQuality = 0;

        (_graphMgr as IIntegralExportEncoder).GetExportEncoderQuality(out currentExportQuality);
        if (currentExportQuality != mExportQuality)
        {
          (_graphMgr as IIntegralExportEncoder).SetExportEncoderQuality(mExportQuality);
        }

        return mExportQuality;
      }
      set
      {
          mExportQuality = value;
          (_graphMgr as IIntegralExportEncoder).SetExportEncoderQuality(mExportQuality); 
      }
    }

    /// <summary>
    /// Writes straight to the encoder without updating mExportResolution. The next ExportResolution
    /// get will overwrite this with the cached size.
    /// </summary>
    public void SetExportResolution( int width , int height)
    {
      (_graphMgr as IIntegralExportEncoder).SetExportEncoderResolution(width, height);
    }

    /// <summary>
    /// Reads the encoder's width and height, and writes mExportResolution back if the size differs
    /// before returning it.
    /// </summary>
    public Size ExportResolution
    {
      get
      {
        int width = 0;
        int height = 0;

        (_graphMgr as IIntegralExportEncoder).GetExportEncoderResolution(out width, out height);

        Size currentExportResolution = new Size(width, height);

        if (currentExportResolution != mExportResolution)
        {
          (_graphMgr as IIntegralExportEncoder).SetExportEncoderResolution(mExportResolution.Width, mExportResolution.Height);
        }

        return mExportResolution;
      }
      set
      {
          mExportResolution = value;
          (_graphMgr as IIntegralExportEncoder).SetExportEncoderResolution(mExportResolution.Width, mExportResolution.Height);
      }
    }

    /// <summary>
    /// Same resync pattern for the export frame rate, compared as an exact double.
    /// </summary>
    public double SetExportFramRate
    {
      get
      {
        double currentExportFrameRate = 0;

        (_graphMgr as IIntegralExportEncoder).GetExportEncoderFrameRate(out currentExportFrameRate);
        if (currentExportFrameRate != mExportFrameRate)
        {
          (_graphMgr as IIntegralExportEncoder).SetExportEncoderFrameRate(mExportFrameRate);
        }

        return mExportFrameRate;
      }
      set
      {
          mExportFrameRate = value;
        (_graphMgr as IIntegralExportEncoder).SetExportEncoderFrameRate(mExportFrameRate);        
      }
    }

    /// <summary>
    /// An undefined layout is replaced by 1x1 on first read and sent to the encoder. The four
    /// arrays get one slot per layout cell returned by LayoutHelper.
    /// </summary>
    public LayoutFormat ExportLayout
    {
      get
      {
        if (mExportLayoutFormat == LayoutFormat.NotDefined)
        {
          mExportLayoutFormat = LayoutFormat._1x1;
          RectangleF[] percentages = LayoutHelper.GetLayoutFormatPercentages(mExportLayoutFormat);
          int[] left = new int[percentages.Length];
          int[] top = new int[percentages.Length];
          int[] right = new int[percentages.Length];
          int[] bottom = new int[percentages.Length];

          (_graphMgr as IIntegralExportEncoder).SetExportLayout(left, top, right, bottom);
        }
        return mExportLayoutFormat;
      }
      set
      {
        mExportLayoutFormat = value;
        RectangleF[] percentages = LayoutHelper.GetLayoutFormatPercentages(mExportLayoutFormat);
        int[] left = new int[percentages.Length];
        int[] top = new int[percentages.Length];
        int[] right = new int[percentages.Length];
        int[] bottom = new int[percentages.Length];

        (_graphMgr as IIntegralExportEncoder).SetExportLayout(left, top, right, bottom);
      }
    }

    public void GetSupportedExportFormats(out ExportVideoFormat[] ExportFormats, out string[] ExportFormatStrings)
    {
      Array formats;
      Array stillImagesPerSec;
      Array audioStreams;
      Array dataStreams;

      // A separate graph manager instance is created only to ask which formats are supported, so
      // the call does not touch the stream graph.
      IGenericGraphManager2 _genericGraphManager = new CGenericGraphManagerClass();
      _genericGraphManager.GetSupportedExportFormats(out formats, out stillImagesPerSec, out audioStreams, out dataStreams);
      ExportFormats = (ExportVideoFormat[])formats;

      // The two outputs are parallel: ExportFormatStrings[i] is the display text for
      // ExportFormats[i].
      ExportFormatStrings = new string[ExportFormats.Length];
      for (int i = 0; i < ExportFormats.Length; i++)
      {
        ExportVideoFormat currentExportFormat = (ExportVideoFormat)ExportFormats.GetValue(i);

        switch (currentExportFormat)
        {
          case ExportVideoFormat.XPA:
            ExportFormatStrings.SetValue(Properties.Resources.ExportFormat_XPA, i);
            break;
          case ExportVideoFormat.Indeo:
            ExportFormatStrings.SetValue(Properties.Resources.ExportFormat_Indeo, i);
            break;
          case ExportVideoFormat.MPEG1:
            ExportFormatStrings.SetValue(Properties.Resources.ExportFormat_MPEG1, i);
            break;
          case ExportVideoFormat.MPEG2:
            ExportFormatStrings.SetValue(Properties.Resources.ExportFormat_MPEG2, i);
            break;
          case ExportVideoFormat.MPEG2DVD:
            ExportFormatStrings.SetValue(Properties.Resources.ExportFormat_DVDVideo, i);
            break;
          case ExportVideoFormat.DV:
            ExportFormatStrings.SetValue(Properties.Resources.ExportFormat_DV, i);
            break;
          case ExportVideoFormat.MJPEG:
            ExportFormatStrings.SetValue(Properties.Resources.ExportFormat_MJPEG, i);
            break;
          case ExportVideoFormat.Video1:
            ExportFormatStrings.SetValue(Properties.Resources.ExportFormat_Video1, i);
            break;
          case ExportVideoFormat.MPEG4:
            ExportFormatStrings.SetValue(Properties.Resources.ExportFormat_MPEG4, i);
            break;
          case ExportVideoFormat.H264:
            ExportFormatStrings.SetValue(Properties.Resources.ExportFormat_H264, i);
            break;
          // A format with no resource string is shown as "---".
          default:
            ExportFormatStrings.SetValue("---", i);
            break;
        }

      }
    }

    /// <summary>
    /// The graph returns four parallel arrays, and a format's limits sit at the same index as the
    /// format itself. Video uses the stillImagesPerSec array. An unknown format or another stream
    /// type gives 0.
    /// </summary>
    public int GetMaxExportStreamsSupported(ExportVideoFormat format, StreamType streamtype)
    {
      Array formats;
      Array stillImagesPerSec;
      Array audioStreams;
      Array dataStreams;
      int maxNumberOfSupportedStreams = 0;

      IGenericGraphManager2 _genericGraphManager = new CGenericGraphManagerClass();
      _genericGraphManager.GetSupportedExportFormats(out formats, out stillImagesPerSec, out audioStreams, out dataStreams);
      int i = 0;
      foreach (ExportVideoFormat currFormat in formats)
      {
        if (currFormat == format)
        {
          if (streamtype == StreamType.Video)
          {
            maxNumberOfSupportedStreams = (int)stillImagesPerSec.GetValue(i);
            break;
          }
          if (streamtype == StreamType.Audio)
          {
            maxNumberOfSupportedStreams = (int)audioStreams.GetValue(i);
            break;
          }
          if (streamtype == StreamType.Data)
          {
            maxNumberOfSupportedStreams = (int)dataStreams.GetValue(i);
            break;
          }
        }
        i = i + 1;
      }
      // A reported -1 is returned as 16.
      if (maxNumberOfSupportedStreams == -1)
        maxNumberOfSupportedStreams = 16;
      return (maxNumberOfSupportedStreams);
    }

    void OnExportComplete(ObraNia.Sources.ExportCompleteEventArgs e)
    {
      if (ExportComplete != null)
      {
        ExportComplete(this, e);
      }
    }
    #endregion

    #region ISmartSearch Members

    public event SmartSearchCompleteEventHandler SmartSearchComplete;
    public event SmartSearchProgressEventHandler SmartSearchProgress;

    /// <summary>
    /// Starts a smart search on a rendered seekable video stream and monitors its progress on a
    /// background thread. Repeating the previous search settings reports completion at once without
    /// searching again. A camera without smart search support returns silently.
    /// </summary>
    public void SmartSearch(IStreamRenderInfo RenderInfo, int Sensitivity, Mask MotionMask, int MinNumBlocks)
    {
        if (RenderInfo == null)
        {
          throw new System.NullReferenceException("RenderInfo");
        }

        StreamRenderInfo streamRenderInfo = RenderInfo as StreamRenderInfo;
        if (streamRenderInfo.Stream.Type != StreamType.Video)
        {
          throw new System.Exception("RenderInfo must represent a video stream");
        }

        ISeekableCamera seekableStream = streamRenderInfo.Stream as ISeekableCamera;
        if (seekableStream == null)
        {
          throw new System.Exception("RenderInfo must represent an ISeekableCamera");
        }

        if (seekableStream.SmartSearchSupported == false)
          return;

        mSmartSearchResultsReady = false;
        mSmartSearchResultsActive = false;


        // Any earlier monitor is aborted, and the wait for it is capped at 2000 ms. The aborted
        // monitor still raises completion from its finally block.
        if (SmartSearchProgressThread != null)
        {
            SmartSearchProgressThread.Abort();
            SmartSearchProgressThread.Join(2000);
            StopMonitoringSmartSearchProgress = true;
        }

        if ((this._graphMgr as IIntegralSmartSearch) == null)
        {
          throw new System.Exception("DShowPlayer Core does not implement the IIntegralSmartSearch interface");
        }

        if (streamRenderInfo.VideoOverlay == null)
        {
          return;
        }

        // Without a mask, the overlay's motion mask is used, resized to the camera's smart search
        // grid unless that size is Size.Empty.
        if (MotionMask == null)
        {
          MotionMask = streamRenderInfo.VideoOverlay.GetMotionMask();

          Size mask_size = seekableStream.SmartSearchResolution;
          if (mask_size != Size.Empty)
          {
            MotionMask.Columns = mask_size.Width;
            MotionMask.Rows = mask_size.Height;
          }

        }

        SmartSearchInfo currentSmartSearchInfo = new SmartSearchInfo(RenderInfo, MotionMask, Sensitivity, MinNumBlocks);
        // The new request is compared with the stored SmartSearchInfo. Only a differing request is
        // sent to the graph, and it replaces the stored info before the start call.
        if (this.mSmartSearchInfo != currentSmartSearchInfo)
        {
          mSmartSearchInfo = currentSmartSearchInfo;
          Array mask = MotionMask.ToArray();

          DSGSReturnCodes results = ((DSGSReturnCodes)(-1));

          int StreamID = GetStreamIdFromStreamRenderInfo(streamRenderInfo);
          // A stream missing from the graph leaves results at -1, so neither the search nor the
          // monitor thread starts.
          if (StreamID != -1)
          {
            results = (this._graphMgr as IIntegralSmartSearch).SmartSearchStart(StreamID, Sensitivity, MinNumBlocks, ref mask);
          }

          if (results == DSGSReturnCodes.DSGSNoError)
          {
            StopMonitoringSmartSearchProgress = false;
            SmartSearchProgressThread = new System.Threading.Thread(MonitorSmartSearchProgress);
            SmartSearchProgressThread.Start();
          }
        }
        else
        {
          // An unchanged request reuses the current results and raises a successful completion
          // straight away on the caller's thread.
          SmartSearchResults res = SmartSearchResults.CompletedSuccessfully;
          SmartSearchCompleteEventArgs e = new SmartSearchCompleteEventArgs(res);
          OnSmartSearchComplete(e);
        }
    }

    /// <summary>
    /// Aborts the monitor and then asks the graph to cancel. Clearing Active happens after the
    /// aborted monitor's own completion, which had set it.
    /// </summary>
    public void SmartSearchCancel()
    {
      if (SmartSearchProgressThread != null)
      {
        if (SmartSearchProgressThread.IsAlive)
        {
          mSmartSearchResultsReady = false;
        }
        SmartSearchProgressThread.Abort();
        SmartSearchProgressThread.Join(2000);
        StopMonitoringSmartSearchProgress = true;
      }

      mSmartSearchResultsActive = false;
      if ((this._graphMgr as IIntegralSmartSearch) == null)
        throw new System.Exception("DShowPlayer Core does not implement the IIntegralSmartSearch interface");
      (this._graphMgr as IIntegralSmartSearch).SmartSearchCancel(-1);
    }

    public SmartSearchInfo SmartSearchInfo
    {
      get { return mSmartSearchInfo; }
    }

    public bool SmartSearchResultsActive
    {
      get { return mSmartSearchResultsActive; }
    }

    public bool SmartSearchResultsReady
    {
      get { return mSmartSearchResultsReady; }
    }

    /// <summary>
    /// Smart search is reported as unsupported whenever a sync manager is present. Otherwise the
    /// graph is asked, with id -1 for a stream that is not in the graph.
    /// </summary>
    public bool IsSmartSearchSupported(IStreamRenderInfo info)
    {
      if (_syncMgr != null)
        return false;

      int supported = 0;
      int StreamID = this.GetStreamIdFromStreamRenderInfo(info);
      (this._graphMgr as IIntegralSmartSearch).GetSmartSearchSupported(StreamID, out supported);
      return Convert.ToBoolean(supported);
    }

    /// <summary>
    /// The graph's width and height are returned as a Size. SmartSearch compares the camera's size
    /// with Size.Empty before applying it to a mask.
    /// </summary>
    public Size GetSmartSearchResolution(IStreamRenderInfo info)
    {
      int StreamID = this.GetStreamIdFromStreamRenderInfo(info);
      int iwidth = 0;
      int iheight = 0;
      (this._graphMgr as IIntegralSmartSearch).GetSmartSearchResolution(StreamID, out iwidth, out iheight);
      return new System.Drawing.Size(iwidth, iheight);
    }

    /// <summary>
    /// Both flags are set for every result, Canceled included. The event runs on whichever thread
    /// calls this, often the monitor thread.
    /// </summary>
    void OnSmartSearchComplete(SmartSearchCompleteEventArgs e)
    {
      mSmartSearchResultsActive = true;
      mSmartSearchResultsReady = true;
      if (SmartSearchComplete != null)
      {
        SmartSearchComplete(this, e);
      }
    }

    void OnSmartSearchProgress(SmartSearchProgressEventArgs e)
    {
      if (SmartSearchProgress != null)
      {
        SmartSearchProgress(this, e);
      }
    }

    #endregion

    #region IDSGGraphSearchData Members

    /// <summary>
    /// Returns an empty array when the graph lacks the data interface, and null if the graph
    /// returns something other than a uint array.
    /// </summary>
    uint[] ISmartSearchData.GetSmartSearchResults()
    {
      if ((this._graphMgr as IIntegralSmartSearchData) == null)
        return new uint[] { };

      Array ssresults = null;
      (this._graphMgr as IIntegralSmartSearchData).GetSmartSearchData(ref ssresults);
      return ssresults as uint[];
    }

    /// <summary>
    /// The array must not be null because its Length is passed along. DShowStreamAdd calls this to
    /// restore a source's saved results.
    /// </summary>
    void ISmartSearchData.SetSmartSearchResults(uint[] SmartSearchResults)
    {
      if ((this._graphMgr as IIntegralSmartSearchData) == null)
        return;

      (this._graphMgr as IIntegralSmartSearchData).SetSmartSearchData(SmartSearchResults, (uint)SmartSearchResults.Length);
    }

    void ISmartSearchData.ClearSmartSearchResults()
    {
      if ((this._graphMgr as IIntegralSmartSearchData)== null)
        return;
      (this._graphMgr as IIntegralSmartSearchData).ClearSmartSearchData();
    }
    #endregion

    /// <summary>
    /// Runs on its own thread, polling the graph's progress until it reaches 100 or the thread is
    /// aborted. The finally block guarantees exactly one completion event: Canceled unless 100 was
    /// reached.
    /// </summary>
    void MonitorSmartSearchProgress()
    {
      SmartSearchResults ssResults = SmartSearchResults.Canceled;
      try
      {
        int thisStreamID = this.GetStreamIdFromStreamRenderInfo(this.mSmartSearchInfo.StreamRenderInfo);
        while (this.StopMonitoringSmartSearchProgress == false)
        {
          int progress = 0;
          (this._graphMgr as IIntegralSmartSearch).GetProgress(thisStreamID, out progress);
          // Below 100, progress is reported and the thread sleeps 100 ms. The check after the
          // branch sleeps another 100 ms, so reports come about 200 ms apart.
          if (progress < 100)
          {
            SmartSearchProgressEventArgs e = new SmartSearchProgressEventArgs(progress);
            OnSmartSearchProgress(e);
            System.Threading.Thread.Sleep(100);

          }
          else
          {
            // Any value of 100 or more ends the loop as a successful completion.
            this.StopMonitoringSmartSearchProgress = true;
            ssResults = SmartSearchResults.CompletedSuccessfully;
          }

          // this line prevents 100% CPU usage
          if (this.StopMonitoringSmartSearchProgress == false)
            System.Threading.Thread.Sleep(100);
        }
      }
      catch (ThreadAbortException)
      {
        ssResults = SmartSearchResults.Canceled;
      }
      finally
      {
        //call the SmartSearch Complete Event
        SmartSearchCompleteEventArgs ssComplete = new SmartSearchCompleteEventArgs(ssResults);
        OnSmartSearchComplete(ssComplete);
      }
    }

    #region ISampleAuthentication Members

    /// <summary>
    /// Authentication events are forwarded to the authentication manager. Subscribing or
    /// unsubscribing throws NotSupportedException when there is none.
    /// </summary>
    event AuthenticateCompleteEventHandler ISampleAuthentication.AuthenticateComplete
    {
      add
      {
        if (_authMgr != null && _authMgr != null)
        {
          (_authMgr as ISampleAuthentication).AuthenticateComplete += value;
        }
        else
        {
          throw new NotSupportedException("DShowPlayer ISampleAuthentication.AuthenticateComplete event is not supported.");
        }
      }
      remove
      {
        if (_authMgr != null && _authMgr != null)
        {
          (_authMgr as ISampleAuthentication).AuthenticateComplete -= value;
        }
        else
        {
          throw new NotSupportedException("DShowPlayer ISampleAuthentication.AuthenticateComplete event is not supported.");
        }
      }
    }

    event AuthenticateProgressEventHandler ISampleAuthentication.AuthenticateProgress
    {
      add
      {
        if (_authMgr != null && _authMgr != null)
        {
          (_authMgr as ISampleAuthentication).AuthenticateProgress += value;
        }
        else
        {
          throw new NotSupportedException("DShowPlayer ISampleAuthentication.AuthenticateProgress event is not supported.");
        }

      }
      remove
      {
        if (_authMgr != null && _authMgr != null)
        {
          (_authMgr as ISampleAuthentication).AuthenticateProgress -= value;
        }
        else
        {
          throw new NotSupportedException("DShowPlayer ISampleAuthentication.AuthenticateProgress event is not supported.");
        }
      }
    }

    /// <summary>
    /// Playback is stopped before authentication starts. While it runs, the transport methods that
    /// check AuthenticationRunning return Error.
    /// </summary>
    void ISampleAuthentication.Authenticate()
    {
      this.Stop();
      if (_authMgr != null && _authMgr != null)
      {
        (_authMgr as ISampleAuthentication).Authenticate();
      }
      else
      {
        throw new NotSupportedException("DShowPlayer ISampleAuthentication.Authenticate method not supported.");
      }
    }

    void ISampleAuthentication.AuthenticateCancel()
    {
      if (_authMgr != null && _authMgr != null)
      {
        (_authMgr as ISampleAuthentication).AuthenticateCancel();
      }
      else
      {
        throw new NotSupportedException("DShowPlayer ISampleAuthentication.AuthenticateCancel method not supported.");
      }
    }

    /// <summary>
    /// Unlike the transport methods, these queries throw when no authentication manager exists
    /// instead of returning a default.
    /// </summary>
    bool ISampleAuthentication.IsAuthenticationSupported(IStreamRenderInfo info)
    {
      if (_authMgr != null)
      {
        return (_authMgr as ISampleAuthentication).IsAuthenticationSupported(info);
      }
      else
      {
        throw new NotSupportedException("DShowPlayer ISampleAuthentication.IsAuthenticationSupported property is is not supported.");
      }
    }

    AuthenticationStatus ISampleAuthentication.GetAuthenticationStatus(IStreamRenderInfo info)
    {
      if (_authMgr != null)
      {
        return (_authMgr as ISampleAuthentication).GetAuthenticationStatus(info);
      }
      else
      {
        throw new NotSupportedException("DShowPlayer ISampleAuthentication.GetAuthenticationStatus property is is not supported.");
      }
    }

    #endregion

    #region IStreamVideoFormat Members

    /// <summary>
    /// Returns 0.0 when the graph lacks IIntegralVideoFormat, but throws when the stream is not in
    /// the graph.
    /// </summary>
    public double GetAspectRatio(IStreamRenderInfo renderInfo)
    {
      double aspectRatio = 0.0;

      IIntegralVideoFormat videoFormat = _graphMgr as IIntegralVideoFormat;
      if (videoFormat != null)
      {
        int streamId = this.GetStreamIdFromStreamRenderInfo(renderInfo);
        if (streamId != -1)
          videoFormat.GetAspectRatio(streamId, out aspectRatio);
        else
          throw new Exception();
      }

      return aspectRatio;
    }

    /// <summary>
    /// Throws when the stream is not in the graph. A non-zero answer from the graph means
    /// deinterlacing is required.
    /// </summary>
    public bool GetDeinterlaceRequired(IStreamRenderInfo renderInfo)
    {
      int deinterlace = 0;

      IIntegralVideoFormat videoFormat = _graphMgr as IIntegralVideoFormat;
      int streamId = this.GetStreamIdFromStreamRenderInfo(renderInfo);
      if (streamId != -1)
        videoFormat.GetDeinterlaceRequired(streamId, out deinterlace);
      else
        throw new Exception();

      return Convert.ToBoolean(deinterlace);
    }

    #endregion

    #region TransportImplementation
    // This provides a reference count on how many samples are available for a certain
    // stream type.

    public int SampleCountBySampleType(IStreamRenderInfo info, SampleTypes types)
    {
      // An info that is not in the graph throws instead of returning 0.
      int StreamID = this.GetStreamIdFromStreamRenderInfo(info);
      int samples = 0;

      if (StreamID != -1)
        samples = _graphMgr.get_NumSamplesBySampleType(StreamID, (IncludedSamples)types);
      else
        throw new Exception();

      return samples;
    }

    // Get the length of data available.
    public TimeSpan Duration
    {
      // The graph's duration is read as TimeSpan ticks of 100 ns, so 50,000,000 means 5 seconds. A
      // graph error throws.
      get
      {
        if (_syncMgr != null)
          return _syncMgr.Duration;

        long duration = 0;
        DSGSReturnCodes error = (_graphMgr as IIntegralTransport).GetDuration(ref duration);

        if (error == DSGSReturnCodes.DSGSNoError)
          return new TimeSpan(duration);

        throw new Exception();
      }
    }

    // Get/set the current position
    public TimeSpan CurrentPosition
    {
      // Unlike Duration, a graph error here yields TimeSpan.Zero instead of throwing.
      // InjectSyncManagerIfNecessary relies on this read.
      get
      {
        if (_syncMgr != null)
          return _syncMgr.CurrentPosition;

        long position = 0;
        DSGSReturnCodes error = (_graphMgr as IIntegralTransport).GetCurrentPosition(ref position);

        if (error == DSGSReturnCodes.DSGSNoError)
          return new TimeSpan(position);

        return TimeSpan.Zero;
      }
      // The setter routes to the sync manager when present. A graph error throws.
      set
      {
        if (_syncMgr != null)
        {
          _syncMgr.CurrentPosition = value;
          return ;
        }

        long position = value.Ticks;
        DSGSReturnCodes error = (_graphMgr as IIntegralTransport).SetCurrentPosition(position);

        if (error != DSGSReturnCodes.DSGSNoError)
          throw new Exception("Error setting current position.");
      }
    }

    // Move the graph one sample forward
    public TransportReturnCodes SampleAdvance(bool Forward)
    {
        // While authentication runs, stepping is refused without touching the graph.
        if (_authMgr.AuthenticationRunning)
            return TransportReturnCodes.Error;

      if (_syncMgr != null)
        return _syncMgr.SampleAdvance(Forward);

      DSGSReturnCodes ret = ((DSGSReturnCodes)(-1));
      if (_graphMgr is IIntegralTransport)
        ret = (_graphMgr as IIntegralTransport).SampleAdvance(Convert.ToInt32(Forward));

      if (ret == DSGSReturnCodes.DSGSNoError)
        return TransportReturnCodes.NoError;

      return TransportReturnCodes.Error;
    }

    /// <summary>
    /// Set the playback rate to 1.0 (normal)
    /// </summary>
    /// <returns>NoError if successful; Error otherwise</returns>
    TransportReturnCodes ITransport.Play()
    {
        // Normal play is Play at rate 1.0, subject to the same authentication check.
        if ( _authMgr.AuthenticationRunning)
            return TransportReturnCodes.Error;

        TransportReturnCodes ret = TransportReturnCodes.NoError;
        ret = this.Play(1.0);        
        return(ret);
    }

    /// <summary>
    /// With a sync manager, the graph always plays at 1.0 and the sync manager applies the
    /// requested rate: Play(4.0) sends 1.0 to the graph and 4.0 to the sync manager. Without one,
    /// the graph plays at the requested rate. Either way the refresh timer is stopped.
    /// </summary>
    public TransportReturnCodes Play(double Rate)
    {
        if (_authMgr.AuthenticationRunning)
            return TransportReturnCodes.Error;
      
      TransportReturnCodes ret = TransportReturnCodes.NoError;
      // special handling for multiple streams
      if (_syncMgr != null)
      {
          DSGSReturnCodes retVal = ((DSGSReturnCodes)(-1));
          if (_graphMgr is IIntegralTransport)
              retVal = (_graphMgr as IIntegralTransport).PlayAtRate(1.0);
        // The sync manager is told to play only after the graph starts successfully. Otherwise the
        // result stays NoError.
        if (retVal == DSGSReturnCodes.DSGSNoError && _syncMgr != null)
          ret = _syncMgr.Play(Rate);
      }
      else
      {
        ret = TransportReturnCodes.Error;

        DSGSReturnCodes retVal = ((DSGSReturnCodes)(-1));
        if (_graphMgr is IIntegralTransport)
            retVal = (_graphMgr as IIntegralTransport).PlayAtRate(Rate);

        if (retVal == DSGSReturnCodes.DSGSNoError)
          ret = TransportReturnCodes.NoError;
      }
      if (this.dispatchTimer_.IsEnabled == true)
      {
        this.dispatchTimer_.Stop();
      }
      return ret;
    }

        /// <summary>
        /// Starts the refresh timer when any Grandeye or Dragonfly stream is present, then pauses.
        /// Errors from the check are swallowed so the pause still happens.
        /// </summary>
        public TransportReturnCodes PauseWithRefresh()
        {
        //refresh if any Grandeye or Dragonfly cameras are present
        try
        {
            int numberOfGE = this.HowmanyGrandeyeStreamsPresent();
            int numberOfDragonfly = this.HowmanyDragonflyStreamsPresent();
            if ((numberOfGE > 0) || (numberOfDragonfly >0))
            {
                if (this.dispatchTimer_.IsEnabled == false)
                {
                    this.dispatchTimer_.Start();
                }
            }
        }
        catch (Exception)
        {
        }
       return(this.Pause());
    }

    /// <summary>
    /// With a sync manager, the graph must keep running, so a stopped graph is started at rate 1
    /// and the pause is left to the sync manager. Without one, the graph itself is paused.
    /// </summary>
    public TransportReturnCodes Pause()
    {        
      TransportReturnCodes ret = TransportReturnCodes.NoError;
      if (_syncMgr != null)
      {
        DSGSReturnCodes retVal = ((DSGSReturnCodes)(-1));

        if (_graphMgr is IIntegralTransport)
        {
          int IsRunning = 0;
          retVal = (_graphMgr as IIntegralTransport).IsRunning(out IsRunning);
          if (retVal == DSGSReturnCodes.DSGSNoError && IsRunning == 0)
          {
            retVal = (_graphMgr as IIntegralTransport).PlayAtRate(1);
          }
        }

        if (retVal == DSGSReturnCodes.DSGSNoError)
          ret = _syncMgr.Pause();

        else
          ret = TransportReturnCodes.Error;
      }
      else
      {
        DSGSReturnCodes retVal = ((DSGSReturnCodes)(-1));
        if (_graphMgr is IIntegralTransport)
            retVal = (_graphMgr as IIntegralTransport).Pause();
        if (retVal == DSGSReturnCodes.DSGSNoError)
          ret = TransportReturnCodes.NoError;

        else
          ret = TransportReturnCodes.Error;
      }

      return ret;
    }
    /// <summary>
    /// On each tick, the mouse PTZ state is re-sent to every fisheye stream.
    /// </summary>
    private void dispatchTimerOCGErefresh__Tick(object sender, System.EventArgs e)
    {
      //refresh the Grandeye and Dragonfly cameras
      this.RefreshGrandeyeStreamsPresent();
      this.RefreshDragonflyStreamsPresent();
      
    }

    /// <summary>
    /// Stops the graph and then the sync manager. When a sync manager exists, its result replaces
    /// the graph's. The refresh timer is stopped as well.
    /// </summary>
    TransportReturnCodes ITransport.Stop()
    {
        TransportReturnCodes ret = TransportReturnCodes.NoError;

        if (_graphMgr is IIntegralTransport)
        {
            DSGSReturnCodes retVal = (_graphMgr as IIntegralTransport).Stop();
            if (retVal == DSGSReturnCodes.DSGSNoError)
                ret = TransportReturnCodes.NoError;

            else
                ret = TransportReturnCodes.Error;
        }

        if (_syncMgr != null)
            ret = _syncMgr.Stop();


        // If we are currently exporting, exporting never stops, so force a new graph event
        // to attempt to stop playback.
        if (this.IsExporting && !_disposed)
        {
            // Bug 15064, ghost data when stoping data graph.
            if (!_disposed)
                DShowPlayer_OnNewGraphEvent(2);
        }

        if (this.dispatchTimer_.IsEnabled == true)
        {
          this.dispatchTimer_.Stop();
        }

      return ret;
    }

    /// <summary>
    /// The reverse and jump methods share one shape: refuse during authentication, stop the refresh
    /// timer, use the sync manager when present, otherwise call the graph and map its code to
    /// NoError or Error.
    /// </summary>
    public TransportReturnCodes PlayReverse()
    {
        if (_authMgr.AuthenticationRunning)
            return TransportReturnCodes.Error;
      if (this.dispatchTimer_.IsEnabled == true)
      {
        this.dispatchTimer_.Stop();
      }
      if (_syncMgr != null)
        return _syncMgr.PlayReverse();

      DSGSReturnCodes ret = ((DSGSReturnCodes)(-1));
      if (_graphMgr is IIntegralTransport)
        ret = (_graphMgr as IIntegralTransport).PlayReverse();

      if (ret == DSGSReturnCodes.DSGSNoError)
        return TransportReturnCodes.NoError;

      return TransportReturnCodes.Error;
    }

    public TransportReturnCodes PlayFastReverse()
    {
        if (_authMgr.AuthenticationRunning)
            return TransportReturnCodes.Error;
      if (this.dispatchTimer_.IsEnabled == true)
      {
        this.dispatchTimer_.Stop();
      }
      if (_syncMgr != null)
        return _syncMgr.PlayFastReverse();

      DSGSReturnCodes ret = ((DSGSReturnCodes)(-1));
      if (_graphMgr is IIntegralTransport)
        ret = (_graphMgr as IIntegralTransport).PlayFastReverse();

      if (ret == DSGSReturnCodes.DSGSNoError)
        return TransportReturnCodes.NoError;

      return TransportReturnCodes.Error;
    }

    public TransportReturnCodes PlayBOF()
    {
        if (_authMgr.AuthenticationRunning)
            return TransportReturnCodes.Error;
      if (this.dispatchTimer_.IsEnabled == true)
      {
        this.dispatchTimer_.Stop();
      }
      if (_syncMgr != null)
        return _syncMgr.PlayBOF();

        DSGSReturnCodes ret = ((DSGSReturnCodes)(-1));
        if (_graphMgr is IIntegralTransport)
            ret = (_graphMgr as IIntegralTransport).PlayBOF();

        if (ret == DSGSReturnCodes.DSGSNoError)
            return TransportReturnCodes.NoError;

        return TransportReturnCodes.Error;
    }

    public TransportReturnCodes PlayFastForward()
    {
        if (_authMgr.AuthenticationRunning)
            return TransportReturnCodes.Error;
      if (this.dispatchTimer_.IsEnabled == true)
      {
        this.dispatchTimer_.Stop();
      }
      if (_syncMgr != null)
        return _syncMgr.PlayFastForward();

      DSGSReturnCodes ret = ((DSGSReturnCodes)(-1));
      if (_graphMgr is IIntegralTransport)
        ret = (_graphMgr as IIntegralTransport).PlayFastForward();

      if (ret == DSGSReturnCodes.DSGSNoError)
        return TransportReturnCodes.NoError;

      return TransportReturnCodes.Error;
    }

    public TransportReturnCodes PlayEOF()
    {
        if (_authMgr.AuthenticationRunning)
            return TransportReturnCodes.Error;
      if (this.dispatchTimer_.IsEnabled == true)
      {
        this.dispatchTimer_.Stop();
      }
      if (_syncMgr != null)
        return _syncMgr.PlayEOF();

      DSGSReturnCodes ret = ((DSGSReturnCodes)(-1));
      if (_graphMgr is IIntegralTransport)
        ret = (_graphMgr as IIntegralTransport).PlayEOF();

      if (ret == DSGSReturnCodes.DSGSNoError)
        return TransportReturnCodes.NoError;

      return TransportReturnCodes.Error;
    }

    // Get the current playback rate
    public double Rate
    {
      // A graph without IIntegralTransport reports a rate of 0.0.
      get
      {
        if (_syncMgr != null)
          return _syncMgr.Rate;

        double rate = 0.0;
        if (_graphMgr is IIntegralTransport)
          (_graphMgr as IIntegralTransport).GetRate(out rate);

        return rate;
      }
    }

    /// <summary>
    /// False by default. When off, every stream needs the sync manager. It is also copied into each
    /// new sync manager.
    /// </summary>
    public bool EnableScrunchMode
    {
      get;
      set;
    }

    /// <summary>
    /// A non-zero running flag from the graph means running. A graph without the transport
    /// interface reports false.
    /// </summary>
    public bool IsRunning
    {
      get
      {
        if (_syncMgr != null)
        {
          return _syncMgr.IsRunning;
        }

        int ret = 0;

        if (_graphMgr is IIntegralTransport)
          (_graphMgr as IIntegralTransport).IsRunning(out ret);

        return Convert.ToBoolean(ret);
      }
    }

    /// <summary>
    /// Setting this on the graph throws on error. With neither a sync manager nor a transport
    /// interface it does nothing.
    /// </summary>
    public TimeSpan StopPosition
    {
      set
      {
        if (_syncMgr != null)
        {
          _syncMgr.StopPosition = value;
        }
        else if (_graphMgr is IIntegralTransport)
        {
          DSGSReturnCodes ret = (_graphMgr as IIntegralTransport).SetStopPosition(value.Ticks);

          if (ret != DSGSReturnCodes.DSGSNoError)
            throw new Exception("DShowPlayer error setting stop position");
        }
      }
    }

    public TimeSpan ConvertAbsoluteTimeToAdjustedTime(DateTime AbsTime)
    {
      TimeSpan ret = TimeSpan.Zero;

      if (_syncMgr != null)
      {
        ret = _syncMgr.ConvertAbsoluteTimeToAdjustedTime(AbsTime);
      }
      else
      {
        DSGSReturnCodes retVal = DSGSReturnCodes.DSGSNoError;

        if (_graphMgr is IIntegralTransport)
        {
          long timeSpanTime = 0;
          // The DateTime goes to the graph as a UTC FILETIME, and the adjusted result comes back
          // as TimeSpan ticks. Without a transport interface the result is TimeSpan.Zero.
          retVal = (_graphMgr as IIntegralTransport).ConvertAbsoluteTimeToAdjustedTime(AbsTime.ToFileTimeUtc(), out timeSpanTime);
          if (retVal != DSGSReturnCodes.DSGSNoError)
            throw new Exception("Error ConvertAbsoluteTimeToAdjustedTime");

          ret = TimeSpan.FromTicks(timeSpanTime);
        }
      }

      return ret;
    }

    /// <summary>
    /// This is the inverse of ConvertAbsoluteTimeToAdjustedTime. Without a sync manager or
    /// transport interface it returns DateTime.MinValue.
    /// </summary>
    public DateTime ConvertAdjustedTimeToAbsoluteTime(TimeSpan AdjustedTime)
    {
      DateTime ret = DateTime.MinValue;

      if (_syncMgr != null)
        {
            ret = _syncMgr.ConvertAdjustedTimeToAbsoluteTime(AdjustedTime);
        }
      else
      {
        DSGSReturnCodes retVal = DSGSReturnCodes.DSGSNoError;
        if (_graphMgr is IIntegralTransport)
        {
          long fileTime = 0;
          retVal = (_graphMgr as IIntegralTransport).ConvertAdjustedTimeToAbsoluteTime(AdjustedTime.Ticks, out fileTime);
          if (retVal != DSGSReturnCodes.DSGSNoError)
            throw new Exception("Error ConvertAdjustedTimeToAbsoluteTime.");

          ret = DateTime.FromFileTimeUtc(fileTime);
        }
      }

      return ret;
    }

    /// <summary>
    /// Stop reads this to decide whether it must post a graph event to end an export.
    /// </summary>
    public bool IsExporting
    {
      get
      {
        if (_syncMgr != null)
        {
          return _syncMgr.IsExporting;
        }

        int ret = 0;
        if (_graphMgr is IIntegralTransport)
          (_graphMgr as IIntegralTransport).IsExporting(out ret);

        return Convert.ToBoolean(ret);
      }
    }

    /// <summary>
    /// Unlike CurrentPosition, this lets the sync manager return its own code. The graph path
    /// throws on error and otherwise returns NoError.
    /// </summary>
    public TransportReturnCodes SetCurrentPositionFinal(TimeSpan currentPosition)
    {
      if (_syncMgr != null)
        return _syncMgr.SetCurrentPositionFinal(currentPosition);

      long position = currentPosition.Ticks;
      DSGSReturnCodes error = (_graphMgr as IIntegralTransport).SetCurrentPosition(position);

      if (error != DSGSReturnCodes.DSGSNoError)
        throw new Exception("Error setting current position.");

      return TransportReturnCodes.NoError;
    }

    /// <summary>
    /// Sample filtering is handled only by the graph, so both the getter and setter throw while a
    /// sync manager exists.
    /// </summary>
    public SampleTypes IncludedSamples
    {
      get
      {
        if (_syncMgr != null)
          throw new InvalidOperationException("IncludedSamples is not currently supported");

        return (SampleTypes)_graphMgr.SamplesIncluded;
      }
      set
      {
        if (_syncMgr != null)
          throw new InvalidOperationException("IncludedSamples is not currently supported");

        // None is rejected because it would select no samples at all.
        if (value == SampleTypes.None)
          throw new ArgumentException("IncludedSamples must be set to a valid sample type");

        _graphMgr.SamplesIncluded = (IncludedSamples)value;
      }
    }

    /// <summary>
    /// True only without a sync manager and with at least one video stream in the graph.
    /// </summary>
    public bool IsIncludedSamplesSupported
    {
      get
      {
        if (_syncMgr == null)
        {
          foreach (IStreamRenderInfo info in _streamsInGraph.Values)
          {
            if (info.Stream.Type == StreamType.Video)
            {
              return true;
            }
          }
        }
        return false;
      }
    }

    /// <summary>
    /// The graph stores this flag as an int, so true becomes 1 and false becomes 0.
    /// </summary>
    public bool SkipFramePlayback
    {
      get
      {
        return Convert.ToBoolean(_graphMgr.SkipFramePlayback);
      }

      set
      {
        _graphMgr.SkipFramePlayback = Convert.ToInt32(value);
      }
    }

    /// <summary>
    /// An info that is not in the graph is looked up as -1, and that -1 is passed to the graph as
    /// is.
    /// </summary>
    public int GetMinimumTimeBetweenSamples(IStreamRenderInfo info)
    {
      int StreamID = this.GetStreamIdFromStreamRenderInfo(info);
        return _graphMgr.get_InputMinimumTimeBetweenSamples(StreamID);
    }

    public void SetMinimumTimeBetweenSamples(IStreamRenderInfo info, int minimumTimeBetweenSamples)
    {
      int StreamID = this.GetStreamIdFromStreamRenderInfo(info);
        _graphMgr.set_InputMinimumTimeBetweenSamples(StreamID, minimumTimeBetweenSamples);
    }

    /// <summary>
    /// Always reports true, whether or not a sync manager is present.
    /// </summary>
    public bool IsSynchronized
    {
      get
      {
        return true;
      }
    }
    #endregion
  }
}
