/*
 * Builds the tree of context nodes for render groups, DVR systems, data systems, recorders, analog
 * outputs and searches, each addressed by a string key. GetContextNodes checks the key against the
 * list filled in the constructor, takes the parent node's ContextObject (null when there is no
 * parent) and hands it to the builder for that key. Most builders ask ICSDataRetriever for the
 * objects under that context and wrap each one in a ContextNode stamped with the same key, with an
 * image URI from GenerateImageResourceName. A returned node's ContextObject becomes the ctx for
 * the next level when a caller passes that node back as the parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Integral.Common.Persistence;
using ObraNia.Context;


namespace ObraNia.Sources.Context
{
    /// <summary>
    /// Context provider for the ICS Sources
    /// </summary>
    public partial class ICSContextProvider : IContextProvider
    {
        #region Keys
        /// <summary>
        /// Each key is both the lookup string for GetContextNodes and the key stamped on the nodes
        /// it builds. A new key must go into the constructor array and also get a case in the
        /// switch, or it is rejected or yields null.
        /// </summary>
        public const string KeyGroupType = "ObraNia.Sources.RenderGroupType";
        public const string KeyGroup = "ObraNia.Sources.RenderGroup";
        public const string KeyDvrSystem = "ObraNia.Sources.DVRSystem";
        public const string KeyDataSystem = "ObraNia.Sources.TDSystem";
        public const string KeyRecorder = "ObraNia.Sources.IRecorder";
        public const string KeyCamera = "ObraNia.Sources.Camera";
        public const string KeyAudioChannel = "ObraNia.Sources.AudioChannel";
        public const string KeyDataChannel = "ObraNia.Sources.DataChannel";
        public const string KeyAnalogOutput = "ObraNia.Sources.AnalogOutput";
        public const string KeySearchCollection = "ObraNia.Sources.SearchCollection";
        public const string KeySearch = "ObraNia.Sources.Search";
        #endregion

        /// <summary>
        /// System object that marks a render group context object as a "System" group
        /// </summary>
        internal static object SystemGroupContextObject = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="ICSContextProvider"/> class.
        /// </summary>
        public ICSContextProvider()
        {
            // The order of this array only sets the order SupportedKeys reports. SupportsKey uses
            // List.Contains, so the comparison is exact and case-sensitive.
            string[] keys = { KeyGroupType, KeyGroup, KeyDvrSystem, KeyDataSystem, KeyRecorder, KeyCamera, KeyAudioChannel, KeyDataChannel, 
                                KeyAnalogOutput, KeySearchCollection, KeySearch };
            _keys.AddRange(keys);
        }

        private IContextManager _manager;
        /// <summary>
        /// Filled once in the constructor. SupportedKeys hands out a new array on each call, so
        /// callers cannot change this list through it.
        /// </summary>
        private List<string> _keys = new List<string>();

        #region IContextProvider Members

        /// <summary>
        /// Gets or sets the manager object
        /// </summary>        
        public IContextManager Manager
        {
            get
            {
                return _manager;
            }
            set
            {
                _manager = value;
            }
        }

        /// <summary>
        /// Gets the supported keys
        /// </summary>        
        public string[] SupportedKeys
        {
            get { return _keys.ToArray(); }
        }

        /// <summary>
        /// Determines whether the specified key is supported.
        /// </summary>
        /// <param name="key">Context key</param>
        /// <returns>True if supported, false otherwise</returns>
        public bool SupportsKey(string key)
        {
            // A null or unknown key gives false rather than throwing, so GetContextNodes returns
            // null for it.
            return _keys.Contains(key);
        }

        /// <summary>
        /// Refreshes the specified context node
        /// </summary>
        /// <param name="item">The item to refresh</param>
        public bool Refresh(IContextNode item)
        {
            // Reports success without changing the node. New contents come from calling
            // GetContextNodes again.
            return true;
        }

        /// <summary>
        /// Gets the context nodes.
        /// </summary>
        /// <param name="parent">Parent of the node.</param>
        /// <param name="key">The context key.</param>
        /// <returns>Array of context nodes, or null if parent doesn't support retrieving child nodes</returns>
        public IContextNode[] GetContextNodes(IContextNode parent, string key)
        {
            // Null here means the key is unsupported. For a supported key, every builder returns
            // an array, which is empty when nothing matches.
            if (!SupportsKey(key))
            {
                return null;
            }

            IContextNode[] nodes = null;
            object ctx = null;
            // With no parent, ctx stays null and the builders pass null on to ICSDataRetriever as
            // the root context.
            if (parent != null)
            {
                ctx = parent.ContextObject;
            }

            // Every key in the constructor list has a case here, so nodes is set for any key that
            // passed the check above.
            switch (key)
            {
                case KeyGroupType:
                    nodes = GetGroupTypeNodes(ctx);
                    break;

                case KeyGroup:
                    nodes = GetGroupNodes(ctx);
                    break;

                case KeyDvrSystem:
                    nodes = GetDvrSystemNodes(ctx);
                    break;

                case KeyDataSystem:
                    nodes = GetDataSystemNodes(ctx);
                    break;

                case KeyRecorder:
                    nodes = GetRecorderNodes(ctx);
                    break;

                case KeyCamera:
                    nodes = GetCameraNodes(ctx);
                    break;

                case KeyAudioChannel:
                    nodes = GetAudioChannelNodes(ctx);
                    break;

                case KeyDataChannel:
                    nodes = GetDataChannelNodes(ctx);
                    break;

                case KeyAnalogOutput:
                    nodes = GetAnalogOutputNodes(ctx);
                    break;

                case KeySearchCollection:
                    nodes = GetSearchCollectionNodes(ctx);
                    break;

                case KeySearch:
                    nodes = GetSearchNodes(ctx);
                    break;        
            }

            if (nodes != null && nodes.Length > 0)
            {
                foreach (ContextNode node in nodes)
                {
                }
            }
            return nodes;
        }
        #endregion

        /// <summary>
        /// ctx is ignored and one fixed node is returned. Its ContextObject is the shared
        /// SystemGroupContextObject marker, so a child query made under this node receives that
        /// marker as its ctx.
        /// </summary>
        private IContextNode[] GetGroupTypeNodes(object ctx)
        {
            List<IContextNode> nodes = new List<IContextNode>();
            ContextNode systemGroupNode = new ContextNode(KeyGroupType);
            systemGroupNode.ContextObject = SystemGroupContextObject;
            systemGroupNode.Text = Properties.Resources.RenderGroupType_System_Name; 
            systemGroupNode.Image = GenerateImageResourceName("Collection_Image.png");
            // The fixed name SYSTEM_GROUPS identifies the node, while its visible text comes from
            // the resource strings.
            systemGroupNode.Name = "SYSTEM_GROUPS";
            nodes.Add(systemGroupNode);

            return nodes.ToArray();
        }

        private IContextNode[] GetGroupNodes(object ctx)
        {            
            IEnumerable<RenderGroup> groups = ICSDataRetriever.GetRenderGroups(ctx);
            // count keeps node names distinct even when groups share a Name. For example, two
            // groups both called Lobby become Lobby_s0 and Lobby_s1, because the post-increment
            // starts at 0.
            int count = 0;

            List<IContextNode> nodes = new List<IContextNode>();
            foreach (RenderGroup group in groups)
            {
                ContextNode node = new ContextNode(KeyGroup);
                node.ContextObject = group;
                node.Text = group.Name;
                node.Image = GenerateImageResourceName("Group_Image.png");
                node.Name = string.Format("{0}_s{1}", group.Name, count++); ;
                nodes.Add(node);
            }

            return nodes.ToArray();
        }

        private IContextNode[] GetDvrSystemNodes(object ctx)
        {
            IEnumerable<IDVRSystem> dvrs = ICSDataRetriever.GetDvrSystems(ctx);

            List<IContextNode> nodes = new List<IContextNode>();
            foreach (IDVRSystem dvr in dvrs)
            {
                ContextNode node = new ContextNode(KeyDvrSystem);
                node.ContextObject = dvr;
                // Tag keys are resource strings and tag values are the raw endpoint IP and port,
                // so a detail view can show them.
                node.Tags.Add(Properties.Resources.NetworkEndpoint_Detail_IpAddress, dvr.IPAddress);
                node.Tags.Add(Properties.Resources.NetworkEndpoint_Detail_Port, dvr.Port);

                if (dvr.SystemType == SystemType.Local)
                {
                    node.Image = GenerateImageResourceName("DvrSystem_Image.png");
                }
                else if (dvr.SystemType == SystemType.Search)
                {
                    node.Image = GenerateImageResourceName("DvrSystem_Image.png");
                }
                else
                    node.Image = GenerateImageResourceName("DvrSystem_Image.png");

                node.Name = dvr.IPAddress + ":" + dvr.Port;
                nodes.Add(node);
            }
            return nodes.ToArray();
        }

        private IContextNode[] GetDataSystemNodes(object ctx)
        {
            IEnumerable<ITransactionalDataSource> tds = ICSDataRetriever.GetDataSystems(ctx);

            List<IContextNode> nodes = new List<IContextNode>();
            foreach (ITransactionalDataSource ds in tds)
            {
                ContextNode node = new ContextNode(KeyDataSystem);
                node.ContextObject = ds;
                node.Tags.Add(Properties.Resources.NetworkEndpoint_Detail_IpAddress, ds.IPAddress);
                node.Tags.Add(Properties.Resources.NetworkEndpoint_Detail_Port, ds.Port);

                node.Image = GenerateImageResourceName("DataSystem_Image.png");

                node.Name = ds.IPAddress + ":" + ds.Port;
                // Appending " (data)" to the source's ToString keeps a data system apart from a
                // DVR system at the same endpoint, since both use the same IP:port Name format.
                node.Text = string.Format("{0} (data)", ds.ToString());
                nodes.Add(node);
            }
            return nodes.ToArray();
        }

        /// <summary>
        /// Follows the same pattern as DVR systems, but the tag keys come from the recorder
        /// resource strings.
        /// </summary>
        private IContextNode[] GetRecorderNodes(object ctx)
        {
            IEnumerable<IRecorder> recorders = ICSDataRetriever.GetRecorders(ctx);

            List<IContextNode> nodes = new List<IContextNode>();
            foreach (IRecorder recorder in recorders)
            {
                ContextNode node = new ContextNode(KeyRecorder);
                node.ContextObject = recorder;
                node.Tags.Add(Properties.Resources.Recorder_Detail_IpAddress, recorder.IPAddress);
                node.Tags.Add(Properties.Resources.Recorder_Detail_Port, recorder.Port);

                if (recorder.DVRType == SystemType.Local)
                {
                    node.Image = GenerateImageResourceName("Recorder_Image.png");
                }
                else if (recorder.DVRType == SystemType.Search)
                {
                    node.Image = GenerateImageResourceName("Recorder_Image.png");
                }
                else
                    node.Image = GenerateImageResourceName("Recorder_Image.png");

                node.Name = recorder.IPAddress + ":" + recorder.Port;
                nodes.Add(node);
            }
            return nodes.ToArray();
        }

        /// <summary>
        /// Collects the outputs of every recorder under ctx into one list. Recorders that don't
        /// implement IAnalog add nothing, so the array is empty if none of them do.
        /// </summary>
        private IContextNode[] GetAnalogOutputNodes(object ctx)
        {
            List<IContextNode> list = new List<IContextNode>();
            IEnumerable<IRecorder> recorders = ICSDataRetriever.GetRecorders(ctx);
            foreach (IRecorder recorder in recorders)
            {
                IAnalog analog = recorder as IAnalog;
                if (analog != null)
                {
                    foreach (IAnalogOutput analogOutput in analog.AnalogOutputs)
                    {
                        // The node gets a new AnalogOutputItem rather than the IAnalogOutput. That
                        // item also carries the recorder IP, the DVR system IP and the recorder
                        // name alongside the board and output numbers.
                        AnalogOutputItem outputItem = new AnalogOutputItem();
                        outputItem.BoardNumber = analogOutput.BoardNumber;
                        outputItem.OutputNumber = analogOutput.OutputNumber;
                        outputItem.RecIp = recorder.IPAddress;
                        outputItem.SystemIp = recorder.DVRSystem.IPAddress;
                        // Name holds the recorder's name, so AnalogOutputItem.ToString shows the
                        // recorder next to the board-output pair.
                        outputItem.Name = recorder.Name;

                        ContextNode node = new ContextNode(KeyAnalogOutput);
                        node.ContextObject = outputItem;
                        node.Image = GenerateImageResourceName("AnalogOutput_Image.png");
                        // For example, board 2, output 3 on a recorder named Lobby gives the name
                        // "Analog 2-3 Lobby".
                        node.Name = string.Format("Analog {0}-{1} {2}", outputItem.BoardNumber, outputItem.OutputNumber, recorder.Name);
                        list.Add(node);
                    }
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Returns an empty array, not null, so a query for this key gets a zero-length result.
        /// </summary>
        private IContextNode[] GetSearchCollectionNodes(object ctx)
        {
            List<IContextNode> list = new List<IContextNode>();
            return list.ToArray();            
        }

        /// <summary>
        /// Also returns an empty array, so callers see no search nodes but no null either.
        /// </summary>
        private IContextNode[] GetSearchNodes(object ctx)
        {
            List<IContextNode> list = new List<IContextNode>();
            return list.ToArray();
        }

        private string GenerateImageResourceName(string imageName)
        {
            return string.Format("pack://application:,,,/ObraNia.Sources.Context;Component/Resources/{0}", imageName);
        }

    }
}
