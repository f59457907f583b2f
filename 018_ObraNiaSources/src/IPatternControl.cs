namespace ObraNia.Sources
{
    /// <summary>
    /// Provides access to PTZ pattern control.
    /// </summary>
    public interface IPatternControl
    {
        /// <summary>
        /// Sets a pattern of camera movements for a specific camera.
        /// </summary>
        /// <param name="PatternNumber">
        /// An integer representing the camera preset number corresponding 
        /// to one of the pattern defines below PatternSet and PatternRun.
        /// </param>
        /// <param name="start">
        /// </param>
        /// <returns>
        /// One of the DSReturnCodes.
        /// </returns>
        int SetPattern(int PatternNumber, bool start);

        /// <summary>
        /// Starts or restarts a pattern of camera movements for a specific camera.
        /// </summary>
        /// <param name="PatternNumber">
        /// An integer representing the camera preset number corresponding 
        /// to one of the pattern defines below PatternSet and PatternRun.
        /// </param>
        /// <param name="start">
        /// </param>
        /// <returns>
        /// One of the DSReturnCodes.
        /// </returns>
        int CallPattern(int PatternNumber, bool start);

        /// <summary>
        /// Deletes a pattern of camera movements for a specific camera based on PatternNumber.
        /// </summary>
        /// <param name="PatternNumber">
        /// An integer representing the camera preset number corresponding 
        /// to one of the pattern defines below.
        /// </param>
        /// <returns></returns>
        int DeletePattern(int PatternNumber);
    }
}
