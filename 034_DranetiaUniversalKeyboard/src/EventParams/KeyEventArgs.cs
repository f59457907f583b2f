/*
 * Carries an integer key code and an optional integer value with a key event.
 */
using System;

namespace Dranetia.UniversalKeyboard.EventParams
{
    public class KeyEventArgs : EventArgs
    {
        public int UKey { get; set; }

        public int Value { get; set; }

        public KeyEventArgs(int uKey)
        {
            UKey = uKey;
            // Defaults to -1 when only the key code is supplied.
            Value = -1;
        }

        public KeyEventArgs(int uKey, int value)
        {
            UKey = uKey;
            Value = value;
        }
    }
}
