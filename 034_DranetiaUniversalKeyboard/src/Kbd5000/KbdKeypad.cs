/*
 * Turns the keypad's HID reports into key events. Digit buttons build a number string in
 * LastKeyNum, and command buttons raise a key-push event carrying their own code and that number
 * parsed as an Int32. An all-released report raises a release for the last command pushed.
 * LastKeyNum and LastKeyPushed are inherited from KbdBase rather than declared here.
 */
using Dranetia.UniversalKeyboard.Win32;
using System;
using KbdControls = Dranetia.UniversalKeyboard.Kbd5000.Kbd5000.KbdControls;

namespace Dranetia.UniversalKeyboard.Kbd5000
{
    /// <summary>
    /// KbdKeypad holds HID information for the KBD5000 keypad device
    /// </summary>
    internal class KbdKeypad : KbdBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public KbdKeypad() : base()
        {
        }

        /// <summary>
        /// Fires when keypad device is removed
        /// </summary>
        protected override void HandleDeviceUnplugged()
        {
        }

        /// <summary>
        /// Handles incoming requests from the device
        /// </summary>
        /// <param name="inputReport">The input report sent from the device</param>
        protected override void HandleAcquiredData(InputReport inputReport)
        {
            // The first four bytes of Keys are read as one Int32 flag value, which
            // HandleButtonPress matches against the button enumeration.
            KbdInputReport report = (inputReport as KbdInputReport);

            //Handle buttons
            Int32 buttonValue = BitConverter.ToInt32(report.ReportData.d.Keys, 0);

            //Handle button press
            HandleButtonPress(buttonValue);
        }

        /// <summary>
        /// used to provide 0 as first press, keys not 0 start with a value even if no other keys are pressed
        /// </summary>
        private void CheckLastKeyNum()
        {
            // A NEG_ONE value is replaced by "0" before a digit is appended, so pressing 3 first
            // yields "03", which Int32.Parse later reads as 3.
            if (LastKeyNum == NEG_ONE)
            {
                LastKeyNum = "0";
            }
        }

        /// <summary>
        /// Handles KBD button input
        /// </summary>
        /// <param name="keyValue">The 24bit flag for keys following HID 3-byte keys</param>
        private void HandleButtonPress(Int32 keyValue)
        {
            // A value that matches no case below raises nothing and leaves LastKeyNum and
            // LastKeyPushed unchanged.
            Kbd5000.KbdControls.KbdButtons keyCode = (Kbd5000.KbdControls.KbdButtons)keyValue;

            switch (keyCode)
            {
                case KbdControls.KbdButtons.Key1:
                case KbdControls.KbdButtons.Key2:
                case KbdControls.KbdButtons.Key3:
                case KbdControls.KbdButtons.Key4:
                case KbdControls.KbdButtons.Key5:
                case KbdControls.KbdButtons.Key6:
                case KbdControls.KbdButtons.Key7:
                case KbdControls.KbdButtons.Key8:
                case KbdControls.KbdButtons.Key9:
                    // The loop finds the i at which shifting right leaves exactly 1, which is the
                    // highest set bit, and appends i + 1. For a value of 4 that is i = 2, so the
                    // digit 3 is appended.
                    for (int i = 0; i < 11; i++)
                    {
                        if ((Int32)keyCode >> i == 1)
                        {
                            CheckLastKeyNum();
                            // This is string concatenation, so digits accumulate in press order:
                            // "03" followed by 5 gives "035".
                            LastKeyNum = LastKeyNum + (i + 1);
                        }
                    }
                    break;
                // Zero is appended the same way, so pressing 0 first gives "00".
                case KbdControls.KbdButtons.Key0:
                    CheckLastKeyNum();
                    LastKeyNum = LastKeyNum + Convert.ToString(0);
                    break;
                // Each command key sends the digits entered so far with its code. It records the
                // code so the next all-released report can raise the matching release.
                case KbdControls.KbdButtons.Cam:
                    Raise(KeyPushEvnt, new EventParams.KeyEventArgs(199, Int32.Parse(LastKeyNum)));
                    LastKeyPushed = 199;
                    break;
                case KbdControls.KbdButtons.L1x1:
                    Raise(KeyPushEvnt, new EventParams.KeyEventArgs(185, Int32.Parse(LastKeyNum)));
                    LastKeyPushed = 185;
                    break;
                case KbdControls.KbdButtons.L2x2:
                    Raise(KeyPushEvnt, new EventParams.KeyEventArgs(186, Int32.Parse(LastKeyNum)));
                    LastKeyPushed = 186;
                    break;
                case KbdControls.KbdButtons.L3x3:
                    Raise(KeyPushEvnt, new EventParams.KeyEventArgs(187, Int32.Parse(LastKeyNum)));
                    LastKeyPushed = 187;
                    break;
                case KbdControls.KbdButtons.L4x4:
                    Raise(KeyPushEvnt, new EventParams.KeyEventArgs(188, Int32.Parse(LastKeyNum)));
                    LastKeyPushed = 188;
                    break;
                case KbdControls.KbdButtons.Mon:
                    Raise(KeyPushEvnt, new EventParams.KeyEventArgs(198, Int32.Parse(LastKeyNum)));
                    LastKeyPushed = 198;
                    break;
                case KbdControls.KbdButtons.None:
                    // The release fires once, because LastKeyPushed then drops to 0 and repeated
                    // empty reports skip it. Digit presses never set LastKeyPushed.
                    if (LastKeyPushed != Int32.Parse("0"))
                    {
                        Raise(KeyReleaseEvnt, new EventParams.KeyEventArgs(LastKeyPushed));
                        LastKeyPushed = Int32.Parse("0");
                    }
                    break;
            }
        }
    }
}
