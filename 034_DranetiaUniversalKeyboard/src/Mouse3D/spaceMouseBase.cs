namespace Dranetia.UniversalKeyboard.Mouse3D
{
    using System;
    using System.Linq;
    using System.Management;

    using Dranetia.UniversalKeyboard.EventParams;
    using Dranetia.UniversalKeyboard.Win32;

    /// <summary>
    /// Represents a device that sends input relative to a spatial reference e.g. vector input
    /// </summary>
    internal abstract class spaceMouseBase : HIDDevice
    {
        #region events
        // Events that clients can use.
        public event EventHandler KeyPush;
        public event EventHandler KeyRelease;

        public event EventHandler JoystickMove;
        public event EventHandler MousedRemoved;

        public event EventHandler MouseDataReceived;

        #endregion

        #region Raise events protected properties
        /// <summary>
        /// Layer of access over the _notifyKeyPush EventHandler
        /// So that calling the event now uses the event raising pattern
        /// Therefore all the parameters of the event, including sender 
        /// will be correct
        /// </summary>
        protected EventHandler KeyPushEvnt
        {
            // A derived class cannot invoke a base-class event directly, so these properties
            // expose the delegates for use with Raise.
            get { return KeyPush; }
        }

        /// <summary>
        /// Layer of access over the _notifyKeyRelease EventHandler
        /// So that calling the event now uses the event raising pattern
        /// Therefore all the parameters of the event, including sender 
        /// will be correct
        /// </summary>
        protected EventHandler KeyReleaseEvnt
        {
            get { return KeyRelease; }
        }

        /// <summary>
        /// Layer of access over the _notifyJoystickMove EventHandler
        /// So that calling the event now uses the event raising pattern
        /// Therefore all the parameters of the event, including sender 
        /// will be correct
        /// </summary>
        protected EventHandler JoystickEvnt
        {
            get { return JoystickMove; }
        }

        /// <summary>
        /// Slot 0 holds the last pan value and slot 1 the last tilt value. Slot 2 holds the last
        /// keycode raised from a twist or a button. Derived code indexes 0 to 2, so the array must
        /// keep length 3.
        /// </summary>
        protected int[] LastJoystickEvent { get; set; }

        public static bool IsMouseRemoved
        {
            get
            {
                return _isMouseRemoved;
            }
            set
            {
                _isMouseRemoved = value;
            }
        }

        /// <summary>
        /// Represents a single device that sends spatial input.
        /// </summary>
        public spaceMouseBase()
        {
            // Create reference to last joystick event.
            LastJoystickEvent = new int[3];
        }



        /// <summary>
        /// The client is told about the removal before the derived class resets its state.
        /// </summary>
        protected override void HandleDeviceRemoved()
        {
            // We don't do any special handling, so just tell the client that the device is unplugged.
            this.Raise(MousedRemoved, null);

            this.HandleDeviceUnplugged();
        }

        /// <summary>
        /// Raised for every report, before parsing, including reports the derived class then drops.
        /// </summary>
        protected override void HandleDataReceived(InputReport inputReport)
        {
            // tell the client that we got some data.
            this.Raise(MouseDataReceived, null);

            this.HandleAcquiredData(inputReport);
        }

        #endregion   // protected properties


        #region protected methods
        /// <summary>
        /// HandleDeviceUnplugged
        /// </summary>
        /// Handles when a mouse is unplugged. No base action is needed for this event.
        /// <returns>
        /// Description: typically an extended class will reset some phase of its data. 
        /// </returns>
        protected abstract void HandleDeviceUnplugged();

        /// <summary>
        /// Handles data specific for the device type
        /// </summary>
        /// <param name="inputReport">Information specific to the device</param>
        protected abstract void HandleAcquiredData(InputReport inputReport);
        #endregion


        #region internal methods
        /// <summary>FindSpecifiedDevice
        /// Looks up the device with the given vendor and product ids. Only the 0x46d vendor id is searched.
        /// </summary>
        /// <returns>
        /// The matching SpacemouseInputDevice, or null if none was found.
        /// </returns>
        public static SpacemouseInputDevice FindSpecifiedDevice(int VendorId, int ProductId)
        {
            SpacemouseInputDevice device = null;
            // Any other vendor id returns null without a lookup, so callers must handle null.
            if (VendorId == 0x46d)
            {
                device = (SpacemouseInputDevice)Mouse3D.SpacemouseInputDevice.FindDevice(VendorId, ProductId, typeof(SpacemouseInputDevice));
            }

            return device;
        }

        /// Raise
        /// Raises an EventHandler for custom events. This consolidates checking if the client is hooked up to a handler and
        /// if it is, raises the event appropriately.
        /// <param name="handler">System.EventHandler representing the event to raise.</param>
        /// <param name="args">System.EventArgs containing any custom arguments from the system.</param>
        /// <returns>
        /// n/a
        /// </returns>
        protected virtual void Raise(System.EventHandler handler, System.EventArgs args)
        {
            // An event with no subscribers is null. The delegate arrives as a parameter, so an
            // unsubscribe between the check and the call cannot null it.
            if (handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>CreateInputReport
        /// Creates an instance of the Mouse3dInputReport class.
        /// </summary>
        /// <returns>
        /// An instance of Mouse3dInputReport.
        /// </returns>
        public override InputReport CreateInputReport()
        {
            // Every report created here is bound to this device.
            return new SpaceMouseInputReport(this);
        }

        /// <summary>
        /// Sets an element of the LastJoysticVector array (pertaining to moving the device
        /// thrown a vector) to zero.
        /// </summary>
        protected void EmptyLastJoystickMove()
        {
            // Only the pan and tilt slots are cleared. Slot 2 keeps its keycode so a pending twist
            // release can still send it.
            LastJoystickEvent[0] = 0;
            LastJoystickEvent[1] = 0;
        }

        /// <summary>
        /// Sets an element of the LastJoysticVector array (pertaining to twisting the device)
        /// to zero.
        /// </summary>
        protected void EmptyLastJoystickTwist()
        {
            LastJoystickEvent[2] = 0;
        }

        #endregion

        // Underlying properties for the spaceMouseBase.IsMouseRemoved property
        private static bool _isMouseRemoved = true;
    }
}
