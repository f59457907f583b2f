using System;
using System.Collections.Generic;
using Dranetia.UniversalKeyboard.EventParams;
using Dranetia.UniversalKeyboard.Kbd5000;
using KbdControls = Dranetia.UniversalKeyboard.Kbd5000.Kbd5000.KbdControls;
using Xunit;

namespace Client.Tests.UniversalKeyboard
{
    /// <summary>
    /// Each test gets a fresh keyboard, and Dispose stops its input afterwards. Handlers append to
    /// _events in the order raised, so assertions compare whole sequences.
    /// </summary>
    public class Kbd5000Tests : IDisposable
    {
        private readonly List<string> _events = new List<string>();
        private readonly global::Dranetia.UniversalKeyboard.Kbd5000.Kbd5000 _kbd;

        public Kbd5000Tests()
        {
            _kbd = new global::Dranetia.UniversalKeyboard.Kbd5000.Kbd5000();
            // Records the direction name with pan/tilt so that both the chosen direction and the
            // scaling can be checked.
            EventHandler move(string name) => (s, e) =>
            {
                var j = (JoysticEventArgs)e;
                _events.Add(name + " " + j.Pan + "/" + j.Tilt);
            };
            _kbd.MoveUp += move("Up");
            _kbd.MoveUpRight += move("UpRight");
            _kbd.MoveRight += move("Right");
            _kbd.MoveDownRight += move("DownRight");
            _kbd.MoveDown += move("Down");
            _kbd.MoveDownLeft += move("DownLeft");
            _kbd.MoveLeft += move("Left");
            _kbd.MoveUpLeft += move("UpLeft");
            _kbd.Stop += (s, e) => _events.Add("Stop");
            _kbd.KeyDown += (s, e) => { var k = (KeyEventArgs)e; _events.Add("KeyDown " + k.UKey + "/" + k.Value); };
            _kbd.KeyUp += (s, e) => { var k = (KeyEventArgs)e; _events.Add("KeyUp " + k.UKey + "/" + k.Value); };
        }

        public void Dispose()
        {
            _kbd.StopInput();
        }

        /// <summary>
        /// One module report: report ID, x, y, z (little-endian 16-bit), 4 key bytes, jog, shuttle.
        /// </summary>
        private static byte[] Report(short x = 0, short y = 0, short z = 0, int keys = 0, byte jog = 0, byte shuttle = 0)
        {
            // Byte 0 is the report ID and stays zero. BitConverter writes in machine order, so
            // keys 0x400 puts 00 04 00 00 into bytes 7..10 on a little-endian host.
            var r = new byte[13];
            BitConverter.GetBytes(x).CopyTo(r, 1);
            BitConverter.GetBytes(y).CopyTo(r, 3);
            BitConverter.GetBytes(z).CopyTo(r, 5);
            BitConverter.GetBytes(keys).CopyTo(r, 7);
            r[11] = jog;
            r[12] = shuttle;
            return r;
        }

        [Fact]
        public void JoystickReports_BecomeMovesScaledToPercent_AndAStopAtCentre()
        {
            var joystick = new KbdJoystick();
            _kbd.Attach(528, joystick);

            // 700 counts is full scale, so 350 gives 50 and 140 gives 20. Negative axes pick Left
            // or Down but still report positive magnitudes.
            joystick.ReportReceived(Report(x: 350, y: 350));
            joystick.ReportReceived(Report(x: -700, y: 0));
            joystick.ReportReceived(Report(x: 0, y: -140));
            // Only the first centred report after a move raises Stop.
            joystick.ReportReceived(Report());
            // a centred stick raises nothing more
            joystick.ReportReceived(Report());

            Assert.Equal(new[] { "UpRight 50/50", "Left 100/0", "Down 0/20", "Stop" }, _events);
            Assert.True(_kbd.KeyboardConnected);
        }

        [Fact]
        public void JoystickTwist_PushesZoomKeys_AndReleasesTheLastOne()
        {
            var joystick = new KbdJoystick();
            _kbd.Attach(528, joystick);

            // Reversing the twist pushes the opposite zoom key without releasing 217. Centring
            // releases only 218, and the second centred report adds nothing.
            joystick.ReportReceived(Report(z: 100));
            joystick.ReportReceived(Report(z: -100));
            joystick.ReportReceived(Report());
            joystick.ReportReceived(Report());

            Assert.Equal(new[] { "KeyDown 217/-1", "KeyDown 218/-1", "KeyUp 218/-1" }, _events);
        }

        [Theory]
        // shuttle: 1..7 one way with that magnitude, 0xF9..0xFF the other way (256 - byte)
        [InlineData((byte)0, (byte)0x03, "KeyDown 212/3|KeyUp 212/-1")]
        [InlineData((byte)0, (byte)0xFA, "KeyDown 213/6|KeyUp 213/-1")]
        [InlineData((byte)0, (byte)0x80, "")]
        // jog: 1..2 and 0xFE..0xFF, no magnitude
        [InlineData((byte)0x01, (byte)0, "KeyDown 214/-1|KeyUp 214/-1")]
        [InlineData((byte)0xFF, (byte)0, "KeyDown 215/-1|KeyUp 215/-1")]
        [InlineData((byte)0x05, (byte)0, "")]
        public void JogAndShuttle_PushKeysUntilTheyReturnToZero(byte jog, byte shuttle, string expected)
        {
            var jogModule = new KbdJog();
            _kbd.Attach(529, jogModule);

            // The shuttle magnitude goes into the key value: 0x03 gives 3 and 0xFA gives 256 - 250
            // = 6. Bytes outside the listed ranges, such as 0x80 or jog 0x05, raise nothing.
            jogModule.ReportReceived(Report(jog: jog, shuttle: shuttle));
            jogModule.ReportReceived(Report());

            // RemoveEmptyEntries turns "" into an empty expectation, meaning no events at all.
            Assert.Equal(expected.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries), _events);
        }

        [Fact]
        public void KeypadDigits_GoWithTheCameraKey_AndItsReleaseFollows()
        {
            var keypad = new KbdKeypad();
            _kbd.Attach(527, keypad);

            // The digit presses raise no events of their own. Their value, 42, arrives with the
            // camera key 0x400, and releasing it gives KeyUp with -1.
            foreach (int keys in new[] { 0x008, 0, 0x002, 0, 0x400, 0 })
                keypad.ReportReceived(Report(keys: keys));

            Assert.Equal(new[] { "KeyDown 199/42", "KeyUp 199/-1" }, _events);
        }

        [Theory]
        // joystick: Help, then Focus, which only sends the lights
        [InlineData(528, 0x004, "KeyDown 33/-1|KeyUp 33/-1")]
        [InlineData(528, 0x001, "")]
        // jog: Live
        [InlineData(529, 0x040, "KeyDown 207/-1|KeyUp 207/-1")]
        public void JoystickAndJogKeys_RaiseTheirCodes(int productId, int keys, string expected)
        {
            // The product ID passed to Attach must match the module type: 528 for the joystick,
            // 529 for jog, 527 for the keypad.
            KbdBase module = productId == 528 ? (KbdBase)new KbdJoystick() : new KbdJog();
            _kbd.Attach(productId, module);

            module.ReportReceived(Report(keys: keys));
            module.ReportReceived(Report());

            Assert.Equal(expected.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries), _events);
        }

        [Fact]
        public void LightReports_CarryTheBitsOfTheLitKeys()
        {
            // report ID, then Focus 0x01, Iris 0x02, Help 0x04, Aux 0x10
            Assert.Equal(new byte[] { 0, 0x15 }, KbdControls.CreateOutputReport(KbdControls.Preset.JoyFocusHelpAuxLightsOn));
            // 0x02 + 0x04 + 0x10 = 0x16.
            Assert.Equal(new byte[] { 0, 0x16 }, KbdControls.CreateOutputReport(KbdControls.Preset.JoyIrisHelpAuxlightsOn));
            // Only Help and Aux stay lit: 0x04 + 0x10 = 0x14.
            Assert.Equal(new byte[] { 0, 0x14 }, KbdControls.CreateOutputReport(KbdControls.Preset.JoyIrisFocusLightsOff));
        }

        [Fact]
        public void AnUnpluggedModule_LeavesTheKeyboardNotConnected_AndAReplacementIsHeard()
        {
            var first = new KbdJog();
            _kbd.Attach(529, first);
            // There is no zero report after this, so no KeyUp is expected for 214.
            first.ReportReceived(Report(jog: 1));
            Assert.True(_kbd.KeyboardConnected);

            // Losing the only attached module clears KeyboardConnected.
            first.DeviceLost();
            Assert.False(_kbd.KeyboardConnected);

            var second = new KbdJog();
            _kbd.Attach(529, second);
            // The lost module's reports are ignored once replaced; only the second module's 0xFF
            // yields 215.
            first.ReportReceived(Report(jog: 0xFF));
            second.ReportReceived(Report(jog: 0xFF));

            Assert.Equal(new[] { "KeyDown 214/-1", "KeyDown 215/-1" }, _events);
        }
    }
}
