using System;
using System.Collections.Generic;
using ObraNia.Context;

namespace ObraNia.Sources.Context
{
    /// <summary>
    /// Camera, audio channel and data channel nodes of the ICS context provider.
    /// </summary>
    public partial class ICSContextProvider
    {
        private IContextNode[] GetCameraNodes(object ctx)
        {
            return GetStreamNodes(ICSDataRetriever.GetCameras(ctx), KeyCamera,
                Properties.Resources.Camera_Detail_Number, Properties.Resources.Camera_Detail_Type,
                camera => camera.CameraSourceType, "Camera_Image.png");
        }

        private IContextNode[] GetAudioChannelNodes(object ctx)
        {
            return GetStreamNodes(ICSDataRetriever.GetAudioChannels(ctx), KeyAudioChannel,
                Properties.Resources.AudioChannel_Detail_Number, Properties.Resources.AudioChannel_Detail_Type,
                channel => channel.Type, "AudioChannel_Image.png");
        }

        private IContextNode[] GetDataChannelNodes(object ctx)
        {
            return GetStreamNodes(ICSDataRetriever.GetDataChannels(ctx), KeyDataChannel,
                Properties.Resources.DataChannel_Detail_Number, Properties.Resources.DataChannel_Detail_Type,
                channel => channel.ChannelType, "DataChannel_Image.png");
        }

        /// <summary>
        /// Builds one node per stream, in enumeration order. The type selector picks the value of
        /// the type tag for each kind of stream.
        /// </summary>
        private IContextNode[] GetStreamNodes<T>(IEnumerable<T> streams, string key, string numberTag, string typeTag,
            Func<T, object> type, string image) where T : IStream
        {
            // The count starts at 0 on every call, so cameras, audio channels and data channels
            // are each numbered on their own. Two cameras named Door become Door_0 and Door_1.
            int count = 0;

            List<IContextNode> nodes = new List<IContextNode>();
            foreach (T stream in streams)
            {
                ContextNode node = new ContextNode(key);
                node.ContextObject = stream;
                node.Tags.Add(numberTag, stream.Number);
                node.Tags.Add(typeTag, type(stream));
                node.Image = GenerateImageResourceName(image);
                // The running index keeps names unique when streams of several recorders share a name.
                node.Name = string.Format("{0}_{1}", stream.Name, count++);
                nodes.Add(node);
            }
            // No streams give an empty array, not null.
            return nodes.ToArray();
        }
    }
}
