using System;
using System.Diagnostics;
using System.Timers;
using Debug = System.Diagnostics.Debug;
using Timer = System.Timers.Timer;

namespace ObraNia.Sources.Util
{
    /// <summary>
    /// A class used for debugging purposes that uses <see cref="Stopwatch"/> to record how long
    /// it takes a chunk of code to execute.
    /// </summary>
    /// <example>
    ///     <para>
    ///         Most commonly it will be used through a <c>using</c> block. The constructor
    ///         can optionally take a boolean flag that allows you to completely disable
    ///         any logging for a specific chunk of code.
    ///     </para>
    ///     <code>
    ///         using (new ActionTimer("some important body of work"))
    ///         {
    ///             // ... some work that is being optimized
    ///         }
    ///     </code>
    /// </example>
    public class ActionTimer : IDisposable
    {
        private readonly string _description;
        private readonly Stopwatch _stopwatch;
        /// <summary>
        /// The process-wide switch, combined with the per-instance flag. It can be reassigned at
        /// run time, but only timers created afterwards are affected.
        /// </summary>
        public static bool Enabled;
        private bool _enabled;

        static ActionTimer()
        {
            // Timing is on by default only under a debugger, or when the environment variable is
            // set to a non-empty value.
            Enabled = Debugger.IsAttached ||
                      !String.IsNullOrEmpty(Environment.GetEnvironmentVariable("SYRARO_ACTION_TIMER"));
        }

        /// <summary>
        /// Creates a timer with an automatic description and attempts to write the
        /// log entry to the Visual Studio Output window when the object is disposed.
        /// </summary>
        /// <param name="description">The description.</param>
        public ActionTimer(string description)
            : this(description, true)
        {
        }

        /// <summary>
        /// Creates a timer with an automatic description and attempts to write the
        /// log entry to the Visual Studio Output window when the object is disposed.
        /// </summary>
        /// <param name="description">The description.</param>
        /// <param name="enabled">Wether this action timer should be enabled or not.</param>
        public ActionTimer(string description, bool enabled)
        {
            // When disabled, no stopwatch is created and Dispose does nothing, so a disabled timer
            // costs almost nothing.
            _enabled = enabled && Enabled;

            if (!_enabled)
                return;
            _description = description;
            _stopwatch = new Stopwatch();
            _stopwatch.Start();
        }

        public void Dispose()
        {
            if (!_enabled)
                return;
            _stopwatch.Stop();
            // Written through Trace, so the entry also reaches trace listeners in builds without
            // DEBUG.
            Trace.WriteLine(String.Format("Completed action '{0}' in {1}ms", _description, _stopwatch.ElapsedMilliseconds));
        }
    }
}
