using System;
using Dranetia.UniversalKeyboard.Win32;
using KbdControls = Dranetia.UniversalKeyboard.Kbd5000.Kbd5000.KbdControls;

namespace Dranetia.UniversalKeyboard.Kbd5000
{
    /// <summary>
    /// KbdJog holds HID information for the KBD5000 jog device
    /// </summary>
    internal class KbdJog : KbdBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public KbdJog()
            : base()
        {
        }

        /// <summary>
        /// Fires when jog device is removed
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
            // The cast yields null for any other report type, so the field reads below would throw
            // rather than skip the report.
            KbdInputReport report = (inputReport as KbdInputReport);

            //Handle buttons
            Int32 buttonValue = BitConverter.ToInt32(report.ReportData.d.Keys, 0);
            // Jog and shuttle come from the same report as the keys, so one report can raise a
            // button event and dial events together.
            Byte jog = report.ReportData.d.Jog;
            Byte shuttle = report.ReportData.d.Shuttle;

            //Handle button press
            HandleButtonPress(buttonValue);

            //Handle jog advancement
            HandleJogTwist(jog);

            //Handle shuttle advancement
            HandleShuttleTwist(shuttle);
        }

        /// <summary>
        /// Handles shuttle input fired by KbDevice
        /// </summary>
        /// <param name="advance">The signed byte representing direction and magnitude created by shuttle device</param>
        private void HandleShuttleTwist(Byte advance)
        {
            // Slot 1 of LastJogShuttleEvent holds the shuttle key last pushed; a zero reading
            // releases it once, and later zeros do nothing until the shuttle moves again.
            if (advance == 0 && LastJogShuttleEvent[1] != 0)// if advance is 0 and last value wasn't 0
            {
                Raise(KeyReleaseEvnt, new EventParams.KeyEventArgs(LastJogShuttleEvent[1]));
                EmptyLastShuttle();
            }
            else if (advance != 0)
            {
                // Values 0x01 to 0x07 count as one direction and are passed on unchanged as the
                // magnitude, so 3 becomes a push of 212 with magnitude 3.
                if (advance <= 0x07) //counter clockwise
                {
                    // Every nonzero report raises another push without a release in between, so a
                    // held shuttle repeats key 212 at the report rate.
                    Raise(KeyPushEvnt, new EventParams.KeyEventArgs(212, advance));
                    LastJogShuttleEvent[1] = 212;
                }
                else if (advance >= 0xF9) //clockwise
                {
                    // The magnitude is WM_KEYDOWN minus the raw byte; readings 0x08 to 0xF8 match
                    // neither branch and raise nothing.
                    Raise(KeyPushEvnt, new EventParams.KeyEventArgs(213, (WM_KEYDOWN - advance)));
                    LastJogShuttleEvent[1] = 213;
                }
            }
        }

        /// <summary>
        /// Handles jog input fired by KbDevice
        /// </summary>
        /// <param name="advance">The signed byte representing direction and magnitude created by jog dial device</param>
        private void HandleJogTwist(Byte advance)
        {
            // Slot 0 of LastJogShuttleEvent tracks the jog key the same way slot 1 tracks the
            // shuttle, so a zero reading releases 214 or 215 once.
            if (advance == 0 && LastJogShuttleEvent[0] != 0)// if advance is 0 and last value wasn't 0
            {
                Raise(KeyReleaseEvnt, new EventParams.KeyEventArgs(LastJogShuttleEvent[0]));
                EmptyLastJog();
            }
            else if (advance != 0)
            {
                // Only 0x01 and 0x02 count as this direction and no magnitude is sent; readings
                // 0x03 to 0xFD are ignored.
                if (advance <= 0x02) // jog fave cw
                {
                    Raise(KeyPushEvnt, new EventParams.KeyEventArgs(214));
                    LastJogShuttleEvent[0] = 214;
                }
                else if (advance >= 0xFE) // jog fave ccw
                {
                    // 0xFE and 0xFF are the small negative steps of a signed byte, giving the
                    // opposite key 215.
                    Raise(KeyPushEvnt, new EventParams.KeyEventArgs(215));
                    LastJogShuttleEvent[0] = 215;
                }
            }
        }

        /// <summary>
        /// Handles KBD button input
        /// </summary>
        /// <param name="keyValue">The 24bit flag for keys following HID 3-byte keys</param>
        private void HandleButtonPress(Int32 keyValue)
        {
            // The cast matches only whole enum values, so a report with two buttons held matches
            // no case and raises nothing.
            Kbd5000.KbdControls.KbdButtons keyCode = (Kbd5000.KbdControls.KbdButtons)keyValue;

            switch (keyCode)
            {
                case KbdControls.KbdButtons.Dyn1:
                    // LastKeyNum must parse as an Int32; a non-numeric or too long digit string
                    // makes Int32.Parse throw here.
                    Raise(KeyPushEvnt, new EventParams.KeyEventArgs(202, Int32.Parse(LastKeyNum)));
                    LastKeyPushed = 202;
                    break;
                case KbdControls.KbdButtons.Dyn2:
                    Raise(KeyPushEvnt, new EventParams.KeyEventArgs(203, Int32.Parse(LastKeyNum)));
                    LastKeyPushed = 203;
                    break;
                case KbdControls.KbdButtons.Dyn3:
                    Raise(KeyPushEvnt, new EventParams.KeyEventArgs(204, Int32.Parse(LastKeyNum)));
                    LastKeyPushed = 204;
                    break;
                case KbdControls.KbdButtons.Dyn4:
                    Raise(KeyPushEvnt, new EventParams.KeyEventArgs(205, Int32.Parse(LastKeyNum)));
                    LastKeyPushed = 205;
                    break;
                case KbdControls.KbdButtons.PlayPause:
                    Raise(KeyPushEvnt, new EventParams.KeyEventArgs(209, Int32.Parse(LastKeyNum)));
                    LastKeyPushed = 209;
                    break;
                case KbdControls.KbdButtons.Record:
                    Raise(KeyPushEvnt, new EventParams.KeyEventArgs(208, Int32.Parse(LastKeyNum)));
                    LastKeyPushed = 208;
                    break;
                case KbdControls.KbdButtons.RMenu:
                    Raise(KeyPushEvnt, new EventParams.KeyEventArgs(211, Int32.Parse(LastKeyNum)));
                    LastKeyPushed = 211;
                    break;
                case KbdControls.KbdButtons.Live:
                    Raise(KeyPushEvnt, new EventParams.KeyEventArgs(207, Int32.Parse(LastKeyNum)));
                    LastKeyPushed = 207;
                    break;
                case KbdControls.KbdButtons.LMenu:
                    Raise(KeyPushEvnt, new EventParams.KeyEventArgs(210, Int32.Parse(LastKeyNum)));
                    LastKeyPushed = 210;
                    break;
                // None means every button is up; the release is sent once for the last button
                // pushed and then cleared to 0.
                case KbdControls.KbdButtons.None:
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
