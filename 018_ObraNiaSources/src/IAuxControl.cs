namespace ObraNia.Sources
{
    /// <summary>
    /// Provides constant values representing the input and output
    /// relays (AUXs) on the keyboard.
    /// </summary>
    public interface IAuxControl
    {
        /// <summary>
        /// Turns auxiliary relay on.
        /// </summary>
        /// <param name="AuxNumber">
        /// An integer representing the relay number. You can use one of the constants in this class.
        /// </param>
        /// <returns>
        /// One of the DSReturnCodes.
        /// </returns>
        int AuxOn(int AuxNumber);

        /// <summary>
        /// Turns auxiliary relay off.
        /// </summary>
        /// <param name="AuxNumber">
        /// An integer representing the relay number.  You can use one of the constants in this class.
        /// </param>
        /// <returns>
        /// One of the DSReturnCodes.
        /// </returns>
        int AuxOff(int AuxNumber);
    }
}
