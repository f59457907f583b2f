/*
 * Holds one camera's settings as virtual auto-properties with no validation or range limits, so
 * each starts at zero or false and keeps exactly the value a caller sets; subclasses may override
 * any of them.
 */
namespace ObraNia.Sources
{
	public class CameraConfiguration : ICameraConfiguration
	{
		#region ICameraConfiguration IMPLEMENTATION
		public virtual int CompressionType
		{
			get;
			set;
		}

		public virtual float FrameRate
		{
			get;
			set;
		}

		public virtual bool InCameraMotion
		{
			get;
			set;
		}

		public virtual bool OnServerMotion
		{
			get;
			set;
		}

		public virtual bool PtzEnabled
		{
			get;
			set;
		}

		public virtual int PtzProtocol
		{
			get;
			set;
		}

		public virtual bool RecordAudio
		{
			get;
			set;
		}

		public virtual int Brightness
		{
			get;
			set;
		}

		public virtual int Contrast
		{
			get;
			set;
		}

		public virtual int Hue
		{
			get;
			set;
		}

		public virtual int Saturation
		{
			get;
			set;
		}

		public virtual int Sharpness
		{
			get;
			set;
		}
		#endregion
	}
}
