/*
 * Carries integer pan and tilt values with an event; both stay settable after construction.
 */
using System;

namespace Dranetia.UniversalKeyboard.EventParams
{
    public class JoysticEventArgs : EventArgs
    {
        public int Pan { get; set; }
        public int Tilt { get; set; }

        public JoysticEventArgs(int pan, int tilt)
        {
            Pan = pan;
            Tilt = tilt;
        }
    }
}
