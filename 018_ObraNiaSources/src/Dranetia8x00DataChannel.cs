/*
 * Builds the provider for a DX8x00 recorder's data channel from render parameters. An event filter
 * is read from the parameters, defaulting to all events, and when motion events are included a set
 * of cameras to watch for motion is resolved as well; both go to a
 * Dranetia8x00DataChannelProvider.
 */
using System;
using System.Collections.Generic;
using DXSharp;
using DXSharp.DX8100;
using Integral.Archiving.Contracts;

namespace ObraNia.Sources
{
    [Serializable]
    internal class Dranetia8x00DataChannel : DataChannel
    {
        internal Dranetia8x00DataChannel(Dranetia8x00Source source, string name, int number,
            IDataChannelType type) : 
            base(source, name, number, type)
        {
        }

        internal override object CreateProvider(RenderParameter parameter)
        {
            RecorderEventType filter = RecorderEventType.DisableAll;
            // When DATA_FILTER is absent, every event type is enabled.
            if (!parameter.TryGetValue<RecorderEventType>("DATA_FILTER", out filter))
            {
                filter = RecorderEventType.EnableAll;
            }

            CameraCollection motions = null;
            // Without the Motion flag, motions stays null and no camera list is passed to the
            // provider.
            if ((filter & RecorderEventType.Motion) == RecorderEventType.Motion)
            {
                object motionCamera = null;
                if (parameter.TryGetValue<object>("DATA_MOTIONCAMERAFILTER", out motionCamera))
                {
                    // A CameraCollection is tested first so it is used as is; other camera
                    // sequences are copied and a single camera is wrapped. Any other value type
                    // leaves motions null.
                    if (motionCamera is CameraCollection)
                    {
                        motions = (motionCamera as CameraCollection);
                    }
                    else if (motionCamera is IEnumerable<ICamera>)
                    {
                        motions = new CameraCollection(motionCamera as IEnumerable<ICamera>);
                    }
                    else if (motionCamera is ICamera)
                    {
                        motions = new CameraCollection();
                        motions.Add(motionCamera as ICamera);
                    }
                }
                else
                {
                    // When no camera filter is given, motion is watched on every camera of the
                    // source.
                    motions = base.Source.Cameras;
                }
            }

            return new Dranetia8x00DataChannelProvider(this, parameter, filter, motions);
        }
    }
}
