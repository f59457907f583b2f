using System;
using System.ComponentModel;

namespace Integral.Common
{
    /// <summary>
    /// Provides strongly .NET 2.0 compliant strongly typed version of the EventArgs parameter.
    /// </summary>
    [ImmutableObject(true)]
    public class EventArgs<T> : EventArgs
    {
        /// <summary>
        /// Set only in the constructor, so Value cannot change after the event is raised.
        /// </summary>
        readonly T _value;

        public EventArgs(T value)
        {
            _value = value;
        }

        public T Value
        {
            get { return _value; }
        }
    }
}
