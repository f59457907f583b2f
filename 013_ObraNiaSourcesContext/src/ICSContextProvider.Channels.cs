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
            IEnumerable<ICamera> cameras = ICSDataRetriever.GetCameras(ctx);
            int count = 0;

            List<IContextNode> nodes = new List<IContextNode>();
            foreach (ICamera camera in cameras)
            {
                ContextNode node = new ContextNode(KeyCamera);
                node.ContextObject = camera;
                node.Tags.Add(Properties.Resources.Camera_Detail_Number, camera.Number);
                node.Tags.Add(Properties.Resources.Camera_Detail_Type, camera.CameraSourceType);
                node.Image = GenerateImageResourceName("Camera_Image.png");
                // The running index keeps names unique when cameras of several recorders share a name.
                node.Name = string.Format("{0}_{1}", camera.Name, count++);
                nodes.Add(node);
            }
            return nodes.ToArray();
        }

        private IContextNode[] GetAudioChannelNodes(object ctx)
        {
            IEnumerable<IAudioChannel> channels = ICSDataRetriever.GetAudioChannels(ctx);
            int count = 0;

            List<IContextNode> nodes = new List<IContextNode>();
            foreach (IAudioChannel channel in channels)
            {
                ContextNode node = new ContextNode(KeyAudioChannel);
                node.ContextObject = channel;
                node.Tags.Add(Properties.Resources.AudioChannel_Detail_Number, channel.Number);
                node.Tags.Add(Properties.Resources.AudioChannel_Detail_Type, channel.Type);
                node.Image = GenerateImageResourceName("AudioChannel_Image.png");
                node.Name = string.Format("{0}_{1}", channel.Name, count++);
                nodes.Add(node);
            }
            return nodes.ToArray();
        }

        private IContextNode[] GetDataChannelNodes(object ctx)
        {
            IEnumerable<IDataChannel> channels = ICSDataRetriever.GetDataChannels(ctx);
            int count = 0;

            List<IContextNode> nodes = new List<IContextNode>();
            foreach (IDataChannel channel in channels)
            {
                ContextNode node = new ContextNode(KeyDataChannel);
                node.ContextObject = channel;
                node.Tags.Add(Properties.Resources.DataChannel_Detail_Number, channel.Number);
                node.Tags.Add(Properties.Resources.DataChannel_Detail_Type, channel.ChannelType);
                node.Image = GenerateImageResourceName("DataChannel_Image.png");
                node.Name = string.Format("{0}_{1}", channel.Name, count++);
                nodes.Add(node);
            }
            return nodes.ToArray();
        }
    }
}
