namespace Integral.Archiving.Storage
{
    /// <summary>
    /// The kind of an archived stream, stored in the StreamType column of the Streams table. The
    /// values are the product's stream type numbers (ObraNia.Sources.StreamType, DSGraphSupport's
    /// StreamTypes): audio 1, video 4.
    /// </summary>
    public enum StreamType
    {
        Unknown = 0,
        Audio = 1,
        Video = 4
    }
}
