/*
 * Carries one LocalHardware item as an event's payload.
 */
using System;

namespace Dranetia {
    public class LocalHardwareArgs : EventArgs {
        public LocalHardware Hardware { get; set; }
    }
}
