/*
 * Exception that gathers the outcome of rendering several streams: per-stream successes and
 * RenderException failures, recorded one at a time or merged in from another instance. Both lists
 * are created only on first use and read back as array copies, empty when nothing was recorded.
 * ToString reports the two counts followed by the text of each failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ObraNia.Sources
{
    public class RenderRangeException : Exception
    {
        List<RenderException> _failures;
        List<IStreamRenderInfo> _successes;

        /// <summary>
        /// No message is set; the outcome is carried by Successes, Failures and ToString.
        /// </summary>
        internal RenderRangeException()
        {}

        public IStreamRenderInfo[] Successes 
        { 
            get 
            {
                if (_successes == null) return new IStreamRenderInfo[0];
                else return _successes.ToArray();
            } 
        }
        public RenderException[] Failures
        { 
            get 
            {
                if (_failures == null) return new RenderException[0];
                else return _failures.ToArray();
            } 
        }

        internal void AddSuccess(IStreamRenderInfo info)
        {
            if (_successes == null) _successes = new List<IStreamRenderInfo>();
            _successes.Add(info);
        }
        internal void AddFailure( RenderException exception )
        {
            if (_failures == null) _failures = new List<RenderException>();
            _failures.Add(exception);
        }
        /// <summary>
        /// Appends the other instance's failures and successes after those already held, keeping
        /// their order; a null argument changes nothing.
        /// </summary>
        internal void Add(RenderRangeException exception)
        {
            if (exception != null)
            {
                if (exception._failures != null)
                {
                    foreach (RenderException re in exception._failures)
                        AddFailure(re);
                }
                if (exception._successes != null)
                {
                    foreach (IStreamRenderInfo info in exception._successes)
                        AddSuccess(info);
                }
            }
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            // For 2 successes and 1 failure the first line reads "RenderRangeException: 2
            // successes 1 failures", then one line per failure.
            builder.AppendFormat("RenderRangeException: {0} successes {1} failures", Successes.Length, Failures.Length);
            builder.AppendLine();
            foreach (RenderException re in Failures)
            {
                builder.AppendLine(re.ToString());
            }
            return builder.ToString();
        }
    }
}
