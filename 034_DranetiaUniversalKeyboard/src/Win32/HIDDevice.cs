using System;
using System.IO;
using System.Linq;
using System.Threading;
using HidSharp;

namespace Dranetia.UniversalKeyboard.Win32
{
	/// <summary>
	/// A HID device opened by vendor and product ID. A reader thread turns each report into the
	/// subclass's InputReport and hands it to HandleDataReceived; a lost device ends in
	/// HandleDeviceRemoved. The OS side is HidSharp.
	/// </summary>
	public abstract class HIDDevice : Platform, IDisposable
	{
		private HidStream m_Stream;
		private Thread m_ReadThread;
		private volatile bool m_Disposed;

		public int InputLength { get; private set; }
		public int OutputLength { get; private set; }

		/// <summary>
		/// Opens the first device with these IDs that can be opened, as an instance of type (a
		/// HIDDevice subclass with a public parameterless constructor); null when there is none.
		/// </summary>
		public static HIDDevice FindDevice(int vendorId, int productId, Type type)
		{
			foreach (HidDevice hid in DeviceList.Local.GetHidDevices(vendorId, productId, null, null).ToList())
			{
				HidStream stream;
				if (!hid.TryOpen(out stream))
					continue;

				HIDDevice device = (HIDDevice)Activator.CreateInstance(type);
				device.Open(stream, hid.GetMaxInputReportLength(), hid.GetMaxOutputReportLength());
				return device;
			}
			return null;
		}

		private void Open(HidStream stream, int inputLength, int outputLength)
		{
			m_Stream = stream;
			m_Stream.ReadTimeout = Timeout.Infinite;
			InputLength = inputLength;
			OutputLength = outputLength;
			m_ReadThread = new Thread(ReadLoop);
			m_ReadThread.IsBackground = true;
			m_ReadThread.Start();
		}

		private void ReadLoop()
		{
			byte[] buffer = new byte[InputLength];
			while (!m_Disposed)
			{
				int count;
				try
				{
					count = m_Stream.Read(buffer, 0, buffer.Length);
				}
				catch (TimeoutException)
				{
					continue;
				}
				catch (Exception)
				{
					// Unplugged (IOException) or closed by Dispose (ObjectDisposedException).
					if (!m_Disposed)
						DeviceLost();
					return;
				}

				if (count > 0)
				{
					byte[] data = new byte[count];
					Array.Copy(buffer, data, count);
					ReportReceived(data);
				}
			}
		}

		/// <summary>
		/// Wraps one report read from the device and passes it on.
		/// </summary>
		internal void ReportReceived(byte[] data)
		{
			InputReport report = CreateInputReport();
			report.SetData(data);
			HandleDataReceived(report);
		}

		/// <summary>
		/// The device went away: tells the subclass and closes the stream.
		/// </summary>
		internal void DeviceLost()
		{
			HandleDeviceRemoved();
			Dispose();
		}

		public abstract InputReport CreateInputReport();

		/// <summary>
		/// Called on the reader thread for each report; the base does nothing with it.
		/// </summary>
		protected virtual void HandleDataReceived(InputReport inputReport)
		{
		}

		/// <summary>
		/// Called on the reader thread when the device goes away; the base does nothing more.
		/// </summary>
		protected virtual void HandleDeviceRemoved()
		{
		}

		public void Write(OutputReport outputReport)
		{
			if (m_Stream == null)
				throw new HIDDeviceException("The device is not open.");
			try
			{
				m_Stream.Write(outputReport.Buffer, 0, outputReport.BufferLength);
			}
			catch (IOException e)
			{
				throw new HIDDeviceException("Writing to the device failed.", e);
			}
		}

		public void Dispose()
		{
			m_Disposed = true;
			if (m_Stream != null)
			{
				m_Stream.Dispose();
				m_Stream = null;
			}
		}
	}
}
