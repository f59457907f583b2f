namespace ObraNia.Sources
{
    /// <summary>
    /// Provides support for retrieving and setting the configuration of a camera.
    /// </summary>
    public interface ICameraConfigurationService
    {
        /// <summary>
        /// Read returns a snapshot of the settings, and Save reports success as a bool.
        /// </summary>
        ICameraConfiguration Read();

        bool Save(ICameraConfiguration configuration);
    }
}
