/*
 * Implements the HID report handling shared by front panels. A nongeneric base declares the panel
 * operations and model constants. The generic base encodes light and special-function commands
 * into output reports and decodes temperatures from input reports. Commands build a
 * PanelOutputReport, fill its two light arrays and call Send, which lays out the bytes and writes
 * them through the panel. Incoming data passes through CreateInputReport and HandleDataReceived,
 * which keeps the latest PanelInputReport for GetTemperature to read.
 */
using Dranetia.UniversalKeyboard.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Dranetia.UniversalKeyboard.FrontPanel
{
	abstract class FrontPanelBase : HIDDevice, IFrontPanel
	{
		public abstract void SetLight(byte lightNumber, byte color, LightStates state);
		public abstract void AllLightsOn(byte color);
		public abstract void AllLightsOff();
		public abstract void AllLightsBlink(byte color);
		public abstract void SwitchToDownload();

		public abstract float GetTemperature(int index);

		public abstract string GetTemperatureNameFromIndex(int index);

		public abstract void SendSpecialFunction(uint function);
		public abstract void SendSpecialFunction2(uint function, uint data1, uint data2);


		public abstract int LightCount { get; }
		public abstract int MaxColor { get; }
		public abstract int TemperatureCount { get; }
		public abstract Dictionary<int, string> TemperatureNames { get; }

		internal class PanelInputReport<T> : InputReport where T : FrontPanelBase
		{
			public PanelInputReport(T panel)
				: base(panel)
			{
				this.Panel = panel;
				Keys = new byte[2];
				Temperatures = new UInt16[Panel.TemperatureCount];
				Voltages = new UInt16[2];
			}

			public T Panel { get; protected set; }

			public override void ProcessData()
			{
				// With two temperatures the parsed layout needs 11 bytes: byte 0 is skipped, then
				// two key bytes, four temperature bytes and four voltage bytes. A shorter buffer
				// is ignored, after breaking into an attached debugger.
				if (this.BufferLength < 11)
				{
					if (Debugger.IsAttached)
					{
						Debugger.Break();
					}
					return;
				}

				Keys[0] = this.Buffer[1];
				Keys[1] = this.Buffer[2];

				int offset = 3;
				for (int i = 0; i < Temperatures.Length; i++)
				{
					// Each reading is two bytes in the platform's byte order, starting at offset
					// 3.
					Temperatures[i] = BitConverter.ToUInt16(this.Buffer, offset);
					offset += 2;
				}

				Voltages[0] = BitConverter.ToUInt16(this.Buffer, offset);
				Voltages[1] = BitConverter.ToUInt16(this.Buffer, offset + 2);
			}

			public byte[] Keys { get; private set; }
			public UInt16[] Temperatures { get; private set; }
			public UInt16[] Voltages { get; private set; }
		}

		internal class PanelOutputReport<T> : OutputReport where T : FrontPanelBase
		{
            public PanelOutputReport(T panel)
                : base(panel)
            {
                this.Panel = panel;
                this.ReportNumber = 0x00;
                // Two lights share one byte, so LightCount 10 gives 5 bytes per array.
                this.Lights1 = new byte[panel.LightCount / 2];
                this.Lights2 = new byte[panel.LightCount / 2];
            }

			public virtual void Send()
			{
				// The buffer is rebuilt from the current arrays on every Send, so changes made to
				// the arrays after construction are included.
				SetBuffer(CreateData());

				Panel.Write(this);
			}

			public virtual byte[] CreateData()
			{
				// Lays out the report number, then Lights1, then Lights2; with 5-byte arrays that
				// makes 11 bytes.
				byte[] data = new byte[GetDataSize()];

				data[0] = this.ReportNumber;

				Array.Copy(this.Lights1, 0, data, 1, this.Lights1.Length);
				Array.Copy(this.Lights2, 0, data, 1 + this.Lights1.Length, this.Lights2.Length);

				return data;
			}

			public virtual int GetDataSize()
			{
				return 1 + Lights1.Length + Lights2.Length;
			}

			public T Panel { get; protected set; }

			public byte ReportNumber { get; set; }
			public byte[] Lights1 { get; protected set; }
			public byte[] Lights2 { get; protected set; }
		}
	}

	abstract class FrontPanelBase<T> : FrontPanelBase where T : FrontPanelBase
    {
		public override void SetLight(byte lightNumber, byte color, LightStates state)
		{
			if (lightNumber >= this.LightCount)
			{
				throw new ArgumentOutOfRangeException("lightNumber");
			}

			if (color > MaxColor)
			{
				throw new ArgumentOutOfRangeException("color");
			}

			PanelOutputReport<T> rep = new PanelOutputReport<T>(this as T);
			rep.ReportNumber = 0x00;

			// Even lights use the low nibble and odd lights the high nibble. For example, light 7
			// with color 2 gives index 3 and offset 4, and (0x08|2)<<4 = 0xA0. Every other byte of
			// the report stays 0.
			int arrayIndex = lightNumber / 2;
			int offset = (lightNumber % 2) * 4;

			// Off writes the 0x08 bit alone in both arrays. On writes 0x08 plus the color in both
			// arrays. Blink writes the color only in Lights1 and plain 0x08 in Lights2.
			switch (state)
			{
				case LightStates.Off:
					rep.Lights1[arrayIndex] = (byte)(0x08 << offset);
					rep.Lights2[arrayIndex] = (byte)(0x08 << offset);
					break;
				case LightStates.On:
					rep.Lights1[arrayIndex] = (byte)((0x08 | color) << offset);
					rep.Lights2[arrayIndex] = (byte)((0x08 | color) << offset);
					break;
				case LightStates.Blink:
					rep.Lights1[arrayIndex] = (byte)((0x08 | color) << offset);
					rep.Lights2[arrayIndex] = (byte)(0x08 << offset);
					break;
				default:
					throw new ArgumentOutOfRangeException("state");
			}

			rep.Send();
		}

		public override void AllLightsOn(byte color)
		{
			if (color > MaxColor)
			{
				throw new ArgumentOutOfRangeException("color");
			}

			PanelOutputReport<T> rep = new PanelOutputReport<T>(this as T);
			rep.ReportNumber = 0x00;

			for (int i = 0; i < rep.Lights1.Length; i++)
			{
				// Writes the same nibble into both halves of each byte; color 1 gives 0x99.
				rep.Lights1[i] = (byte)(0x08 | color | ((0x08 | color) << 4));
				rep.Lights2[i] = (byte)(0x08 | color | ((0x08 | color) << 4));
			}

			rep.Send();
		}

		public override void AllLightsOff()
		{
			PanelOutputReport<T> rep = new PanelOutputReport<T>(this as T);
			rep.ReportNumber = 0x00;

			for (int i = 0; i < rep.Lights1.Length; i++)
			{
				// 0x88 is the Off nibble in both halves, the same value SetLight writes for a
				// single light.
				rep.Lights1[i] = 0x88;
				rep.Lights2[i] = 0x88;
			}

			rep.Send();
		}

		public override void AllLightsBlink(byte color)
		{
			if (color > MaxColor)
			{
				throw new ArgumentOutOfRangeException("color");
			}

			PanelOutputReport<T> rep = new PanelOutputReport<T>(this as T);
			rep.ReportNumber = 0x00;

			for (int i = 0; i < rep.Lights1.Length; i++)
			{
				rep.Lights1[i] = (byte)(0x08 | color | ((0x08 | color) << 4));
				rep.Lights2[i] = 0x88;
			}

			rep.Send();
		}

		public override float GetTemperature(int index)
		{
			// Copies the reference once, and returns 0 until the first report has been received.
			PanelInputReport<T> rep = LastInputReport;
			if (rep == null)
			{
				return 0.0f;
			}
			
			// Divides the raw value by 10, so 253 becomes 25.3. An index outside 0 to
			// TemperatureCount-1 throws IndexOutOfRangeException.
			return ((float)(rep.Temperatures[index])) / 10;
		}

		public override string GetTemperatureNameFromIndex(int index)
		{
			string name;
			if (!TemperatureNames.TryGetValue(index, out name))
			{
				name = "Unknown Temperature";
			}
			return name;
		}

		public override void SendSpecialFunction2(uint function, uint data1, uint data2)
		{
			throw new NotSupportedException();
		}


		public override void SendSpecialFunction(uint function)
		{
			PanelOutputReport<T> rep = new PanelOutputReport<T>(this as T);
			rep.ReportNumber = 0x00;

			// Special functions reuse the light layout: 0xFF goes in the first Lights1 byte, then
			// the low byte of the function code, and higher bits of function are dropped.
			rep.Lights1[0] = 0xFF;
			rep.Lights1[1] = (byte)function;
			rep.Send();
		}

		public override InputReport CreateInputReport()
		{
			// Builds the report through reflection, so each concrete T gets its own
			// PanelInputReport<T> bound to that panel.
			return Activator.CreateInstance(typeof(PanelInputReport<T>), this as T) as InputReport;
		}

		protected PanelInputReport<T> LastInputReport { get; set; }

		protected override void HandleDataReceived(InputReport oInRep)
		{
			base.HandleDataReceived(oInRep);

			// Runs the base handling first, then keeps the report if it is a PanelInputReport<T>.
			// Any other report type sets this property to null.
			this.LastInputReport = oInRep as PanelInputReport<T>;
		}
	}
}
