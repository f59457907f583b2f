using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ObraNia.Context
{
    /// <summary>
    /// One node of a context tree. A node is identified by its Key and Name: two nodes with the
    /// same Key and Name are equal, which is how a rebuild matches a new node with the one already
    /// in the tree. Parent is set by the ContextNodeCollection the node is added to.
    /// </summary>
    public class ContextNode : IContextNode
    {
        // ---------------------------- MEMBERS ----------------------------
        private readonly string _key;
        private readonly ContextNodeCollection _items;
        private readonly Dictionary<string, object> _tags = new Dictionary<string, object>();
        private object _contextObject;
        private string _name;
        private string _text;
        private string _image;

        // ---------------------------- CONSTRUCTOR ----------------------------
        public ContextNode( string key )
        {
            _key = key;
            _items = new ContextNodeCollection( this );
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public IContextNode Parent
        {
            get;
            internal set;
        }

        public ContextNodeCollection Items
        {
            get { return _items; }
        }

        /// <summary>
        /// 0 for a root node, one more for each level below it.
        /// </summary>
        public int Depth
        {
            get { return Parent == null ? 0 : Parent.Depth + 1; }
        }

        public object ContextObject
        {
            get { return _contextObject; }
            set { if( !Equals( _contextObject, value ) ) { _contextObject = value; OnPropertyChanged( "ContextObject" ); } }
        }

        /// <summary>
        /// The collection holding the node listens for this change to keep its index up to date.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { if( _name != value ) { _name = value; OnPropertyChanged( "Name" ); } }
        }

        public string Text
        {
            get { return _text; }
            set { if( _text != value ) { _text = value; OnPropertyChanged( "Text" ); } }
        }

        /// <summary>
        /// Resource name (pack URI) of the node's image.
        /// </summary>
        public string Image
        {
            get { return _image; }
            set { if( _image != value ) { _image = value; OnPropertyChanged( "Image" ); } }
        }

        public IDictionary<string, object> Tags
        {
            get { return _tags; }
        }

        public string Key
        {
            get { return _key; }
        }

        /// <summary>
        /// The parent's path followed by "/Key:Name"; a node not yet in a tree has only its own
        /// part.
        /// </summary>
        public string Path
        {
            get { return ( Parent == null ? String.Empty : Parent.Path ) + String.Format( "/{0}:{1}", Key, Name ); }
        }

        /// <summary>
        /// This node, if its ContextObject equals contextObject, followed by every matching node
        /// below it, depth first.
        /// </summary>
        public IContextNode[] FindItems( object contextObject )
        {
            List<IContextNode> found = new List<IContextNode>();
            if( Equals( ContextObject, contextObject ) )
                found.Add( this );
            foreach( IContextNode child in Items )
                found.AddRange( child.FindItems( contextObject ) );
            return found.ToArray();
        }

        /// <summary>
        /// True when node is this node's parent or one of the parent's ancestors.
        /// </summary>
        public bool IsAncestor( IContextNode node )
        {
            for( IContextNode parent = Parent; parent != null; parent = parent.Parent )
            {
                if( Object.ReferenceEquals( parent, node ) )
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Orders nodes by their displayed text.
        /// </summary>
        public int CompareTo( IContextNode other )
        {
            if( other == null )
                return 1;
            return String.Compare( ToString(), other.ToString(), StringComparison.CurrentCulture );
        }

        public override bool Equals( object obj )
        {
            IContextNode other = obj as IContextNode;
            return other != null && String.Equals( Key, other.Key ) && String.Equals( Name, other.Name );
        }

        public override int GetHashCode()
        {
            return String.Format( "{0}:{1}", Key, Name ).GetHashCode();
        }

        /// <summary>
        /// The Text, else the context object's text, else the Name.
        /// </summary>
        public override string ToString()
        {
            if( Text != null )
                return Text;
            return ContextObject != null ? ContextObject.ToString() : Name;
        }

        protected void OnPropertyChanged( string propertyName )
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if( handler != null )
                handler( this, new PropertyChangedEventArgs( propertyName ) );
        }
    }
}
