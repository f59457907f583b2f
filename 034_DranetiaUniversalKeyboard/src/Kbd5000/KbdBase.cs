/*
 * Base for the HID keyboard modules. Device removal raises KeyboardRemoved and then calls the
 * subclass's HandleDeviceUnplugged, and each input report goes straight to the subclass's
 * HandleAcquiredData. Subclasses raise their own events through Raise using the protected getters,
 * and they keep the last key, joystick and jog/shuttle values in arrays that the Empty methods
 * reset. FindSpecifiedDevice picks the subclass from the product id, and SendBuffer writes output
 * reports.
 */
using System;
using Dranetia.UniversalKeyboard.Win32;

namespace Dranetia.UniversalKeyboard.Kbd5000
{
    internal enum KeyboardModules
    {
        T100,
        T20
    }

    internal abstract class KbdBase : HIDDevice
    {
        protected const string ZERO = "0";
        protected const string NEG_ONE = "-1";
        protected abstract void HandleDeviceUnplugged();

        protected abstract void HandleAcquiredData(InputReport inputReport);

        /// <summary>
        /// These fields are static, so the last key number and the removed flag are shared by every
        /// module instance rather than kept per device.
        /// </summary>
        private static string _lastKeyNum = "-1";
        private static bool _isKeyboardRemoved = true;

        protected int LastKeyPushed { get; set; }
        /// <summary>
        /// Three slots: EmptyLastJoystickMove clears 0 and 1 together and EmptyLastJoystickTwist
        /// clears 2 alone. LastJogShuttleEvent holds the jog in 0 and the shuttle in 1.
        /// </summary>
        protected int[] LastJoystickEvent { get; set; }
        protected int[] LastJogShuttleEvent { get; set; }

        protected string LastKeyNum
        {
            get
            {
                return _lastKeyNum;
            }
            set
            {
                _lastKeyNum = value;
            }
        }

        public static bool IsKeyboardRemoved
        {
            get
            {
                return _isKeyboardRemoved;
            }
            set
            {
                _isKeyboardRemoved = value;
            }
        }

        public event EventHandler KeyPush;
        public event EventHandler KeyRelease;
        public event EventHandler JoystickMove;
        public event EventHandler KeyboardRemoved;

        /// <summary>
        /// An event can be invoked only inside the class that declares it, so these getters hand
        /// the current delegates to subclasses to pass to Raise.
        /// </summary>
        protected EventHandler KeyPushEvnt
        {
            get
            {
                return KeyPush;
            }
        }

        protected EventHandler KeyReleaseEvnt
        {
            get
            {
                return KeyRelease;
            }
        }

        protected EventHandler JoystickEvnt
        {
            get
            {
                return JoystickMove;
            }
        }

        /// <summary>
        /// KeyboardRemoved is raised before the subclass does its own handling of the unplug.
        /// </summary>
        protected override void HandleDeviceRemoved()
        {
            Raise(KeyboardRemoved, null);
            HandleDeviceUnplugged();
        }

        protected override void HandleDataReceived(InputReport inputReport)
        {
            HandleAcquiredData(inputReport);
        }

        public KbdBase()
        {
            LastKeyPushed = int.Parse(ZERO);
            LastJoystickEvent = new int[3];
            LastJogShuttleEvent = new int[2];
        }

        protected void EmptyLastJog()
        {
            LastJogShuttleEvent[0] = 0;
        }

        protected void EmptyLastShuttle()
        {
            LastJogShuttleEvent[1] = 0;
        }

        protected void EmptyLastJoystickMove()
        {
            LastJoystickEvent[0] = 0;
            LastJoystickEvent[1] = 0;
        }

        protected void EmptyLastJoystickTwist()
        {
            LastJoystickEvent[2] = 0;
        }

        /// <summary>
        /// Returns null for any other vendor id, or for a product id other than 527, 528 or 529.
        /// </summary>
        public static KbdBase FindSpecifiedDevice(int vendorId, int productId)
        {
            KbdBase device = null;

            const int NewTechVendor = 0x136A;

            switch (vendorId)
            {
                case NewTechVendor:
                    switch(productId)
                    {
                        case 527:
                            device = (KbdKeypad)FindDevice(vendorId, productId, typeof(KbdKeypad));
                            break;
                        case 528:
                            device = (KbdJoystick)FindDevice(vendorId, productId, typeof(KbdJoystick));                        
                            break;
                        case 529:
                            device = (KbdJog)FindDevice(vendorId, productId, typeof(KbdJog));
                            break;
                    }
                    break;
            }

            return device;
        }

        /// <summary>
        /// Write failures are swallowed, including those after the cable is unplugged and plugged
        /// back in, so the caller gets no sign of whether the buffer was sent.
        /// </summary>
        public void SendBuffer(Byte[] buffer)
        {
            KbdOutputReport Report = new KbdOutputReport(this);
            Report.SendData(buffer);

            try
            {
                Write(Report);
            }
            catch (HIDDeviceException)
            {
                // the data was probably not sent successfully
            }
            catch (Exception)
            {
                //// when usb cable is unplugged and then plugged back in this one occurs (InvalidOperation).
                //// since we don't care if we weren't able to send data to an non existant keyboard object, 
                //// just dump the error occured here and move on
            }
        }

        /// <summary>
        /// LastKeyNum is reset to "-1" on every call, whether or not anyone subscribed to the
        /// handler.
        /// </summary>
        protected virtual void Raise(EventHandler handler, EventArgs args)
        {
            if (handler != null)
            {
                handler(this, args);
            }

            LastKeyNum = NEG_ONE;
        }

        public override InputReport CreateInputReport()
        {
            return new KbdInputReport(this);
        }
    }
}
