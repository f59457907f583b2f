using System;
using System.Collections.Generic;

namespace ObraNia.Sources
{
    /// <summary>
    /// Routes cameras to analog outputs and monitors. Board, output and input numbering follows the
    /// method comments below.
    /// </summary>
    public interface IAnalog
    {
        /// <summary>
        /// Sets the value on a specified output.
        /// </summary>
        /// <param name="board">The analog board.</param>
        /// <param name="output">The output, 0 for a 2x2 board, 1 and 2 (left and right) for a 4x4 board, 1-4
        /// for an 8x8 board.</param>
        /// <param name="input">The input, the camera to view, 0-3 for each quadrant of the board.</param>
        void SetOutput1x1(short board, short output, short input);

        /// <summary>
        /// Sets the board output for the video wall.
        /// </summary>
        /// <param name="board">The analog board.</param>
        /// <param name="layout">The layout constant.</param>
        /// <param name="cams">The cameras to view.</param>
        void SetMultiLayout(short board, short layout, object cams);

        /// <summary>
        /// Sets the output of multiple viewing monitors based on the specified layout.
        /// </summary>
        /// <param name="board">The analog board.</param>
        /// <param name="monitor">The monitor in which to show the specified layout.</param>
        /// <param name="layout">The layout constant.</param>
        /// <param name="cams">The cameras to view.</param>
        void SetMultiLayout(short board, short monitor, short layout, object cams);

        /// <summary>
        /// Indicates if the analog board is actually an analog capture card pair.
        /// </summary>
        bool HasAnalogOutputs { get; }

        /// <summary>
        /// Gets a list of outputs.
        /// </summary>
        [Obsolete("Use AnalogOutputs instead.")]
        System.Collections.Generic.List<bool> OutputValues { get; }

        /// <summary>
        /// Gets a list of <see cref="IAnalogOutput">analog outputs</see>
        /// </summary>
        System.Collections.Generic.List<IAnalogOutput> AnalogOutputs { get; }
    }
}
