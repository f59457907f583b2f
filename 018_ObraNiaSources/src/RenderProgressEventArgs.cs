/*
 * Progress event data carrying only a percentage; user state is always null.
 */
using System.ComponentModel;

namespace ObraNia.Sources
{
    public class RenderProgressEventArgs : ProgressChangedEventArgs
    {
        public RenderProgressEventArgs(int progress) : base(progress, null)
        {}
    }
}
