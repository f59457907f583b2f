namespace ObraNia.Sources
{
    /// <summary>
    /// Unknown (0) is reported before a format has been negotiated.
    /// </summary>
    public enum ExportVideoFormat
    {
        Unknown = 0,
        XPA = 1,
        Indeo = 2,
        MPEG1 = 3,
        MPEG2 = 4,
        MPEG2DVD = 5,
        DV = 6,
        MJPEG = 7,
        Video1 = 8,
        MPEG4 = 9,
        H264 = 10,
        /// <summary>
        /// The client's own choice: an XPA export made into a self-playing program; never handed
        /// to the export engine.
        /// </summary>
        Exe = 11,
        // Formats of the export engine (DSGraphSupport).
        AVI = 12,
        PLAYBACK_XPA = 13,
        JPEG = 14,
        WINDOWS_MEDIA_VIDEO = 15
    }
}
