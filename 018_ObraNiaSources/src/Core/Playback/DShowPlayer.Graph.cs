using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Threading;
using DSGraphSupport;

namespace ObraNia.Sources
{
  /// <summary>
  /// The rest of DShowPlayer: making its graph and tearing it down, and the sample handlers.
  /// </summary>
  internal sealed partial class DShowPlayer
  {
    /// <summary>
    /// How often, while paused, the Grandeye and Dragonfly views are kept alive.
    /// </summary>
    static readonly TimeSpan PauseRefreshInterval = TimeSpan.FromSeconds(1);

    public DShowPlayer()
    {
      _streamsInGraph = new Dictionary<int, IStreamRenderInfo>();
      _streamsAddedForExport = new List<int>();
      NewSampleHandlers = new Dictionary<int, List<NewSampleDelegate>>();
      currentLiveGEstream_ = -1;
      currentLiveDragonflyStream_ = -1;

      _graphMgr = new CGenericGraphManagerClass();
      _IGenericGraphManagerEvents_Event events = (_IGenericGraphManagerEvents_Event)_graphMgr;
      events.OnNewSample += DShowPlayer_OnNewSample;
      events.OnNewSample += DShowPlayer_OnStreamSample;
      events.OnNewGraphEvent += DShowPlayer_OnNewGraphEvent;
      events.OnNewTDSample += DShowPlayer_OnNewTDSample;

      _authMgr = new AuthenticationManager();

      dispatchTimer_ = new DispatcherTimer();
      dispatchTimer_.Interval = PauseRefreshInterval;
      dispatchTimer_.Tick += dispatchTimerOCGErefresh__Tick;
    }

    /// <summary>
    /// Adds a handler for the samples the graph draws of stream <paramref name="StreamID"/>.
    /// </summary>
    public void AddNewSampleHandler(int StreamID, NewSampleDelegate del)
    {
      lock (NewSampleHandlers)
      {
        List<NewSampleDelegate> handlers;
        if (!NewSampleHandlers.TryGetValue(StreamID, out handlers))
          NewSampleHandlers.Add(StreamID, handlers = new List<NewSampleDelegate>());
        handlers.Add(del);
      }
    }

    public void RemoveNewSampleHandler(int StreamID, NewSampleDelegate del)
    {
      lock (NewSampleHandlers)
      {
        List<NewSampleDelegate> handlers;
        if (NewSampleHandlers.TryGetValue(StreamID, out handlers) && handlers.Remove(del) && handlers.Count == 0)
          NewSampleHandlers.Remove(StreamID);
      }
    }

    /// <summary>
    /// A sample drawn by the graph also goes to the render info of its stream.
    /// </summary>
    void DShowPlayer_OnStreamSample(int StreamID, int ChannelType, int SampleNumber, int SampleSize, decimal SampleTime, object vtExtendedData)
    {
      StreamRenderInfo sri = GetStreamRenderInfoFromStreamId(StreamID);
      if (sri != null)
        sri.OnNewSample(ChannelType, SampleNumber, SampleSize, SampleTime, vtExtendedData);
    }

    /// <summary>
    /// Takes every stream out of the graph, then lets the graph go.
    /// </summary>
    void Dispose(bool disposing)
    {
      if (_disposed)
        return;

      if (disposing)
      {
        if (SmartSearchProgressThread != null && SmartSearchProgressThread.IsAlive)
          SmartSearchCancel();

        if (_streamsAddedForExport.Count > 0)
          UnexportAllStreams();
        foreach (IStreamRenderInfo info in new List<IStreamRenderInfo>(_streamsInGraph.Values))
          Unrender(info);

        DisposeSyncManager();
        dispatchTimer_.Stop();
        _authMgr.Dispose();
      }

      _IGenericGraphManagerEvents_Event events = (_IGenericGraphManagerEvents_Event)_graphMgr;
      events.OnNewSample -= DShowPlayer_OnNewSample;
      events.OnNewSample -= DShowPlayer_OnStreamSample;
      events.OnNewGraphEvent -= DShowPlayer_OnNewGraphEvent;
      events.OnNewTDSample -= DShowPlayer_OnNewTDSample;
      Marshal.FinalReleaseComObject(_graphMgr);
      _graphMgr = null;

      _disposed = true;
    }
  }
}
