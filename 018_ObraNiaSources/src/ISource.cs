using System;

namespace ObraNia.Sources
{
    /// <summary>
    /// Parent and Generation place a stream in a derivation chain; MultiStreamIds apply only when
    /// IsMultiStream is true.
    /// </summary>
    public interface IStream : IServiceProvider
    {
        ISource Source { get; set; }        
        
        StreamType Type { get; }

        string Name { get; set; }
        int Number { get; set; }
        IStream Parent { get; }
        int Generation { get; }
        bool IsMultiStream { get; set; }
        int[] MultiStreamIds { get; set; }
        /// <summary>
        /// Passing only a destination renders with default parameters.
        /// </summary>
        IStreamRenderInfo Render(object destination);
        IStreamRenderInfo Render(RenderParameter parameter);
        IStreamRenderInfo Render(RenderParameter parameter, IStreamPlayer player);
        event RenderProgressEventHandler RenderProgress;
        event RenderCompleteEventHandler RenderComplete;
    }

    /// <remarks>
    /// This type is meant to appear as a base class to other source types such as 
    /// IDsdvrFile, and IDsdvrRemote.  Because this type is effectively a catchall
    /// integral interface. It serves to prevent namespace conflicts when 
    /// writing programs using the client interfaces.  In this way, it is much 
    /// like the System.Object interface in the CLR.
    /// </remarks>
    public interface ISource
    {
        /// <summary>
        /// Name is settable; Type shows whether the source is live, file, search or data.
        /// </summary>
        string Name { get; set; }
        SourceType Type { get; }

        StreamCollection Streams { get; }
        CameraCollection Cameras { get; }
        AudioChannelCollection AudioChannels { get; }
        DataChannelCollection DataChannels { get; }

        /// <summary>
        /// Player used when Render is called without one.
        /// </summary>
        IStreamPlayer GetDefaultStreamPlayer();

        void Refresh();
    }
}
