using System;
using System.Collections.Generic;
using Dranetia.UniversalKeyboard.EventParams;
using Dranetia.UniversalKeyboard.Win32;

namespace Dranetia.UniversalKeyboard.Kbd5000
{
    /// <summary>
    /// The KBD5000 keyboard: its keypad, joystick and jog modules are separate HID devices whose
    /// events are turned into the BaseKeyboard events. Modules plugged in later are picked up on
    /// the next USB insert.
    /// </summary>
    public partial class Kbd5000 : BaseKeyboard
    {
        /// <summary>
        /// Vendor and product IDs of the keypad, joystick and jog modules (KbdBase.FindSpecifiedDevice).
        /// </summary>
        public const int VendorId = 0x136A;
        private static readonly int[] ProductIds = { 527, 528, 529 };

        private readonly Dictionary<int, KbdBase> KeyboardPods = new Dictionary<int, KbdBase>();

        public Kbd5000()
        {
            SendKeyEvents = false;
            StopAll = true;
            UsbSpy.Instance.UsbEvent += UsbSpy_UsbEvent;
            StartInput(null);
        }

        /// <summary>
        /// Opens every module that is plugged in; a failure leaves that module out.
        /// </summary>
        public override void StartInput(object options)
        {
            foreach (int productId in ProductIds)
            {
                try
                {
                    KbdBase device = KbdBase.FindSpecifiedDevice(VendorId, productId);
                    if (device != null)
                        Attach(productId, device);
                }
                catch (Exception)
                {
                }
            }
        }

        public override void StopInput()
        {
            UsbSpy.Instance.UsbEvent -= UsbSpy_UsbEvent;
            lock (KeyboardPods)
            {
                foreach (KbdBase device in KeyboardPods.Values)
                {
                    Detach(device);
                    device.Dispose();
                }
                KeyboardPods.Clear();
            }
        }

        /// <summary>
        /// Takes a module, replacing (and closing) the one held for the same product.
        /// </summary>
        internal void Attach(int productId, KbdBase device)
        {
            lock (KeyboardPods)
            {
                KbdBase old;
                if (KeyboardPods.TryGetValue(productId, out old))
                {
                    Detach(old);
                    old.Dispose();
                }
                KeyboardPods[productId] = device;
                device.KeyPush += Device_KeyPush;
                device.KeyRelease += Device_KeyRelease;
                device.JoystickMove += Device_JoystickMove;
                device.KeyboardRemoved += Device_KeyboardRemoved;
                KbdBase.IsKeyboardRemoved = false;
            }
        }

        private void Detach(KbdBase device)
        {
            device.KeyPush -= Device_KeyPush;
            device.KeyRelease -= Device_KeyRelease;
            device.JoystickMove -= Device_JoystickMove;
            device.KeyboardRemoved -= Device_KeyboardRemoved;
        }

        private void UsbSpy_UsbEvent(object sender, UsbSpy.UsbStatus usbStatus)
        {
            if (usbStatus == UsbSpy.UsbStatus.Inserted)
                StartInput(null);
        }

        /// <summary>
        /// Reported once per unplug; the keyboard counts as not connected until it sends again.
        /// </summary>
        private void Device_KeyboardRemoved(object sender, EventArgs e)
        {
            if (!KbdBase.IsKeyboardRemoved)
            {
                KbdBase.IsKeyboardRemoved = true;
                KeyboardConnected = false;
            }
        }

        /// <summary>
        /// The joystick's return to centre comes as a push of UniversalKey.Stop; every other key
        /// is passed on as KeyDown.
        /// </summary>
        private void Device_KeyPush(object sender, EventArgs e)
        {
            KeyEventArgs keyEventArgs = e as KeyEventArgs;
            if (keyEventArgs.UKey == UniversalKey.Stop)
            {
                OnStop(e);
                StopAll = true;
            }
            else
            {
                OnKeyDown(e);
            }
        }

        private void Device_KeyRelease(object sender, EventArgs e)
        {
            OnKeyUp(e);
        }

        /// <summary>
        /// Pan and tilt arrive as signed percentages (pan &gt; 0 right, tilt &gt; 0 up, as in
        /// SpaceMouseMgr); the move event carries their magnitudes. In key mode one arrow key
        /// stroke per direction is sent until the next stop.
        /// </summary>
        private void Device_JoystickMove(object sender, EventArgs e)
        {
            JoysticEventArgs joystickEventArgs = e as JoysticEventArgs;
            int pan = joystickEventArgs.Pan;
            int tilt = joystickEventArgs.Tilt;
            if (pan == 0 && tilt == 0)
                return;

            if (SendKeyEvents)
            {
                if (StopAll)
                {
                    StopAll = false;
                    if (tilt > 0)
                        Platform.SendKeyEvent(System.Windows.Forms.Keys.Up);
                    else if (tilt < 0)
                        Platform.SendKeyEvent(System.Windows.Forms.Keys.Down);
                    if (pan > 0)
                        Platform.SendKeyEvent(System.Windows.Forms.Keys.Right);
                    else if (pan < 0)
                        Platform.SendKeyEvent(System.Windows.Forms.Keys.Left);
                }
                return;
            }

            JoysticEventArgs args = new JoysticEventArgs(Math.Abs(pan), Math.Abs(tilt));
            if (pan == 0)
            {
                if (tilt > 0)
                    OnMoveUp(args);
                else
                    OnMoveDown(args);
            }
            else if (pan > 0)
            {
                if (tilt > 0)
                    OnMoveUpRight(args);
                else if (tilt < 0)
                    OnMoveDownRight(args);
                else
                    OnMoveRight(args);
            }
            else
            {
                if (tilt > 0)
                    OnMoveUpLeft(args);
                else if (tilt < 0)
                    OnMoveDownLeft(args);
                else
                    OnMoveLeft(args);
            }
        }
    }
}
