/*
 * Creates the event provider for a DX4600 data channel from its render parameters. DATA_FILTER
 * selects the event types and defaults to EnableAll when absent. Only when the Motion flag is set
 * is a motion camera filter resolved, from DATA_MOTIONCAMERAFILTER or else from all cameras of the
 * source.
 */
namespace ObraNia.Sources
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;

	using DXSharp;
	using DXSharp.DX4600;

	[Serializable]
	class Dranetia4600DataChannel : DataChannel
	{
		#region .ctors

		internal Dranetia4600DataChannel(Dranetia4600Source source, string name, int number, IDataChannelType type) :
			base(source, name, number, type)
		{
		}

		#endregion .ctors

		#region CreateProvider

		internal override object CreateProvider(RenderParameter parameter) 
		{
			// parse the data filter
			RecorderEventType eventNotifications = RecorderEventType.DisableAll;

			if (!parameter.TryGetValue<RecorderEventType>("DATA_FILTER", out eventNotifications))
			{
				// if not there then use everything as a default
				eventNotifications = RecorderEventType.EnableAll;
			}

			// now lets check 
			CameraCollection motionCameras = null;
			if ((eventNotifications & RecorderEventType.Motion) == RecorderEventType.Motion)
			{
				object value = null;
				var gotValue = parameter.TryGetValue<object>("DATA_MOTIONCAMERAFILTER", out value);
				// The value may be a CameraCollection, any sequence of cameras, or one camera; any
				// other value leaves the filter null, which the provider turns into an empty list.
				if (gotValue)
				{
					if (value is CameraCollection)
					{
						motionCameras = value as CameraCollection;
					}
					else if (value is System.Collections.Generic.IEnumerable<ICamera>)
					{
						motionCameras = new CameraCollection(value as System.Collections.Generic.IEnumerable<ICamera>);
					}
					else if (value is ICamera)
					{
						motionCameras = new CameraCollection();
						motionCameras.Add(value as ICamera);
					}
				}
				else
				{
					motionCameras = this.Source.Cameras;
				}
			}

			return new Dranetia4600DataChannelProvider(this, parameter, eventNotifications, motionCameras);
		}
		#endregion CreateProvider

	}

}
