namespace ObraNia.Sources
{
    /// <summary>
    /// Only for cameras that have auto home. Both calls return DSReturnCodes values.
    /// </summary>
    public interface IPTZStartStop
    {
        /// <summary>
        /// Turns PTZ to on for cameras that have auto home.
        /// </summary>
        /// <returns>
        /// One of the DSReturnCodes.
        /// </returns>
        int StartPtz();
        /// <summary>
        /// Turns PTZ to off for cameras that have auto home.
        /// </summary>
        /// <returns>
        /// One of the DSReturnCodes.
        /// </returns>
        int StopPtz();
    }
}
