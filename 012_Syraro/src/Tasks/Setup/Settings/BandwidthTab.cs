/*
 * Settings tab for bandwidth limits. The saved value is kept positive in LocalCache but exposed
 * negated. The live limit goes to BandwidthControl only when it changes. A trackbar value is
 * turned into a display label.
 */
using System;
using Integral.Common.Persistence;

namespace Syraro.Tasks.Setup.Settings
{
	public class BandwidthTab : TabPageBase
	{
		private int _lastUpdatedBandwidthVal = 0;

		public BandwidthTab()
			: base()
		{
		}

		public int SavedBandwidth
		{
			get
			{
				// A stored 500 reads as -500, and setting -500 stores 500 and saves.
				return -LocalCache.Instance.BandwidthValue;
			}
			set
			{
				LocalCache.Instance.BandwidthValue = Math.Abs(value);
				LocalCache.Instance.Save();
			}
		}

		public int TempBandwidth
		{
			get;
			set;
		}

		public void UpdateBandwidthValues(int value)
		{
			try
			{
				if (_lastUpdatedBandwidthVal != value)
				{
					_lastUpdatedBandwidthVal = value;
					IntegralApplication.BandwidthControl.SetBandwidth(Math.Abs(value));
				}
			}
			catch(Exception)
			{
				this.SendStatusUpdate(Properties.Resources.BW_CannotCommunicateCOM, new TimeSpan(0, 0, 10));
			}
		}

		public string LabelFromTrackBarValue(int value)
		{
			string retVal = String.Empty;

			if (value == 0)
			{
				retVal = Properties.Resources.BW_NoLimit;
			}
			else if (Math.Abs(value) > 1000)
			{
				retVal = String.Format(Properties.Resources.BW_MoreThanSecond, (Math.Abs((float)value)/1000.0));
			}
			else
			{
				// 50 gives 1000/50 = 20 fps, and 20 gives 50, capped at 30; magnitudes over 1000
				// show seconds instead, so -2500 shows 2.5.
				float temp = 1000 / Math.Abs((float)value);

				if (temp > 30)
					temp = 30;

				retVal = String.Format(Properties.Resources.BW_FPS, temp);
			}

			return retVal;
		}
	}
}
