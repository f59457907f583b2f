using System;
using GardaRia.ServiceReferences.TD;

namespace ObraNia.Sources;

/// <remarks>
/// This class does not dispose of the source.  This is because this class is generally initialized with a source.  
/// If the source is shared, you will not want the source disposed.  If the source is only used by this object, 
/// then you should implement proper dispose chaining to clean up the source when this object is disposed.
/// 
/// See the dispose of <see cref="SeekableDataVideoOverlayRenderHelper"/> for an example
/// </remarks>
internal abstract class EventingDataProvider : IInternalStreamPlayer, IDisposable
{
    /// <summary>
    /// Set by Render and cleared by Dispose(true).
    /// </summary>
    private IStreamRenderInfo _info;            //Stream info describing this object

    /// <summary>
    /// Initializes a new instance of the <see cref="EventingDataProvider"/> class.
    /// </summary>
    /// <param name="channel">The Channel that we are going to work with to provide eventing</param>
    protected EventingDataProvider(IDataChannel channel, RenderParameter parameter)
    {
        // The channel is only checked for null; the stream is later read from the render info.
        if (channel == null)
        {
            throw new ArgumentNullException("channel");
        }

    }

    /// <summary>
    /// Render the object to its output source
    /// </summary>
    /// <param name="info">Information about how to control the rendering of the object</param>
    public void Render(IStreamRenderInfo info)
    {
        if (info == null)
        {
            throw new ArgumentNullException("info");
        }

        _info = info;
        // The render info is stored before OnRender so that overrides can already use
        // RenderDestination and DataChannel.
        OnRender(info);

        StreamRenderInfo internalInfo = info as StreamRenderInfo;
        // Assumes the concrete StreamRenderInfo type; any other IStreamRenderInfo throws
        // NullReferenceException here.
        internalInfo.IsRendered = true;
    }

    /// <summary>
    /// Un-Render the object from its output source
    /// </summary>
    /// <param name="info">Information about how to control the rendering of the object</param>
    public void Unrender(IStreamRenderInfo info)
    {
        OnUnrender(info);
        // Unrendering also disposes this provider, so it cannot be rendered again afterwards.
        Dispose();

        StreamRenderInfo internalInfo = info as StreamRenderInfo;
        internalInfo.IsRendered = false;
    }

    /// <summary>
    /// Start the provider
    /// </summary>
    public virtual void Start() { }

    public virtual void Stop() { }

    /// <summary>
    /// Overridden to have the API return a time representing the current time so TimeUpdate events will be thrown
    /// by the API on a regular basis.
    /// </summary>
    public DateTime AbsolutePosition
    {
        // Always returns the current time, so position polling keeps producing time updates.
        get { return DateTime.UtcNow; }
    }

    protected IStreamRenderInfo RenderInfo
    {
        get { return _info; }
    }

    protected IDataChannel DataChannel
    {
        get
        {
            if (_info == null)
            {
                return null;
            }

            return _info.Stream as IDataChannel;
        }
    }

    /// <summary>
    /// Get an objects (or it's parameter) render destination
    /// </summary>
    protected object RenderDestination
    {
        get
        {
            if (_info != null)
            {
                if (_info.VideoOverlay != null)
                {
                    return _info.VideoOverlay;
                }
                else
                {
                    return _info.RenderDestination;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Render the object
    /// </summary>
    /// <param name="info">Information about how to control the rendering of the object</param>
    protected virtual void OnRender(IStreamRenderInfo info) { }

    /// <summary>
    /// Un-Render the object
    /// </summary>
    /// <param name="info">Information about how to control the rendering of the object</param>
    protected virtual void OnUnrender(IStreamRenderInfo info) { }

    #region IDisposable Members
    /// <summary>
    /// Dispose of the EventingDataProvider
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Overridable Dispose method for cleanup
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            _info = null;
        }
    }
    #endregion
}
