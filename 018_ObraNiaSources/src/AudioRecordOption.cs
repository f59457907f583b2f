namespace ObraNia.Sources
{
    /// <summary>
    /// Options that determine when a camera records audio.
    /// </summary>
    public enum AudioRecordOption
    {
        /// <summary>
        /// The weekday and weekend values are distinct bits.
        /// </summary>
        AudioRecord_Off = 0,
        AudioRecord_OnAlways = 1,
        AudioRecord_OnWeekday = 2,
        AudioRecord_OnWeekend = 4
    }
}
