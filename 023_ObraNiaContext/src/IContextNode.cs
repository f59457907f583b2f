/*
 * A node in the context tree. Key selects providers, Path matches nodes during rebuilds, Items
 * holds the children, and ContextObject may generate the children itself.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace ObraNia.Context
{
    public interface IContextNode : 
		INotifyPropertyChanged, 
		System.IComparable<IContextNode>
    {
        IContextNode Parent { get; }
        ContextNodeCollection Items { get; }
        int Depth { get; }
        object ContextObject { get; set; }
        string Name { get; set; }
        string Text { get; set; }
        string Image { get; set; }
        IDictionary< string, object> Tags { get; }
		string Key { get; }
		string Path { get; } 
		IContextNode[] FindItems( object contextObject ) ;
        bool IsAncestor( IContextNode node );
    }
}
