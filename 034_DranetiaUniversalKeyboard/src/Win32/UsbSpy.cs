using System;
using System.Linq;
using System.Windows.Forms;
using HidSharp;

namespace Dranetia.UniversalKeyboard.Win32
{
	/// <summary>
	/// Watches for HID devices being plugged in or out and raises UsbEvent. One instance per
	/// process; it owns a hidden window whose handle tells users that the spy is running.
	/// </summary>
	public class UsbSpy : NativeWindow
	{
		public enum UsbStatus
		{
			Inserted,
			Removed
		}

		public delegate void UsbEventHandler(object sender, UsbStatus usbStatus);

		public event UsbEventHandler UsbEvent;

		private static readonly Lazy<UsbSpy> _instance = new Lazy<UsbSpy>(() => new UsbSpy());

		public static UsbSpy Instance
		{
			get { return _instance.Value; }
		}

		private int _deviceCount;

		private UsbSpy()
		{
			try
			{
				CreateHandle(new CreateParams());
			}
			catch (Exception)
			{
				// No window system: Handle stays IntPtr.Zero.
			}

			_deviceCount = DeviceList.Local.GetHidDevices().Count();
			DeviceList.Local.Changed += DeviceList_Changed;
		}

		/// <summary>
		/// The device list tells only that something changed; more HID devices than before is an
		/// insert, fewer a removal.
		/// </summary>
		private void DeviceList_Changed(object sender, DeviceListChangedEventArgs e)
		{
			int count = DeviceList.Local.GetHidDevices().Count();
			int before = _deviceCount;
			_deviceCount = count;

			UsbEventHandler handler = UsbEvent;
			if (handler == null || count == before)
				return;

			handler(this, count > before ? UsbStatus.Inserted : UsbStatus.Removed);
		}
	}
}
