namespace ObraNia.Sources
{
    /// <summary>
    /// Represents as experted interface on an ISource interface which grants access to synchronized embedded files
    /// </summary>
    public interface IFile : ISeekableSource, ISource, IExport, ISmartSearch, ISmartSearchData, ISampleAuthentication, IStreamPlayerQuality, ITransport
    {
        /// <summary>
        /// Gets or sets the file name. May be null.
        /// </summary>
        string FileName { get; set; }
    }
}
