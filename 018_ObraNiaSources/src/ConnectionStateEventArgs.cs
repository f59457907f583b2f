using System;

namespace ObraNia.Sources
{
    /// <summary>
    /// Event Argument for events that need to communicate the ConnctionState for the event
    /// </summary>
    class ConnectionStateEventArgs : EventArgs
    {
        /// <summary>
        /// Gets/Sets the connection state for the event
        /// </summary>
        public ConnectionState ConnectionState { get; set; }

        /// <summary>
        /// Constructor for the EventArgs
        /// </summary>
        /// <param name="state">Resulting connection state</param>
        public ConnectionStateEventArgs(ConnectionState state)
        {
            // Holds the state exactly as passed in; nothing is validated, so the handler sees
            // whatever the raiser reported.
            this.ConnectionState = state;
        }
    }
}
