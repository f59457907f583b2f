using System;

namespace Dranetia.UniversalKeyboard.Win32
{
	/// <summary>
	/// A HID report as raw bytes; byte 0 is the report ID (0 on devices that use none).
	/// </summary>
	public abstract class Report
	{
		private byte[] m_Buffer;

		protected Report(HIDDevice device)
		{
			Device = device;
			m_Buffer = new byte[0];
		}

		public HIDDevice Device { get; private set; }

		public byte[] Buffer
		{
			get { return m_Buffer; }
		}

		public int BufferLength
		{
			get { return m_Buffer.Length; }
		}

		protected void SetBuffer(byte[] buffer)
		{
			m_Buffer = buffer;
		}
	}

	/// <summary>
	/// A report read from the device; subclasses lay the bytes out in ProcessData.
	/// </summary>
	public abstract class InputReport : Report
	{
		protected InputReport(HIDDevice device)
			: base(device)
		{
		}

		public void SetData(byte[] data)
		{
			SetBuffer(data);
			ProcessData();
		}

		public abstract void ProcessData();
	}

	/// <summary>
	/// A report to write to the device; starts as zeros of the device's output report length.
	/// </summary>
	public abstract class OutputReport : Report
	{
		protected OutputReport(HIDDevice device)
			: base(device)
		{
			SetBuffer(new byte[device.OutputLength]);
		}
	}
}
