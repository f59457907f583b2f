using System;
using ObraNia.Sources;

namespace ObraNia.Sources
{
	[Serializable]
	sealed class Dranetia4600SeekableCamera : SeekableCamera
	{
		public Dranetia4600SeekableCamera(Dranetia4600Camera originalCamera, ISource source)
			: base(originalCamera)
		{
			Source = source;
			// Start and end times are copied only when the source supports search; otherwise they
			// keep the base values.
			ISearch Search = source as ISearch;
			if (Search != null)
			{
				TimeStart = Search.TimeStart;
				TimeEnd = Search.TimeEnd;
			}
		}
		internal override Object CreateProvider(RenderParameter parameter)
		{
			// Throws if the parent is not a Dranetia4600Camera or if its source is not a
			// Dranetia4600Source.
			return ((Dranetia4600Source)(Parent as Dranetia4600Camera).Source).CreateProvider(this);
		}
		public override CameraSourceType CameraSourceType
		{
			get
			{
				return ObraNia.Sources.CameraSourceType.DX4x00;
			}
		}
	}
}
