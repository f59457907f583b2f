using System.Collections.Generic;
using System.Drawing;

namespace ObraNia.Sources
{
    /// <summary>
    /// The interface that is exposed on stream objects for export activity. 
    /// This interface is unavailable by default and is only exposed by calling IStream.CreateDestination. 
    /// Typically the pointer to the IExport remains valid until the 
    /// stream is unexported but this behavior is dependent on the implementation of the IStream object.
    /// </summary>
    /// <seealso cref="IStream.CreateDestination"/>
    public interface IExport
    {
        /// <summary>
        /// Occurs when an asynchronous export is complete.
        /// </summary>
        event ExportCompleteEventHandler ExportComplete;

        /// <summary>
        /// The file name to use for the next synchronous or asynchronous export. Clears immediately when an export is complete
        /// and must be reset for each export. If IStream.SourceFileName is empty and this is also unset, IStreamPlayer.ExportToAVI 
        /// and IStreamPlayer.ExportToJPEG will fail because it cannot automatically determine the default file name.
        /// </summary>
        string ExportFileName { get; set; }

        /// <summary>
        /// Get the format of the export which has been negotiated with the streaming device. If you export a stream for which you have not yet
        /// called IStreamPlayer.Render, ExportFileVideoFormat will return ExportVideoFormat_Unknown unless an export is already in progress (in which 
        /// case it returns the file format being exported). If you export a stream and later render it, you must call UnexportAllStreams on the 
        /// associated IStreamPlayer to enable a subsequent export.
        /// </summary>
        ExportVideoFormat ExportFileVideoFormat { get; set; }

        /// <summary>
        /// Exports the specified stream to a file on an asynchronous thread.
        /// </summary>
        /// <param name="stream">The stream to export.</param>
        /// <param name="RenderDestination">An object pointing to the file to which to export the video.</param>
        /// <returns>Information about the export stream.</returns>
        /// <seealso cref="IStreamPlayer.Stop"/>
        /// <seealso cref="IStreamPlayer.Pause"/>
        /// <seealso cref="IStreamPlayer.Start"/>
        /// <seealso cref="IStreamPlayer.Resume"/>
        IStreamRenderInfo Export(IStream stream, object RenderDestination);

        /// <summary>
        /// Exports the specified stream to a file on an asynchronous thread with the additional parameters passed in.
        /// </summary>
        /// <param name="stream">The stream to export.</param>
        /// <param name="parameters">An array of name/value pairs used to export the stream.</param>
        /// <returns>Information about the export stream.</returns>
        /// <seealso cref="IStreamPlayer.Stop"/>
        /// <seealso cref="IStreamPlayer.Pause"/>
        /// <seealso cref="IStreamPlayer.Start"/>
        /// <seealso cref="IStreamPlayer.Resume"/>
        IStreamRenderInfo Export(IStream stream, params KeyValuePair<string, object>[] parameters);

        /// <summary>
        /// Unexports a stream that was not rendered so that a new IStream.CreateDestination or IStreamPlayer.Export can occur with this stream.
        /// </summary>
        void UnexportAllStreams();

        /// <summary>
        /// Determines if a given stream is supported for an export and returns TRUE or FALSE accordingly.
        /// </summary>
        /// <param name="stream">The stream to check for export.</param>
        /// <returns>TRUE if the stream can be exported, FALSE if it cannot be exported.</returns>
        bool IsExportSupported(IStream stream);

        /// <summary>
        /// Gets or sets the export quality on a continuum from 1 to 100.
        /// </summary>
        int ExportQuality { get; set; }

        /// <summary>
        /// Gets or sets the resolution of images that to use when saving during an export.
        /// </summary>
        Size ExportResolution { get; set; }

        /// <summary>
        /// Gets or sets the set frame rate of the export stream.
        /// </summary>
        double SetExportFramRate { get; set; }

        /// <summary>
        /// Gets or sets the multiplex layout of the export stream.
        /// </summary>
        LayoutFormat ExportLayout { get; set; }

        /// <summary>
        /// Gets the supported export formats.
        /// </summary>
        /// <param name="ExportFormats">The export formats available.</param>
        /// <param name="ExportFormatStrings">The export format strings available.</param>
        void GetSupportedExportFormats(out ExportVideoFormat[] ExportFormats, out string[] ExportFormatStrings);

        /// <summary>
        /// Gets the maximum number of destinations for the given media and stream types.
        /// </summary>
        /// <param name="format">The format to get the total valid streams for.</param>
        /// <param name="streamtype">The stream type to get the total valid streams for.</param>
        /// <returns>The total number of destinations for the given format and stream.</returns>
        int GetMaxExportStreamsSupported(ExportVideoFormat format, StreamType streamtype);
    }

}
