namespace FileBurner
{
    /// <summary>
    /// The state a burner reports through GetError and ErrorOccurred. BURN_FINISHED (7) is not an
    /// error: the facade FileBurner reports it once a burn has completed without one.
    /// </summary>
    public enum Err
    {
        NO_ERROR = 0,
        OPTIONS_NOT_FULLY_SET = 1,
        NO_FILES_ADDED = 2,
        DEPS_NOT_INSTALLED = 3,
        COM_EXCEPTION = 4,
        INVALID_MEDIA = 5,
        DEFAULT_EXCEPTION = 6,
        BURN_FINISHED = 7,
        NOT_ENOUGH_SPACE = 8,
    }

    /// <summary>
    /// Raised with the error and a text describing it.
    /// </summary>
    public delegate void ErrHandler(object obj, Err err, string details);

    /// <summary>
    /// Raised with the percentage done.
    /// </summary>
    public delegate void ProgressChangedHandler(object obj, int percent);

    /// <summary>
    /// Raised with the percentage done and a status text to show.
    /// </summary>
    public delegate void ProgressChangedHandlerExt(object obj, int percent, string status);
}
