/*
 * Supplies context-tree nodes for seven keys built from one LocalCache given to the constructor:
 * render group collection, group type, group, system collection, integral system, tour collection
 * and tour. GetContextNodes is the entry point. It returns null for unsupported keys, takes the
 * parent's ContextObject as context and dispatches on the key. Collection and type requests return
 * one fixed node, while group, system and tour requests return one node per cached item with an
 * index-suffixed Name. The group type node carries the LocalCache as its ContextObject, which is
 * the context GetGroupNodes needs to list the cached groups.
 */
using System;
using System.Collections.Generic;
using Integral.Common.Persistence;
using ObraNia.Context;
using ObraNia.Sources.Context.Properties;

namespace ObraNia.Sources.Context
{
    /// <summary>
    /// This content provider supplies LocalCache specific nodes.
    /// 
    /// For`a list of supported keys, check the Context Assemblies documentation for this module.
    /// </summary>
    public class LocalCacheContext : IContextProvider
    {
        /// <summary>
        /// Each key is both a supported lookup key and the identifier given to the ContextNode it
        /// produces; KeyIntegralSystem's value matches the full name of the IntegralSystem type.
        /// </summary>
        public const string KeyGroupCollection = "ObraNia.Sources.RenderGroupCollection";
        public const string KeyGroupType = "ObraNia.Sources.RenderGroupType";
        public const string KeyGroup = "ObraNia.Sources.RenderGroup";
        public const string KeySystemCollection = "ObraNia.Sources.SystemCollection";
        public const string KeyIntegralSystem = "Integral.Common.Persistence.IntegralSystem";
        public const string KeyTourCollection = "ObraNia.Sources.TourCollection";
        public const string KeyTour = "ObraNia.Sources.Tour";

        // **************************************************************************
        #region Internal Section
        private IContextManager _manager;
        /// <summary>
        /// The cache supplying groups, systems and tours. Only GetGroupTypeNodes,
        /// GetIntegralSystemNodes and GetTourNodes read it directly.
        /// </summary>
        private LocalCache _localCache;
        private List<string> _keys = new List<string>();

        /// <summary>
        /// Ctor
        /// </summary>
        public LocalCacheContext(LocalCache cache)
        {
            // This list drives both SupportedKeys and SupportsKey; a key missing here is rejected
            // by GetContextNodes even if the switch handles it.
            string[] keys = new string[]{ KeyGroupCollection, KeyGroupType, KeyGroup, 
                                            KeyTourCollection, KeyTour, KeySystemCollection, KeyIntegralSystem };
            _keys.AddRange(keys);

            _localCache = cache;
        }
        #endregion
        // **************************************************************************
        #region IContextProvider implementation

        public IContextManager Manager {
            get { return _manager; }
            set { _manager = value; }
        }

        public string[] SupportedKeys {
            // Returns a new array each call, so callers cannot change the supported list through
            // it.
            get { return _keys.ToArray(); }
        }

        public bool SupportsKey( string key ) {
            return _keys.Contains(key);
        }

        public bool Refresh(IContextNode item) {
            // Performs no work and reports success for every node.
            return true;
        }

        public IContextNode[] GetContextNodes( IContextNode parent, string key ) {
            // Unsupported keys return null rather than an empty array, so callers must handle
            // both.
            if(!this.SupportsKey( key ) )
                return null;

            IContextNode[] result = null;
            object ctx = null;
            // With no parent the context is null; only GetGroupNodes uses it, and it then returns
            // no nodes.
            if( parent != null )
                ctx = parent.ContextObject;

            switch( key )
            {
                case KeyGroupCollection:
                    result = this.GetGroupCollectionNodes( ctx );
                    break;
                case KeyGroupType:
                    result = this.GetGroupTypeNodes( ctx );
                    break;
                case KeyGroup:
                    result = this.GetGroupNodes( ctx );
                    break;
                case KeySystemCollection:
                    result = this.GetSystemCollectionNodes( ctx );
                    break;
                case KeyIntegralSystem:
                    result = this.GetIntegralSystemNodes( ctx );
                    break;
                case KeyTourCollection:
                    result = this.GetTourCollectionNodes( ctx );
                    break;
                case KeyTour:
                    result = this.GetTourNodes( ctx );
                    break;
            }

            return result;
        }
        #endregion
        // **************************************************************************
        #region Internals

        // **** NODE RETRIEVERS
        private IContextNode[] GetGroupCollectionNodes( object ctx ) {
            ContextNode node = new ContextNode( KeyGroupCollection );
            node.Text = ObraNia.Sources.Context.Properties.Resources.RenderGroupCollection_Name;
            node.Image = GenerateImageResourceName( "Collection_Image.png" );
            node.Name = "0";

            IContextNode[] nodes = new IContextNode[] { node };
            return nodes;
        }

        private IContextNode[] GetGroupTypeNodes( object ctx ) {
            ContextNode node = new ContextNode( KeyGroupType );
            // The LocalCache set here becomes the ctx handed to GetGroupNodes when KeyGroup is
            // requested under this node.
            node.ContextObject = _localCache;
            node.Text = Resources.RenderGroupType_Local_Name;
            node.Image = GenerateImageResourceName( "Collection_Image.png" );
            node.Name = "LOCAL_GROUPS";

            IContextNode[] nodes = new IContextNode[] { node };
            return nodes;
        }

        private IContextNode[] GetGroupNodes( object ctx ) {
            List<IContextNode> nodes = new List<IContextNode>();
            // Any context other than a LocalCache, including null, produces an empty array.
            LocalCache lc = ctx as LocalCache;

            if( lc != null )
            {
                int i = 0;
                foreach( RenderGroup group in lc.Groups )
                {
                    ContextNode node = new ContextNode( KeyGroup );
                    // The node holds a new RenderGroup constructed from the cached group rather
                    // than the cached instance.
                    node.ContextObject = new RenderGroup( group );
                    node.Text = group.Name;
                    node.Image = GenerateImageResourceName( "Group_Image.png" );
                    // The index keeps names distinct when groups share a name. For example, two
                    // groups named Lobby become Lobby_l0 and Lobby_l1.
                    node.Name = string.Format( "{0}_l{1}", group.Name, i++ );
                        
                    nodes.Add( node );
                }
            }
            
            return nodes.ToArray();
        }

        private IContextNode[] GetSystemCollectionNodes( object ctx ) {
            ContextNode node = new ContextNode( KeySystemCollection );
            node.Text = Resources.SystemCollection_Group;
            node.Image = GenerateImageResourceName( "Collection_Image.png" );
            node.Name = "0";

            IContextNode[] nodes = new IContextNode[] { node };
            return nodes;
        }

        private IContextNode[] GetIntegralSystemNodes( object ctx ) {
            List<IContextNode> nodes = new List<IContextNode>();
            // Ignores ctx and always lists the systems of the cache given to the constructor.
            LocalCache lc = _localCache;

            if( lc != null )
            {
                int i = 0;
                foreach( IntegralSystem sys in lc.Systems )
                {
                    // Connected systems get the normal image and Disconnected ones a separate
                    // image. Systems in any other state get no node and do not advance the index,
                    // so systems A connected, B in another state and C disconnected give A_0 and
                    // C_1.
                    if( sys.IsConnected )
                    {
                        ContextNode node = new ContextNode( KeyIntegralSystem );
                        node.ContextObject = sys;
                        node.Text = sys.Name;
                        node.Name = string.Format( "{0}_{1}", sys.Name, i++ );
                        node.Image = GenerateImageResourceName( "IntegralSystem_Image.png" );
                    
                        nodes.Add( node );
                    }
                    else if( sys.ConnectionState == ConnectionState.Disconnected )
                    {
                        ContextNode node = new ContextNode( KeyIntegralSystem );
                        node.ContextObject = sys;
                        node.Text = sys.Name;
                        node.Name = string.Format( "{0}_{1}", sys.Name, i++ );
                        node.Image = GenerateImageResourceName( "IntegralSystem_Disconnected_Image.png" );
                        
                        nodes.Add( node );
                    }
                }
            }

            return nodes.ToArray();
        }

        private IContextNode[] GetTourCollectionNodes(object ctx)
        {
            ContextNode node = new ContextNode( KeyTourCollection );
            node.Text = ObraNia.Sources.Context.Properties.Resources.TourCollection_Name;
            node.Image = GenerateImageResourceName( "Collection_Image.png" );
            // Unlike the other collection nodes, this one carries its key string as its
            // ContextObject.
            node.ContextObject = KeyTourCollection;
            node.Name = "0";

            IContextNode[] nodes = new IContextNode[] { node };
            return nodes;
        }

        private IContextNode[] GetTourNodes(object ctx)
        {
            List<IContextNode> nodes = new List<IContextNode>();
            LocalCache lc = _localCache;

            if( lc != null )
            {
                int i = 0;
                foreach( Tour tour in lc.Tours )
                {
                    ContextNode node = new ContextNode( KeyTour );
                    // As with groups, the node holds a new Tour constructed from the cached tour,
                    // and the index suffix keeps same-named tours distinct.
                    node.ContextObject = new Tour( tour );
                    node.Image = GenerateImageResourceName( "Tours_Image.png" );
                    node.Text = tour.Name;
                    node.Name = string.Format( "{0}_{1}", tour.Name, i++ );
                        
                    nodes.Add( node );
                }
            }

            return nodes.ToArray();
        }

        private string GenerateImageResourceName( string imageName )
        {
            // Builds a WPF pack URI to an image resource in the ObraNia.Sources.Context assembly.
            // For example, Group_Image.png becomes the Resources/Group_Image.png component of that
            // assembly.
            return string.Format( format: @"pack://application:,,,/ObraNia.Sources.Context;Component/Resources/{0}",
                 arg0: imageName );
        }
        #endregion
    }
}
