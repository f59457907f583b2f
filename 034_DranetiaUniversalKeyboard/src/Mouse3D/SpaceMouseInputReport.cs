namespace Dranetia.UniversalKeyboard.Mouse3D
{
    using System;

    using Dranetia.UniversalKeyboard.Win32;

    /// <summary>
    /// Represents data sent from a HID device.
    /// </summary>
    internal class SpaceMouseInputReport : InputReport
    {
        /// <summary>
        /// Contains device-specific data and information.
        /// </summary>
        public SpaceMouseControls.InputData ReportData { get; set; }

        /// <summary>
        /// Implements the HID report processing to align the raw buffer of data passed up from
        /// the driver into a structured array of device-specific values and keycodes.
        /// </summary>
        /// <param name="hidDevice">The HID device that adopts the HIDDevice base class that will send
        /// a specific report.</param>
        public SpaceMouseInputReport(HIDDevice hidDevice)
            : base(hidDevice)
        {
        }

        /// <summary>
        /// Overlays the filled Buffer onto InputData. ReportData is a copy, so later changes to
        /// Buffer do not affect it.
        /// </summary>
        public override void ProcessData()
        {
            this.ReportData = SpaceMouseControls.GetInputReport(this.Buffer);
        }
    }
}
