namespace Integral.Archiving.Storage
{
    /// <summary>
    /// The kind of an archive source, stored in the SourceType column of the Sources table. Only
    /// recorder sources are read back by Archive.GetSource and Archive.GetSources.
    /// </summary>
    public enum SourceType
    {
        Unknown = 0,
        Recorder = 1
    }
}
