/*
 * Contract for a manager that holds a node tree and a selection, rebuilds the tree from registered
 * providers, finds nodes by their context object, and raises events for node and selection
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized ;
using System.ComponentModel.Design;

namespace ObraNia.Context 
{
    public interface IContextManager
    {
        string Name { get; set; }
        ContextNodeCollection Items { get; }
        ContextNodeCollection SelectedItems { get; }
        void SetSelectedItems(IEnumerable<IContextNode> items, SelectionTypes selectionType);
        IContextNode[] FindItems( object contextObject ) ;
        void Invalidate();
        void Invalidate(IContextNode item);
        void AddContextProvider(IContextProvider contextProvider);
        void RemoveContextProvider(IContextProvider contextProvider);
        event EventHandler< ContextNodeEventArgs > ContextNodeChanged ;
        event NotifyCollectionChangedEventHandler SelectedItemsChanged ;
    }
}
