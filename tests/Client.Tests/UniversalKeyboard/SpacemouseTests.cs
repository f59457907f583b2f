/*
 * Feeds hand-built reports into SpacemouseInputDevice.ReportReceived and records the events it
 * raises, either directly or through a SpaceMouseMgr wired to it. Report builds a 13-byte report
 * whose first byte selects translation, rotation or keys. A move is raised only once a translation
 * report is followed by a rotation report. The manager tests bind its handlers by name, as its
 * Init does for a found mouse, and one of them resets the static removed flag on spaceMouseBase.
 */
using System;
using System.Collections.Generic;
using Dranetia.UniversalKeyboard.EventParams;
using Dranetia.UniversalKeyboard.Mouse3D;
using Xunit;

namespace Client.Tests.UniversalKeyboard
{
    public class SpacemouseTests
    {
        /// <summary>
        /// One report: report ID, three 16-bit axes (low byte first), 4 key bytes (255 = none), jog, shuttle.
        /// </summary>
        private static byte[] Report(byte id, short x = 0, short y = 0, short z = 0, byte key = 255)
        {
            // Byte 7 holds the first key, bytes 8 to 10 are the other key slots set to 255, and
            // the last two bytes are jog and shuttle at 0.
            var r = new byte[] { id, 0, 0, 0, 0, 0, 0, key, 255, 255, 255, 0, 0 };
            // BitConverter writes in machine byte order, which is low byte first on little-endian
            // hosts. x, y and z fill bytes 1-2, 3-4 and 5-6.
            BitConverter.GetBytes(x).CopyTo(r, 1);
            BitConverter.GetBytes(y).CopyTo(r, 3);
            BitConverter.GetBytes(z).CopyTo(r, 5);
            return r;
        }

        [Fact]
        public void TranslationThenRotation_MoveAndZoom_AndAKeyRaisesItsCode()
        {
            var events = new List<string>();
            // SpaceMouseMgr.IsPTZEnable(true) turns the twist-to-zoom on
            var mouse = new SpacemouseInputDevice { SendKeyEvents = true };
            mouse.JoystickMove += (s, e) => { var j = (JoysticEventArgs)e; events.Add("Move " + j.Pan + "/" + j.Tilt); };
            mouse.KeyPush += (s, e) => { var k = (KeyEventArgs)e; events.Add("Push " + k.UKey + "/" + k.Value); };
            mouse.KeyRelease += (s, e) => { var k = (KeyEventArgs)e; events.Add("Release " + k.UKey + "/" + k.Value); };

            // translation (ID 1) is held until the rotation (ID 2) after it: x 30000 / 2 + 20000, twist up
            mouse.ReportReceived(Report(1, x: 30000));
            mouse.ReportReceived(Report(2, x: 20000, z: 5000));
            // key report (ID 3), key code 8: GoLive
            mouse.ReportReceived(Report(3, key: 8));

            // Order matters: the move is raised before the zoom push, and the key report's push
            // comes last.
            Assert.Equal(new[] { "Move 100/0", "Push " + (int)SpeedomeKeycode.ZoomIn + "/-1", "Push " + (int)SpeedomeKeycode.GoLive + "/-1" }, events);
        }

        [Fact]
        public void PtzKeyPressedWithQuickSearch_ActivatesPtz()
        {
            var events = new List<string>();
            var mouse = new SpacemouseInputDevice();
            mouse.KeyPush += (s, e) => { var k = (KeyEventArgs)e; events.Add("Push " + k.UKey + "/" + k.Value); };

            // key codes 10 (ActivatePtz) and 9 (QuickSearch) in one key report
            byte[] report = Report(3, key: 10);
            // Puts a second key in the next key slot, so both keys travel in one report.
            report[8] = 9;
            mouse.ReportReceived(report);

            // The pair yields a single Screen push whose value is ACTIVEPTZ, with no separate push
            // for either key.
            Assert.Equal(new[] { "Push " + (int)SpeedomeKeycode.Screen + "/" + SpacemouseInputDevice.ACTIVEPTZ }, events);
        }

        [Fact]
        public void OpenIrisKey_OpensTheIrisThenStopsIt()
        {
            var events = new List<string>();
            var mouse = new SpacemouseInputDevice();
            mouse.KeyPush += (s, e) => { var k = (KeyEventArgs)e; events.Add("Push " + k.UKey + "/" + k.Value); };

            // key code 5: OpenIris
            mouse.ReportReceived(Report(3, key: 5));

            // One OpenIris key raises two pushes in a row: the open, followed by IrisStop.
            Assert.Equal(new[] { "Push " + (int)SpeedomeKeycode.OpenIris + "/-1", "Push " + (int)SpeedomeKeycode.IrisStop + "/-1" }, events);
        }

        [Fact]
        public void ManagerZoomsInWhenTheMouseTwistsToZoomIn()
        {
            var manager = new SpaceMouseMgr();
            var mouse = new SpacemouseInputDevice { SendKeyEvents = true };
            // wired to the manager as its Init wires a found mouse
            mouse.KeyPush += (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), manager, "Device_KeyPush");
            var events = new List<string>();
            manager.ZoomIn += (s, e) => events.Add("ZoomIn");
            manager.ZoomOut += (s, e) => events.Add("ZoomOut");

            mouse.ReportReceived(Report(1));
            // A twist after a zero translation raises ZoomIn once and no ZoomOut.
            mouse.ReportReceived(Report(2, z: 5000));

            Assert.Equal(new[] { "ZoomIn" }, events);
        }

        [Fact]
        public void ManagerReportsAnUnplugAfterTheMouseSentData()
        {
            var manager = new SpaceMouseMgr();
            var mouse = new SpacemouseInputDevice();
            // wired to the manager as its Init wires a found mouse, which clears the removed flag
            mouse.MouseDataReceived += (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), manager, "MouseDataReceived");
            mouse.MousedRemoved += (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), manager, "Device_MouseRemoved");
            // The flag is static and so shared across instances and tests. It is reset here as
            // Init would reset it.
            spaceMouseBase.IsMouseRemoved = false;
            int removed = 0;
            manager.MouseRemoved += (s, e) => removed++;

            mouse.ReportReceived(Report(1, x: 300));
            // DeviceLost after data was received must raise MouseRemoved exactly once and leave
            // MouseConnected false.
            mouse.DeviceLost();

            Assert.Equal(1, removed);
            Assert.False(manager.MouseConnected);
        }
    }
}
