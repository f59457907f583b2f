namespace Integral.Common.Persistence
{
    /// <summary>
    /// Keys of the client's context managers.
    /// </summary>
    public static class Constants
    {
        public const string CONTEXT_SECONDARY = "CONTEXT_SECONDARY";
        public const string CONTEXT_OUTPUT = "CONTEXT_OUTPUT";
    }
}
