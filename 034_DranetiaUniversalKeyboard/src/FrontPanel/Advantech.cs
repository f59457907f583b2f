/*
 * Wraps a HID front panel identified by a fixed vendor and product ID. GetFrontPanel locates the
 * device through HIDDevice.FindDevice. The public methods forward each call to the nested
 * AdvantechFrontPanel, which supplies this model's light count, color range, temperature count and
 * temperature names. FrontPanelExists instead queries WMI for a Plug and Play entity whose device
 * ID contains the same IDs, so it answers without opening the device. The wrapper disposes the
 * panel it holds, and the nested static classes give named byte values for light indices, colors
 * and special function codes.
 */
using System;
using System.Collections.Generic;
using System.Management;
using Dranetia.UniversalKeyboard.Win32;

namespace Dranetia.UniversalKeyboard.FrontPanel
{
	public class Advantech : IFrontPanel, IDisposable
	{
		/// <summary>
		/// These two IDs select the device both in GetFrontPanel and in the WMI match of
		/// FrontPanelExists, so changing one affects both lookups.
		/// </summary>
		public const int VendorId = 0x136A;
		public const int ProductId = 0x021D;

		internal Advantech(AdvantechFrontPanel panel)
		{
			this.Panel = panel;
		}

		public static Advantech GetFrontPanel()
		{
			AdvantechFrontPanel panel = null;

			// If FindDevice returns null or an object of another type, the as cast leaves panel
			// null and the caller receives null.
			panel = HIDDevice.FindDevice(VendorId, ProductId, typeof(AdvantechFrontPanel)) as AdvantechFrontPanel;
			if (panel == null)
			{
				return null;
			}

			return new Advantech(panel);
		}

		internal AdvantechFrontPanel Panel { get; private set; }

		public void SetLight(byte lightNumber, byte color, LightStates state)
		{
			this.Panel.SetLight(lightNumber, color, state);
		}

		public void AllLightsOn(byte color)
		{
			this.Panel.AllLightsOn(color);
		}

		public void AllLightsOff()
		{
			this.Panel.AllLightsOff();
		}

		public void AllLightsBlink(byte color)
		{
			this.Panel.AllLightsBlink(color);
		}

		public void SwitchToDownload()
		{
			this.Panel.SwitchToDownload();
		}

		public float GetTemperature(int index)
		{
			return this.Panel.GetTemperature(index);
		}

		public string GetTemperatureNameFromIndex(int index)
		{
			return this.Panel.GetTemperatureNameFromIndex(index);
		}

		public void SendSpecialFunction(uint function)
		{
			this.Panel.SendSpecialFunction(function);
		}

		public void SendSpecialFunction2(uint function, uint data1, uint data2)
		{
			this.Panel.SendSpecialFunction2(function, data1, data2);
		}

		public int LightCount
		{
			get
			{
				return this.Panel.LightCount;
			}
		}

		public int MaxColor
		{
			get
			{
				return this.Panel.MaxColor;
			}
		}

		public void Dispose()
		{
			if (this.Panel != null)
			{
				this.Panel.Dispose();
			}
		}

		public static bool FrontPanelExists()
		{
			// With these constants, x4 formats 0x136A as 136a and 0x021D as 021d, and
			// ToUpperInvariant then gives VID_136A&PID_021D.
			string deviceId = string.Format("VID_{0:x4}&PID_{1:x4}", VendorId, ProductId).ToUpperInvariant();

			// Connects to the local machine's cimv2 namespace. If the connection fails, Connect
			// throws instead of the method returning false.
			ManagementScope scope = new ManagementScope(@"\\.\root\cimv2");
			scope.Connect();

			ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_PnPEntity");

			ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query);

			ManagementObjectCollection devices = searcher.Get();

			// Walks every Plug and Play entity and returns true at the first one whose upper-cased
			// DeviceID contains the pattern. Entities without a string DeviceID are skipped.
			foreach (ManagementObject mobj in devices)
			{
				string id = mobj["DeviceID"] as string;
				if (id != null && id.ToUpper().Contains(deviceId))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Fixes the values the generic base relies on. There are 10 lights packed two per byte
		/// into 5-byte light arrays, colors 0 to 3, and two 16-bit temperature readings in each
		/// input report.
		/// </summary>
		internal class AdvantechFrontPanel : FrontPanelBase<AdvantechFrontPanel>
		{
			private readonly static Dictionary<int, string> TemperatureNamesInternal = new Dictionary<int, string>
			{
				{ 0, "Internal temperature" },
				{ 1, "Board temperature" },
			};

			public override void SwitchToDownload()
			{
				// Sends code 1 through the special-function report that the base class builds.
				SendSpecialFunction((uint)SpecialFunctions.SwitchToDownload);
			}

			public override int LightCount
			{
				get
				{
					return 10;
				}
			}

			public override int MaxColor
			{
				get
				{
					return 3;
				}
			}

			public override int TemperatureCount
			{
				get
				{
					return 2;
				}
			}

			public override Dictionary<int, string> TemperatureNames
			{
				get
				{
					return TemperatureNamesInternal;
				}
			}

			public enum SpecialFunctions
            {
                GetVersion				= 0x00,
                SwitchToDownload		= 0x01,
                StopReports				= 0x02,
                StartReports			= 0x03,
                ForceResponse			= 0x06
            }
		}

		/// <summary>
		/// Light indices run 0 to 9, matching LightCount 10; SetLight rejects 10 and above.
		/// </summary>
		public static class LightNumbers
        {
			public const byte SoftwareStatus = 0;
            public const byte PrimaryLan = 1;
            public const byte SecondaryLan = 2;
            public const byte HardwareStatus = 3;
            public const byte HardDrive6 = 4;
            public const byte HardDrive5 = 5;
            public const byte HardDrive4 = 6;
            public const byte HardDrive3 = 7;
            public const byte HardDrive2 = 8;
            public const byte HardDrive1 = 9;
        }

		/// <summary>
		/// All three values are within MaxColor 3, so SetLight and the All methods accept them.
		/// </summary>
		public static class LightColors
		{
			public const byte Green = 1;
			public const byte Red = 2;
			public const byte Amber = 3;
		}

		public static class SpecialFunctions
        {
            public const byte GetVersion = 0;
            public const byte SwitchToDownload = 1;
            public const byte StopReports = 2;
            public const byte StartReports = 3;
            public const byte ForceResponse = 6;
		}
	}
}
