using System;
using System.Collections.Generic;
using ObraNia.Sources.Properties;

namespace ObraNia.Sources
{
    /// <summary>
    /// SampleTime is decimal; vtExtendedData carries format-specific extra data.
    /// </summary>
    public delegate void NewSampleDelegate(int ChannelType, int SampleNumber, int SampleSize, decimal SampleTime, object vtExtendedData);

    public interface IStreamPlayer
    {
        ITransport Transport { get; }
        IExport Export { get; }
        ISmartSearch SmartSearch { get; }
        ISmartSearchData SmartSearchData { get; }
        ISampleAuthentication SampleAuthentication { get; }
        IStreamVideoFormat StreamVideoFormat { get;  }
        IStreamPlayerQuality Quality { get; }
        IStreamRenderInfo Render(IStream stream, RenderParameter parameter);
        /// <summary>
        /// Streams and parameters are paired in order, so both sequences must line up.
        /// </summary>
        StreamRenderInfoCollection Render(IEnumerable<IStream> streams, IEnumerable<RenderParameter> parameters);
        void Unrender(IStreamRenderInfo info);
        void Unrender(IEnumerable<IStreamRenderInfo> infos);
        /// <summary>
        /// Handlers are registered per StreamID and must be removed with the same delegate
        /// instance.
        /// </summary>
        void AddNewSampleHandler(int StreamID, NewSampleDelegate del);
        void RemoveNewSampleHandler(int StreamID, NewSampleDelegate del);

        event EventHandler VideoSizeChanged;
        event EventHandler PlaybackComplete;
    }

    public interface IStreamRenderInfo
    {
        IStream Stream { get; }
        object RenderDestination { get; }
        KeyValuePair<string, object>[] RenderParameters { get; }
        /// <summary>
        /// After Unrender this object no longer receives samples.
        /// </summary>
        void Unrender();
        event NewSampleDelegate NewSampleReceived;
        event EventHandler VideoSizeChanged;
        bool IsPaused { get; set; }
        IVideoOverlay VideoOverlay { get; }
        IPTZControl PTZControl { get; }
        int InputSampleQuality { get; set; }
        int InputMinimumTimeBetweenSamples { get; set; }
        ISource Source { get; }
        VideoOverlayItems DataCountItems { get; }
        /// <summary>
        /// Resets the counters named in items as of resetTime; DataCountItems gives the counters
        /// that are active.
        /// </summary>
        void ResetCount(VideoOverlayItems items, DateTime resetTime);

        // Properties copied over from IClient.IStream (may be obsolete)
        bool IsGrandeyeCamera { get; set; }
        /// <summary>
        /// PTZ values here are raw integers with no units defined in this interface.
        /// </summary>
        bool IsDragonflyCamera { get; set; }
        int Pan { get; set; }
        int Tilt { get; set; }
        int Zoom { get; set; }
        int ValidPtz { get; set; }
        int UniqueId { get; set; }
        int StreamNumber { get; set; }
    };

    /// <summary>
    /// Format queries take the render info because aspect ratio and deinterlacing differ per
    /// rendered stream.
    /// </summary>
    public interface IStreamVideoFormat
    {
        double GetAspectRatio(IStreamRenderInfo renderInfo);
        bool GetDeinterlaceRequired(IStreamRenderInfo renderInfo);

        int SampleCountBySampleType(IStreamRenderInfo renderInfo, SampleTypes sampleTypes);
    }

    /// <summary>
    /// Allows Tour control of a StreamRenderInfo object.
    /// </summary>
    public interface ITourControl
    {
        /// <summary>
        /// Turns a tour on for a particular stream show frames 
        /// until TourOff is called.
        /// </summary>
        /// <returns>
        /// 1 on success; 0 if an error occurs.
        /// </returns>
        int TourOn();

        /// <summary>
        /// Turns a tour off nfor a particular stream.
        /// </summary>
        /// <param name="seconds">
        /// The number of seconds to continue the tour.
        /// </param>
        /// <remarks>
        /// <para>
        /// When seconds is set to zero, the tour will end
        /// immediately after the current sample is shown. 
        /// </para>
        /// 
        /// <para>
        /// Each time TourOff is called, the 
        /// seconds to tour count is incremented based
        /// on seconds.  Therefore to allow a tour to show 6 images
        /// for a particular stream, of which each image takes
        /// 2 secs to show, one would just the TourOn method
        /// once, and the TourOff method 6 times with seconds set 
        /// to 2 each time before calling TourOn again.
        /// </para>
        /// </remarks>
        /// <returns>
        /// 1 on success; 0 otherwise.
        /// </returns>
        int TourOff(int seconds);
    }

}
