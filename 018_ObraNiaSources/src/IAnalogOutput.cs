namespace ObraNia.Sources
{
    /// <summary>
    /// Identifies one analog output. BoardNumber is counted from 1 and OutputNumber from 0.
    /// </summary>
    public interface IAnalogOutput
    {
        /// <summary>
        /// Gets the output board number, as 1 and 2 correspond to the identifying parameter of the method Analog Output methods.
        /// </summary>
        int BoardNumber { get; }
        /// <summary>
        /// Gets the output monitor number, as 0 and 1 correspond to the identifying parameter of the method Analog Output methods.
        /// </summary>
        int OutputNumber { get; }
    }
}
