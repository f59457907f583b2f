/*
 * Derives the expected child keys from nested group elements in XML. The constructor parses the
 * XML once into Node objects keyed by each group's key attribute. GetNextKeys follows a context
 * node's key path down that tree and returns the keys of the next level.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace ObraNia.Context 
{
	public class XmlContextManager : ContextManagerBase
	{
		private class Node
		{
			public string Key ;
			public List<Node> Children = new List<Node>() ;

			public string[] ChildKeys
			{
				get
				{
					int n = 0 ;
					string[] keys = new string[ Children.Count ] ;
					foreach( Node child in Children )
						keys[ n ++ ] = child.Key ;
					return keys ;
				}
			}
			public override string ToString()
			{
				return Key ;
			}
		}

		const string GROUP_ELEMENT = "group" ;

		private Node _root ;

		public XmlContextManager()
		{ }

		/// <summary>
		/// Text starting with "&lt;?" is taken as XML, and an existing file path is read. Any other
		/// text is parsed as XML too.
		/// </summary>
		public XmlContextManager( string xmlRawDataOrFileName )
		{
			string xmlRawData = null ;
			if( xmlRawDataOrFileName.StartsWith( "<?" ) )
				xmlRawData = xmlRawDataOrFileName ;
			else if( File.Exists( xmlRawDataOrFileName ) )
			    xmlRawData = File.ReadAllText( xmlRawDataOrFileName ) ;
            else
                xmlRawData = xmlRawDataOrFileName ;
			if( xmlRawData != null )
				_root = ParseXml( xmlRawData ) ;
		}

		/// <summary>
		/// Builds the key path from the top down, so node "b" under "a" gives ["a","b"]. It then
		/// walks group children case-insensitively, taking the first match. The top level gets the
		/// root's child keys, while a missing step or an unparsed tree returns null.
		/// </summary>
		protected override string[] GetNextKeys( IContextNode item )
		{
			if( _root == null )
				return null ;
			List<string> keys = new List<string>() ;
			for( ; item != null ; item = item.Parent )
			{
			    keys.Insert( 0, item.Key ) ;
			}
			Node node = _root ;
            bool found ;
			foreach( string key in keys )
			{
				found = false ;
				foreach( Node child in node.Children )
				{
					if( string.Compare( key, child.Key, System.StringComparison.OrdinalIgnoreCase ) == 0 )
					{
						node = child ;
                        found = true;
						break ;
					}
				}
				if( ! found )
				{
					node = null ; // Not found path
					break;
				}
			}
			if( node != null )
			{
			    return node.ChildKeys ;
			}
			return null ;
		}

		private Node ParseXml( string rawXml )
		{
			using( XmlReader xtr = new XmlTextReader( new StringReader( rawXml ) ) { XmlResolver = null } )
			{
				Node root = new Node() ;
				while( xtr.Read() )
				{
					if( xtr.NodeType == XmlNodeType.Element
						&& xtr.LocalName.ToLowerInvariant() == GROUP_ELEMENT )
					{
						RecurseXml( xtr, root ) ;
					}
				}
				return root ;
			}
		}

	    /// <summary>
	    /// Records the depth of the group it starts on. Deeper nodes are read recursively under the
	    /// latest group at this depth, or under parent if there is none yet. It returns on the
	    /// first shallower node, so a group nested inside another element still attaches to the
	    /// nearest enclosing group.
	    /// </summary>
	    private void RecurseXml(XmlReader reader, Node parent)
		{
			int depth = reader.Depth ;
			Node thisNode = null ;
			do
			{
				if( reader.Depth > depth )
				{ // More inside
					RecurseXml( reader, thisNode ?? parent ) ;
				}
				else
				if( reader.Depth < depth )
				{ // Returned
					return ;
				}
				if( reader.NodeType == XmlNodeType.Element
					&& reader.LocalName.ToLowerInvariant() == GROUP_ELEMENT )
				{

					thisNode = new Node() ;
					thisNode.Key = reader.GetAttribute( "key" ) ;
					parent.Children.Add( thisNode ) ;
				}
			} 
			while( reader.Read() ) ;
		}
    }
}
