using System;

namespace Syraro.Tasks.ModifySearch
{
	/// <summary>
	/// This wraps a TimeSpan object to provide a
	/// time bias conversion between universal
	/// time (UTC) and local time (which includes
	/// daylight savings time)
	/// </summary>
	public class TimeBias
	{
		TimeSpan timSpan;
		TimeSpan dst;



		// Create a TimeBias for the local time zone
		public TimeBias()
			: this(TimeZoneInfo.Local.BaseUtcOffset, TimeZone.CurrentTimeZone.GetDaylightChanges(DateTime.Now.Year).Delta) { }

		/// <summary>
		/// Setup a new <see cref="TimeBias"/> according to
		/// the time offset provided.  This is where the 
		/// magic is.  The class stores bias internally as
		/// if it is non-daylight savings time (aka winter), and
		/// it appropriately converts time when daylight
		/// savings time is in effect (summer).
		/// </summary>
		/// <param name="offset">This can either be
		/// a Winter time or Summer (DST) time offset</param>
		public TimeBias(TimeSpan offset)
		{
			// The DST delta is read for the current year only, so a range spanning a year whose
			// rules differ still uses this year's delta.
			DSTOffset = TimeZone.CurrentTimeZone.GetDaylightChanges(DateTime.Now.Year).Delta;

			// An offset given while DST is in effect is treated as the summer bias and stored back
			// as standard. For example, +2h in summer with a 1h delta is stored as +1h.
			if (DateTime.Now.IsDaylightSavingTime())
				DaylightTimeSpan = offset;
			else
				StandardTimeSpan = offset;
		}

		public TimeBias(TimeSpan offset, TimeSpan dst)
		{
			// The offset is taken as the standard (winter) bias directly, whatever season it is
			// now.
			StandardTimeSpan = offset;
			DSTOffset = dst;
		}



		/// <param name="local">A <see cref="DateTime"/> in
		/// your local time zone to convert to utc time</param>
		/// <returns>A <see cref="DateTime"/> that is UTC</returns>
		public DateTime ToUniversal(DateTime local)
		{
			local = DateTime.SpecifyKind(local, DateTimeKind.Local);

			// The DST test uses the machine's own zone rules, not this bias. A bias for another
			// zone therefore switches at the local machine's DST dates.
			if (local.IsDaylightSavingTime())
				return DateTime.SpecifyKind(local, DateTimeKind.Utc).Subtract(DaylightTimeSpan);
			else
				return  DateTime.SpecifyKind(local, DateTimeKind.Utc).Subtract(StandardTimeSpan);

		}

		/// <param name="utc">A <see cref="DateTime"/> that is UTC</param>
		/// <returns>A local <see cref="DateTime"/></returns>
		public DateTime ToLocal(DateTime utc)
		{
			utc = DateTime.SpecifyKind(utc, DateTimeKind.Utc);

			// The season is judged from the UTC value converted with the machine's zone, which can
			// differ from the season at the target offset near a changeover.
			if (utc.ToLocalTime().IsDaylightSavingTime())
				return DateTime.SpecifyKind(utc.Add(DaylightTimeSpan), DateTimeKind.Local);
			else
				return DateTime.SpecifyKind(utc.Add(StandardTimeSpan), DateTimeKind.Local);
		}


		/// <summary>
		/// Returns a default <see cref="TimeBias"/> for GMT time
		/// </summary>
		public static TimeBias GMTTimeBias
		{
			// A zero delta makes the standard and daylight bias equal, so both branches of the
			// conversions give the same result.
			get { return new TimeBias(TimeSpan.Zero, TimeSpan.Zero);}
		}

		/// <summary>
		/// Returns a default <see cref="TimeBias"/> for local time
		/// </summary>
		public static TimeBias LocalTimeBias
		{
			get { return new TimeBias(); }
		}

		/// <summary>
		/// Bias to apply to UTC time to convert it to local time
		/// when local is not Daylight Savings (or Summertime) if
		/// the timezone you are in observes DST (most of the US, 
		/// Most of Europe).  It is the default offset by Windows.
		/// </summary>
		public TimeSpan StandardTimeSpan
		{
			get { return timSpan; }
			set { timSpan = value; }
		}


		/// <summary>
		/// Bias to apply to UTC time to convert it to local time
		/// when local is Daylight Savings (or Summertime) if
		/// the timezone you are in observes DST (most of the US, 
		/// Most of Europe).
		/// </summary>
		public TimeSpan DaylightTimeSpan
		{
			// The daylight bias is always derived as standard plus delta and is never stored. For
			// example, standard +1h and delta 1h give +2h.
			get { return (StandardTimeSpan.Add(DSTOffset)); }
			// Setting the daylight bias rewrites the standard bias. DSTOffset must already be set,
			// or the subtraction uses a stale delta.
			set { StandardTimeSpan = (value.Subtract(DSTOffset)); }
		}



		/// <summary>
		/// Number of hours to add or 
		/// substract to DST time to  
		/// get the time of the timezone
		/// recorded in your timzone
		/// </summary>
		public TimeSpan DSTOffset
		{
			get { return dst; }
			set { dst = value; }
		}

	}
}
