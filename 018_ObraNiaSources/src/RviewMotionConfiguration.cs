using Integral.Rview;

namespace ObraNia.Sources
{
	/// <summary>
	/// Extends the MotionConfiguration class to allow additional customisation of behaviour.
	/// </summary>
	public class RViewMotionConfiguration : MotionConfiguration
	{
		#region Constructors
		
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="motionMasks"></param>
		public RViewMotionConfiguration(params IMotionMask[] motionMasks) : base(motionMasks)
		{
		}
		#endregion Constructors 

		#region Properties

		/// <summary>
		/// Gets and sets the maximum pre alarm times for a camera
		/// </summary>
		public decimal MaxPreAlarmSeconds { get; set; }

		/// <summary>
		/// Fixed at one mask. The setter ignores any value, so the base type cannot raise this
		/// limit.
		/// </summary>
		public override int MaxMotionMasks 
		{
			get
			{
				return 1;
			}

			set {}
		}
		/// <summary>
		/// Fixed at 10000. Assignments are ignored, so this limit always applies.
		/// </summary>
		public override int MaxSensitivity
		{
			get
			{
				return 10000;
			}

			set{}
		}
		#endregion Public Properties
	}
}
