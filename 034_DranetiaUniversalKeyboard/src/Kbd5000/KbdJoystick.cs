using System;
using Dranetia.UniversalKeyboard.Win32;
using KbdControls = Dranetia.UniversalKeyboard.Kbd5000.Kbd5000.KbdControls;

namespace Dranetia.UniversalKeyboard.Kbd5000
{
    /// <summary>
    /// KbdJoystick holds HID information for the KBD5000 joystick device
    /// </summary>
    internal class KbdJoystick : KbdBase
    {
        /// <summary>
        /// Static, so every joystick instance shares it, and HandleJoystickMove only ever raises
        /// it.
        /// </summary>
        private static double AXIS_MAX = 700; // used to normalize joystick data
        /// <summary>
        /// Volatile because the timer callback reads and resets it on a thread-pool thread while
        /// reports keep incrementing it.
        /// </summary>
        private volatile int _jSelCount; // count of jsel presses, should do nothing if greater than 0
        private System.Threading.Timer _jSelTmr; // the timer used for fire of jsel timeout

        /// <summary>
        /// Constructor
        /// </summary>
        public KbdJoystick() : base()
        {
            // Starts with all joystick lights off; the Focus and Iris toggles assume this start
            // state.
            FocusLightOn = false;
            IrisLightOn = false;
            AuxOn = false;
        }

        /// <summary>
        /// Determinte if focus light is on
        /// </summary>
        private bool FocusLightOn
        {
            get;
            set;
        }

        /// <summary>
        /// Determinte if iris light is on
        /// </summary>
        private bool IrisLightOn
        {
            get;
            set;
        }

        /// <summary>
        /// Determinte if aux light is on
        /// </summary>
        private bool AuxOn
        {
            get;
            set;
        }

        /// <summary>
        /// Fires when joystick device is removed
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
            KbdInputReport report = (inputReport as KbdInputReport);

            //Handle buttons
            Int32 buttonValue = BitConverter.ToInt32(report.ReportData.d.Keys, 0);
            // Each axis is narrowed to Int16, so readings outside -32768..32767 wrap.
            Int16 xAxis = (Int16)report.ReportData.d.Joystick[0];
            Int16 yAxis = (Int16)report.ReportData.d.Joystick[1];
            Int16 zAxis = (Int16)report.ReportData.d.Joystick[2];

            //Handle button press
            HandleButtonPress(buttonValue);

            //Handle joystick movement
            HandleJoystickMove(xAxis, yAxis);

            //Handle joystick twist, -z is 'in', +z is 'out'
            HandleJoystickTwist(zAxis);
        }

        /// <summary>
        /// Handles joystick movement HID reports
        /// </summary>
        /// <param name="xAxis">The x axis value, min: -699, max: 700</param>
        /// <param name="yAxis">The y axis value, min: -699, max: 700</param>
        private void HandleJoystickMove(Int16 xAxis, Int16 yAxis)
        {
            // If a reading exceeds 700, AXIS_MAX grows to it, so that reading scales to 100 and
            // every later one scales smaller.
            if (xAxis > AXIS_MAX) // tighten norm
            {
                AXIS_MAX = Convert.ToDouble(xAxis);
            }
            if (yAxis > AXIS_MAX) // tighten norm
            {
                AXIS_MAX = Convert.ToDouble(yAxis);
            }

            // With AXIS_MAX at 700, x = 350 gives 50 and x = -699 gives -100; the scale is signed
            // percent.
            int xNorm = Convert.ToInt32((Convert.ToDouble(xAxis) / AXIS_MAX) * 100);
            int yNorm = Convert.ToInt32((Convert.ToDouble(yAxis) / AXIS_MAX) * 100);

            if (xAxis == 0 && yAxis == 0) // don't bother firing anything at center
            {
                // Key 216 is sent only on the move back to centre, and as a push rather than a
                // release; a stick that stays centred raises nothing more.
                if (LastJoystickEvent[0] != 0 || LastJoystickEvent[1] != 0)
                {
                    Raise(KeyPushEvnt, new EventParams.KeyEventArgs(UniversalKey.Stop));
                    EmptyLastJoystickMove();
                }
            }
            else if (xAxis != 0 || yAxis != 0)
            {
                // Raw values are kept, not the scaled ones, so the centre check stays exact.
                Raise(JoystickEvnt, new EventParams.JoysticEventArgs(xNorm, yNorm));
                LastJoystickEvent[0] = xAxis;
                LastJoystickEvent[1] = yAxis;
            }
        }

        /// <summary>
        /// Handles joystick twist HID reports
        /// </summary>
        /// <param name="zAxis">The z axis value, min: -699, max: 700</param>
        private void HandleJoystickTwist(Int16 zAxis)
        {
            // Slot 2 keeps the twist key last sent, so the release names whichever of the six
            // twist keys was active.
            if (zAxis == 0 && LastJoystickEvent[2] != 0) // if axis is 0 and last wasn't 0
            {
                Raise(KeyReleaseEvnt, new EventParams.KeyEventArgs(LastJoystickEvent[2]));
                EmptyLastJoystickTwist();
            }
            else if (zAxis != 0)
            {
                // The Focus light wins over the Iris light; FocusLight and IrisLight turn the
                // other flag off, so both are never on at once.
                if (zAxis > 0)// iris light, or focus light or ir zoom - away
                {
                    if (FocusLightOn)
                    {
                        Raise(KeyPushEvnt, new EventParams.KeyEventArgs(180));// focus light
                        LastJoystickEvent[2] = 180;
                    }
                    else if (IrisLightOn)
                    {
                        Raise(KeyPushEvnt, new EventParams.KeyEventArgs(183));// iris light
                        LastJoystickEvent[2] = 183;
                    }
                    else
                    {
                        Raise(KeyPushEvnt, new EventParams.KeyEventArgs(UniversalKey.Spacemouse_Zoom_Out)); //zoom away
                        LastJoystickEvent[2] = UniversalKey.Spacemouse_Zoom_Out;
                    }
                }
                else if (zAxis < 0)// help, or focus light or iris zoom - toward
                {
                    if (FocusLightOn)
                    {
                        Raise(KeyPushEvnt, new EventParams.KeyEventArgs(181));// focus light
                        LastJoystickEvent[2] = 181;
                    }
                    else if (IrisLightOn)
                    {
                        Raise(KeyPushEvnt, new EventParams.KeyEventArgs(182));// iris light
                        LastJoystickEvent[2] = 182;
                    }
                    else
                    {
                        Raise(KeyPushEvnt, new EventParams.KeyEventArgs(UniversalKey.Spacemouse_Zoom_In)); //zoom toward
                        LastJoystickEvent[2] = UniversalKey.Spacemouse_Zoom_In;
                    }
                }
            }
        }

        /// <summary>
        /// Handles KBD button input
        /// </summary>
        /// <param name="keyValue">The 24bit flag for keys following HID 3-byte keys</param>
        private void HandleButtonPress(Int32 keyValue)
        {
            Kbd5000.KbdControls.KbdButtons keyCode = (Kbd5000.KbdControls.KbdButtons)keyValue;

            switch (keyCode)
            {
                case KbdControls.KbdButtons.Focus:
                    // The flag is flipped before the output report, so the lights follow the new
                    // state.
                    FocusLightOn = !FocusLightOn; // toggle the light bool
                    FocusLight(FocusLightOn); // turn the light on\off
                    break;
                case KbdControls.KbdButtons.Help:
                    Raise(KeyPushEvnt, new EventParams.KeyEventArgs(33, Int32.Parse(LastKeyNum)));
                    LastKeyPushed = 33;
                    break;
                case KbdControls.KbdButtons.Iris:
                    IrisLightOn = !IrisLightOn; // toggle the light bool
                    IrisLight(IrisLightOn); // turn the light on\off
                    break;
                case KbdControls.KbdButtons.JSel:
                    HandleJsel();
                    break;
                case KbdControls.KbdButtons.Aux:
                    AuxOn = !AuxOn;
                    // Each Aux press alternates between 189 and 190, so one key sends both on and
                    // off.
                    Int32 fire = AuxOn ? 189 : 190; /*aux on : aux off*/
                    Raise(KeyPushEvnt, new EventParams.KeyEventArgs(fire, Int32.Parse(LastKeyNum)));
                    LastKeyPushed = fire;
                    break;
                case KbdControls.KbdButtons.None:
                    if (LastKeyPushed != Int32.Parse("0"))
                    {
                        Raise(KeyReleaseEvnt, new EventParams.KeyEventArgs(LastKeyPushed));
                        LastKeyPushed = Int32.Parse("0");
                    }
                    break;
            }
        }

        /// <summary>
        /// Handle JSEL events by beginning timer; after 1 second
        /// fires the jsel value with the press count and last key number
        /// </summary>
        private void HandleJsel()
        {
            // Presses within one second of the first are only counted; the first press alone
            // starts the timer.
            ++_jSelCount;
            if (_jSelCount == 1)
            {
                System.Threading.TimerCallback tCb;
                tCb = (obj) =>
                    {
                        // Byte 0 of the result holds the press count and byte 1 the last key
                        // number; three presses with LastKeyNum "5" give 0x0503, which is 1283.
                        Byte[] seedForInt32 = BitConverter.GetBytes(_jSelCount);
                        // If LastKeyNum is not a number from 0 to 255, TryParse writes 0 into byte
                        // 1.
                        Byte.TryParse(LastKeyNum, out seedForInt32[1]);
                        int CONTRL_ESC_PTZPAD = BitConverter.ToInt32(seedForInt32, 0);

                        Raise(KeyPushEvnt, new EventParams.KeyEventArgs(206, CONTRL_ESC_PTZPAD)); // two part combiunation since 3rd part not needed in this case
                        // The timer is one-shot, so it is disposed here and the count reset so the
                        // next press starts a new cycle.
                        _jSelTmr.Dispose();
                        _jSelCount = 0;
                    };

                // A period of -1 ms stops it repeating, so it fires once, one second after the
                // first press.
                _jSelTmr = new System.Threading.Timer(tCb, null, TimeSpan.FromSeconds(1), TimeSpan.FromMilliseconds(-1));// setup the timer
            }
        }

        /// <summary>
        /// Turn on focus light in \ out cancels iris light if on
        /// </summary>
        /// <param name="on">Flag indicating light status</param>
        private void FocusLight(bool on)
        {
            Byte[] outReport = null;

            // All lights go off first so switching from Iris to Focus never leaves both lit.
            outReport = Kbd5000.KbdControls.CreateOutputReport(Kbd5000.KbdControls.Preset.JoyIrisFocusLightsOff);
            SendBuffer(outReport);

            if (on)
            {
                IrisLightOn = false;
                // Clearing IrisLightOn keeps the flag in step with the hardware, which this preset
                // has just changed.
                outReport = Kbd5000.KbdControls.CreateOutputReport(Kbd5000.KbdControls.Preset.JoyFocusHelpAuxLightsOn);//focus light
                SendBuffer(outReport);
            }
        }

        /// <summary>
        /// Turn on iris light in \ out cancels focus light if on
        /// </summary>
        /// <param name="on">Flag indicating light status</param>
        private void IrisLight(bool on)
        {
            Byte[] outReport = null;

            // Same off-then-on order as FocusLight, clearing the focus light first.
            outReport = Kbd5000.KbdControls.CreateOutputReport(Kbd5000.KbdControls.Preset.JoyIrisFocusLightsOff);
            SendBuffer(outReport);

            if (on)
            {
                FocusLightOn = false;
                outReport = Kbd5000.KbdControls.CreateOutputReport(Kbd5000.KbdControls.Preset.JoyIrisHelpAuxlightsOn);//iris light
                SendBuffer(outReport);
            }
        }
    }
}
