using System;

namespace Dranetia.UniversalKeyboard.Win32
{
	/// <summary>
	/// Raised when a HID device can't be opened, read or written.
	/// </summary>
	public class HIDDeviceException : ApplicationException
	{
		public HIDDeviceException(string message)
			: base(message)
		{
		}

		public HIDDeviceException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
