namespace ObraNia.Sources
{ 
    /// <summary>
    /// IExportOnlyProvider describes IStreams that are created with only export functionality.
    /// </summary>
    public interface IExportOnlyProvider
    {
        /// <summary>
        /// True when the stream was created for export only.
        /// </summary>
        bool IsExportOnly { get; set; }
    }
}
