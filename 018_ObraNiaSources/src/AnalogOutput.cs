using System;

namespace ObraNia.Sources
{
    /// <summary>
    /// One analog output of a recorder: the board (the video input device's number) and the
    /// output's one-based number on it.
    /// </summary>
    [Serializable]
    internal class AnalogOutput : IAnalogOutput
    {
        public int BoardNumber { get; set; }

        public int OutputNumber { get; set; }
    }
}
