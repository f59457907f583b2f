/*
 * Connects a single 3D mouse, identified by the vendor and product ids below, to the `BaseMouse`
 * callbacks. Init finds the device and forwards its push, release, joystick and removal events
 * into this class's own events. The handlers subscribed in StartInput turn those events into stop,
 * zoom, key and move calls. A USB insert notification from `UsbSpy` runs Init again after a delay.
 * The static `spaceMouseBase.IsMouseRemoved` flag, shared by Init, the removal handler and the
 * data handler, makes each unplug and replug report once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dranetia.UniversalKeyboard.EventParams;
using Dranetia.UniversalKeyboard.Win32;
using static Dranetia.UniversalKeyboard.Win32.Platform;

namespace Dranetia.UniversalKeyboard.Mouse3D
{
    /// <summary>
    /// Events pass through two layers: the device raises them into the `Device_*` methods, which
    /// re-raise them on this class, and the `SpaceMouse_*` handlers translate them into `BaseMouse`
    /// calls.
    /// </summary>
    public class SpaceMouseMgr : BaseMouse
    {
        #region Data Member(s)

        /*** [Constants] ***/

        /// <summary>
        /// Delay before reinitialize the mouse
        /// </summary>
        static readonly TimeSpan MOUSE_DELAY = TimeSpan.FromSeconds(5);

        #endregion // Data Member(s)

        #region Event Declaration(s)

        /// <summary>
        /// KeyPush, KeyRelease and JoystickMove carry the device's own event arguments unchanged,
        /// so subscribers see the same `KeyEventArgs` or `JoysticEventArgs` objects.
        /// </summary>
        public event EventHandler KeyPush;

        public event EventHandler KeyRelease;

        public event EventHandler JoystickMove;

        /// <summary>
        /// mouse removed event
        /// </summary>
        public event EventHandler MouseRemoved;

        /// <summary>
        /// mouse inserted event
        /// </summary>
        public event EventHandler MouseInserted;

        #endregion // Event Declaration(s)

        #region Property(s)

        // mouse device dictionary
        Dictionary<int, spaceMouseBase> MousePods { get; set; }
        
        /// <summary>
        /// Only checked once, in the constructor, to decide whether Init runs there.
        /// </summary>
        IntPtr Hwnd { get; set; }

        /// <summary>
        /// Vendor Id
        /// </summary>
        public const int VendorId = 0x046D;

        /// <summary>
        /// Product Id
        /// </summary>
        public const int ProductId = 0xC62B;

        #endregion // Property(s)

        #region Method(s)

        /// <summary>
        /// Sets `SendKeyEvents` on the device stored under ProductId, and only when that device is
        /// a `SpacemouseInputDevice`. With no dictionary, no entry or another device type, the call
        /// does nothing.
        /// </summary>
        public void IsPTZEnable(bool value)
        {
            if (MousePods != null)
                if (MousePods.Where(x => (x.Key == ProductId)).Count() > 0)
                {
                    if (MousePods.Where(x => (x.Key == ProductId)).First().Value
                        is SpacemouseInputDevice device)
                    {
                        device.SendKeyEvents = value;
                    }
                }
        }

        /// <summary>
        /// Default Constructor
        /// </summary>
        public SpaceMouseMgr()
        {
            // The dictionary must exist before the USB subscription, because Init is reached from
            // both the constructor and the USB handler and indexes it.
            MousePods = new Dictionary<int, spaceMouseBase>();
            UsbSpy.Instance.UsbEvent += UsbSpy_UsbEvent;
            Hwnd = UsbSpy.Instance.Handle;
            if (Hwnd != IntPtr.Zero)
            {
                //  initialize all mouse
                Init();
            }
            // Runs whether or not a device was found, so the handlers are ready when a later
            // insert calls Init.
            StartInput(null);
        }

        /// <summary>
        /// start receiving keyboard inputs
        /// </summary>
        /// <param name="options"></param>
        public override void StartInput(object options)
        {
            // Each call adds one more subscription per event, so repeated calls without StopInput
            // make every handler run once per call.
            JoystickMove += SpaceMouse_JoystickMove;
            KeyPush += SpaceMouse_KeyPush;
            KeyRelease += SpaceMouse_KeyRelease;
            MouseRemoved += SpaceMouse_KeyboardRemoved;
            MouseInserted += SpaceMouse_KeyboardInserted;
        }

        #region SpaceMouse Event Handler

        /// <summary>
        /// handle the mouse removed event from the device
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SpaceMouse_KeyboardRemoved(object sender, EventArgs e)
        {
            MouseConnected = false;
        }

        /// <summary>
        /// handle the mouse connected event from the device
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SpaceMouse_KeyboardInserted(object sender, EventArgs e)
        {
            MouseConnected = true;
        }

        /// <summary>
        /// handling release event for all buttons on the mouse
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SpaceMouse_KeyRelease(object sender, EventArgs e)
        {
            KeyEventArgs keyEventArgs = e as KeyEventArgs;
            // Expects `e` to be a `KeyEventArgs`; the `as` cast yields null for other argument
            // types.
            switch (keyEventArgs.UKey)
            {
                // Releasing either zoom key ends the zoom through OnStop and returns, so no
                // OnKeyUp is sent for it.
                case UniversalKey.Spacemouse_Zoom_Out:
                    OnStop(e);
                    return;
                case UniversalKey.Spacemouse_Zoom_In:
                    OnStop(e);
                    return;
                default:
                    OnKeyUp(e);
                    break;
            }
        }

        /// <summary>
        /// handling push event for all buttons on the mouse
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SpaceMouse_KeyPush(object sender, EventArgs e)
        {
            KeyEventArgs keyEventArgs = e as KeyEventArgs;
            switch (keyEventArgs.UKey)
            {
                // Besides stopping, the Stop key sets StopAll, which lets the next straight
                // joystick move send one arrow key when SendKeyEvents is on.
                case UniversalKey.Stop:
                    OnStop(e);
                    StopAll = true;
                    break;
                case UniversalKey.Spacemouse_Zoom_Out:
                    OnZoomOut(e);
                    break;
                case UniversalKey.Spacemouse_Zoom_In:
                    OnZoomIn(e);
                    break;
                default:
                    OnKeyDown(e);
                    break;
            }
        }

        /// <summary>
        /// stop receiving keyboard inputs
        /// </summary>
        public override void StopInput()
        {
            // Only this manager's own handlers are detached. The subscriptions that Init made on
            // the device stay, so device events are still re-raised here.
            JoystickMove -= SpaceMouse_JoystickMove;
            KeyPush -= SpaceMouse_KeyPush;
            KeyRelease -= SpaceMouse_KeyRelease;
            MouseRemoved -= SpaceMouse_KeyboardRemoved;
            MouseInserted -= SpaceMouse_KeyboardInserted;
        }

        #endregion // SpaceMouse Event Handler

        private void UsbSpy_UsbEvent(object sender, UsbSpy.UsbStatus usbStatus)
        {
            // Removal is not handled here; it is reported through the device's MousedRemoved event
            // instead.
            switch (usbStatus)
            {
                case UsbSpy.UsbStatus.Removed:
                    break;
                case UsbSpy.UsbStatus.Inserted:
                    // Blocks the thread that raised the USB event for five seconds, giving the
                    // device time to enumerate before Init looks for it.
                    System.Threading.Thread.Sleep((int)MOUSE_DELAY.TotalMilliseconds);
                    //  initialize all mouse
                    Init();
                    break;
            }
        }

        /// <summary>
        /// initialize the mouse
        /// </summary>
        void Init()
        {
            // Any exception from the lookup or the wiring is caught and dropped. The next insert
            // notification tries Init again.
            try
            {
                // A null result means no matching device is connected, and the dictionary and
                // flags stay unchanged.
                var device = spaceMouseBase.FindSpecifiedDevice(VendorId, ProductId);
                if (device != null)
                {
                    // When a device is already stored, its handlers are removed before the entry
                    // is replaced, so the old object stops forwarding push, release, joystick and
                    // removal events.
                    if (MousePods.ContainsKey(ProductId))
                    {
                        MousePods[ProductId].KeyPush -= Device_KeyPush;
                        MousePods[ProductId].KeyRelease -= Device_KeyRelease;
                        MousePods[ProductId].JoystickMove -= Device_JoystickMove;
                        MousePods[ProductId].MousedRemoved -= Device_MouseRemoved;
                        MousePods[ProductId] = device;
                    }
                    else
                    {
                        MousePods.Add(ProductId, device);
                    }
                    // The new device is wired from the dictionary entry, which is now the found
                    // device on both paths.
                    MousePods[ProductId].MouseDataReceived += MouseDataReceived;
                    MousePods[ProductId].KeyPush += Device_KeyPush;
                    MousePods[ProductId].KeyRelease += Device_KeyRelease;
                    MousePods[ProductId].JoystickMove += Device_JoystickMove;
                    MousePods[ProductId].MousedRemoved += Device_MouseRemoved;

                    // Reports an insert only when a removal was recorded before, so the first Init
                    // after construction raises no MouseInserted.
                    if (spaceMouseBase.IsMouseRemoved)
                    {
                        spaceMouseBase.IsMouseRemoved = false;
                        Raise(MouseInserted, null);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// raising the removed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Device_MouseRemoved(object sender, EventArgs e)
        {
            // Removal is reported once per unplug. Later removal events are ignored until Init
            // clears the flag on the next insert, or data from the mouse clears it.
            if (!spaceMouseBase.IsMouseRemoved)
            {
                spaceMouseBase.IsMouseRemoved = true;
                Raise(MouseRemoved, e);
            }
        }

        /// <summary>
        /// data from the mouse shows it is present: a removal recorded before is cleared and
        /// reported as an insert
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MouseDataReceived(object sender, EventArgs e)
        {
            if (spaceMouseBase.IsMouseRemoved)
            {
                spaceMouseBase.IsMouseRemoved = false;
                Raise(MouseInserted, e);
            }
        }

        /// <summary>
        /// raising the joystick move event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Device_JoystickMove(object sender, EventArgs e)
        {
            Raise(JoystickMove, e);
        }

        /// <summary>
        /// raising the key release event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Device_KeyRelease(object sender, EventArgs e)
        {
            Raise(KeyRelease, e);
        }

        /// <summary>
        /// raising the key pressed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Device_KeyPush(object sender, EventArgs e)
        {
            Raise(KeyPush, e);
        }

        /// <summary>
        /// handling the joystick movements
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SpaceMouse_JoystickMove(object sender, EventArgs e)
        {
            // Expects a `JoysticEventArgs`. Pan gives the horizontal sign and Tilt the vertical
            // sign; positive Tilt is up and positive Pan is right.
            var joystickEventArgs = e as JoysticEventArgs;
            // The forwarded args hold only magnitudes, and the direction is carried by which
            // `OnMove*` method is called. For example, Pan = -30, Tilt = 12 becomes args (30, 12)
            // passed to OnMoveUpLeft.
            JoysticEventArgs args = new JoysticEventArgs(Math.Abs(joystickEventArgs.Pan), Math.Abs(joystickEventArgs.Tilt));
            // A centred stick (both zero) produces no move call. This check comes after args is
            // built.
            if (joystickEventArgs.Pan == 0 && joystickEventArgs.Tilt == 0)
            {
                return;
            }

            // Pure vertical motion: negative Tilt is down, and zero or positive Tilt is up.
            if (joystickEventArgs.Pan == 0)
            {
                if (joystickEventArgs.Tilt < 0)
                {
                    // In key mode, a straight move sends at most one arrow key, and only if
                    // StopAll is set. Clearing StopAll means further moves send nothing until the
                    // Stop key is pushed again. No `OnMove*` call is made in this mode.
                    if (SendKeyEvents)
                    {
                        if (StopAll)
                        {
                            SendKeyEvent(System.Windows.Forms.Keys.Down);
                            StopAll = false;
                        }
                    }
                    else
                        OnMoveDown(args);
                }
                else
                {                    
                    if (SendKeyEvents)
                    {
                        if (StopAll)
                        {
                            SendKeyEvent(System.Windows.Forms.Keys.Up);
                            StopAll = false;
                        }
                    }
                    else
                        OnMoveUp(args);
                }
            }
            else if (joystickEventArgs.Pan > 0)
            {
                // Pan > 0 with Tilt = 0 is a pure right move, handled like the other straight
                // directions.
                if (joystickEventArgs.Tilt == 0)
                {
                    if (SendKeyEvents)
                    {
                        if (StopAll)
                        {
                            SendKeyEvent(System.Windows.Forms.Keys.Right);
                            StopAll = false;
                        }
                    }
                    else
                        OnMoveRight(args);
                }
                else
                {
                    // Diagonal moves ignore SendKeyEvents and StopAll, so they always call the
                    // `OnMove*` methods, even in key mode.
                    if (joystickEventArgs.Tilt > 0)
                    {
                        OnMoveUpRight(args);
                    }
                    else
                        OnMoveDownRight(args);
                }
            }
            else if (joystickEventArgs.Tilt == 0)
            {
                // Here Pan < 0. With Tilt = 0 this is a pure left move, under the same key-mode
                // gating as up, down and right.
                if (SendKeyEvents)
                {
                    if (StopAll)
                    {
                        SendKeyEvent(System.Windows.Forms.Keys.Left);
                        StopAll = false;
                    }
                }
                else
                    OnMoveLeft(args);
            }
            else
            {
                // Pan < 0 with a nonzero Tilt: positive Tilt is up-left and negative Tilt is
                // down-left.
                if (joystickEventArgs.Tilt > 0)
                {
                    OnMoveUpLeft(args);
                }
                else
                    OnMoveDownLeft(args);
            }
        }

        #endregion // Method(s)
    }
}
