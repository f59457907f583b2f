/*
 * Keeps a tree of context nodes and a selection set, and fills the tree from registered providers.
 * A full rebuild starts at the top level. The subclass's GetNextKeys gives the keys expected under
 * each node, and every provider that supports a key adds nodes for it. Existing nodes are matched
 * and updated in place, and unmatched ones are detached and collected. ContextNodeChanged is
 * raised next, and only after that are the collected nodes blanked. The provider list also serves
 * as the rebuild lock that both Invalidate overloads take.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel.Design;
using System.Drawing;
using System.Globalization ;
using System.Linq ;
using System.Threading ;
using System.Collections;

namespace ObraNia.Context 
{
	public abstract class ContextManagerBase :
		IContextManager
	{
		/// <summary>
		/// A plain cooperative flag, separate from System.Threading.CancellationToken. It is
		/// checked only at set points in BuildSubTree and RemoveSubTree, so cancelling stops a
		/// rebuild between nodes and leaves what was already rebuilt as it is.
		/// </summary>
		private class CancellationToken
		{
			public bool  IsCancelled { get; private set; }
			public void  Cancel() { IsCancelled = true; }
		}
		// ---------------------------- MEMBERS ----------------------------
        private List<IContextProvider> _providers = new List<IContextProvider>() ;
		/// <summary>
		/// Guards _token and the two ids below, which losing callers change while a rebuild holds
		/// the provider lock.
		/// </summary>
		private readonly object _invalidationLock = new object(); 
		private CancellationToken _token; 
		/// <summary>
		/// This is the request count the running pass started from. Invalidate repeats passes until
		/// it equals _invalidateId.
		/// </summary>
		private int _lastInvalidateId;
		private  int _invalidateId;

		// ---------------------------- CONSTRUCTOR ----------------------------
		protected ContextManagerBase()
		{
            // The top-level collection has a null owner, which RemoveSubTree treats as a
            // collection whose nodes are collected for destruction.
            Items = new ContextNodeCollection( null );
			SelectedItems = new ContextNodeCollection(ContextNodeCollection.NullOwner) ;
			// Selection changes are raised again as SelectedItemsChanged, with this manager as the
			// sender.
			SelectedItems.CollectionChanged += new NotifyCollectionChangedEventHandler(OnSelectedItemsChanged);
            // The culture is captured once here. Each rebuild copies it onto the calling thread's
            // UI culture, so providers build text in this culture whichever thread triggers them.
            Culture = Thread.CurrentThread.CurrentUICulture;
		}

		public CultureInfo Culture
		{
			get;
			set;
		}

		public string Name
		{
			get;
			set;
		}

		public ContextNodeCollection Items
		{
			get;
			private set ;
		}

		public ContextNodeCollection SelectedItems
		{
			get;
			private set ;
		}

		/// <summary>
		/// Auto and Replace swap in the given items wholesale. Click and Add append only items not
		/// already selected, and Remove drops each item. Toggle flips each item in turn, so an item
		/// listed twice ends where it started. Any other value changes nothing.
		/// </summary>
		public void SetSelectedItems(IEnumerable<IContextNode> items, SelectionTypes selectionType)
		{
			switch (selectionType)
			{
				case SelectionTypes.Auto:
				case SelectionTypes.Replace:

					SelectedItems.ReplaceItems(items);
					break;
				case SelectionTypes.Click:
					foreach (IContextNode item in items)
						if (!SelectedItems.Contains(item))
							SelectedItems.Add(item);
					break;
				case SelectionTypes.Add:
					foreach (IContextNode item in items)
						if (!SelectedItems.Contains(item))
                            SelectedItems.Add(item);
					break;
				case SelectionTypes.Remove:
					foreach (IContextNode item in items)
                        SelectedItems.Remove(item);
					break;
				case SelectionTypes.Toggle:
					foreach (IContextNode item in items)
					{
						if (SelectedItems.Contains(item))
                            SelectedItems.Remove(item);
						else
                            SelectedItems.Add(item);
					}
					break;
			}
		}

		/// <summary>
		/// Concatenates, in tree order, the arrays that each top-level node's FindItems returns. An
		/// empty tree gives an empty array.
		/// </summary>
		public IContextNode[] FindItems(object contextObject)
		{
			IEnumerable<IContextNode> items =
			  Items
			  .SelectMany(
				node => node.FindItems(contextObject),
				(node, child) => child);
			return items.ToArray();
		}

		/// <summary>
		/// Only one thread rebuilds at a time. A caller that cannot get the provider lock within 10
		/// ms cancels the running rebuild, bumps the id and returns, so the thread that holds the
		/// lock runs one more pass. With _token still null, a first caller that finds the lock held
		/// by another call only bumps the id.
		/// </summary>
		public void  Invalidate()
        {
            bool lockTaken = false;
            do
            {
                try
                {
                    lockTaken = Monitor.TryEnter(_providers, 10);
                    if (lockTaken)
                    {
                        lock (_invalidationLock)
                        {
                            // Marks the current request count as handled before the pass starts.
                            // Requests that arrive during the pass make the ids differ and trigger
                            // another pass.
                            _lastInvalidateId = _invalidateId;
                            // A fresh token is made for each pass, and storing it lets a losing
                            // caller cancel exactly this pass.
                            _token = new CancellationToken();
                        }
                        InvalidateInternal(_token);
                    }
                    else
                    {
                        lock (_invalidationLock)
                        {
                            _invalidateId++;
                            if (_token != null)
                                _token.Cancel();
                            // Leaves the loop at once. The finally block sees lockTaken false and
                            // releases nothing.
                            break;
                        }
                    }
                }
                finally
                {
                    // An exception from InvalidateInternal still releases the lock here before it
                    // propagates.
                    if (lockTaken)
                        Monitor.Exit(_providers);
                }
            } while (_lastInvalidateId != _invalidateId);
        }

        private void InvalidateInternal(CancellationToken token)
        {
            List<IContextNode> removedNodes = new List<IContextNode>();
            try
            {
				Thread.CurrentThread.CurrentUICulture = Culture;
                // Rebuilds the whole tree, starting from the top-level collection.
                BuildSubTree(null, removedNodes, token);
            }
            catch(Exception e)
            {
                Console.WriteLine( "ContextManagerBase::Invalidate: Exception at BuildSubTree: {0}", e.Message ) ;
                throw;
            }
            try
            {
                // Handlers receive null, meaning the whole tree. They run before DestroyItems, so
                // removed nodes still carry their data during the event.
                OnContextNodeChanged(null);
                DestroyItems(removedNodes);
            }
            catch (Exception e)
            {
                Console.WriteLine( "ContextManagerBase::OnContextNodeChanged: Exception at BuildSubTree: {0}", e.Message ) ;
                throw;
            }
        }

        /// <summary>
        /// The first provider whose SupportsKey accepts the node's key decides what happens. If its
        /// Refresh returns true, the node and its subtree are detached and destroyed. Otherwise, or
        /// when no provider supports the key, the node's subtree is rebuilt in place. This overload
        /// blocks on the lock instead of trying it, and its token is not stored in _token, so
        /// Invalidate() cannot cancel it.
        /// </summary>
        public void Invalidate( IContextNode item )
		{
			if( item == null )
			{
				Invalidate() ;
				return ;
			}

			Thread.CurrentThread.CurrentUICulture = Culture;

			List<IContextNode> removedNodes = new List<IContextNode>();
			lock( _providers )
			{
				bool found = false;
				foreach( IContextProvider provider in _providers )
				{
					if( provider.SupportsKey( item.Key ) )
					{
						found = provider.Refresh( item );
						break;
					}
				}

				CancellationToken token = new CancellationToken();
				if( found )
				{
					// The node goes in first, followed by its descendants depth-first.
					removedNodes.Add( item );
					RemoveSubTree( item.Items, removedNodes, token );
					if( item.Parent != null )
						item.Parent.Items.Remove( item );
					else
						Items.Remove( item );
				}
				else
				{
					BuildSubTree( item, removedNodes, token );
				}
			}

			try
			{
				OnContextNodeChanged( item );
				DestroyItems( removedNodes );
			}
			catch( Exception e )
			{
				Console.WriteLine( "ContextManagerBase::OnContextNodeChanged: Exception at BuildSubTree: {0}", e.Message ) ;
				throw;
			}
		}

        /// <summary>
        /// Aligns the children of pContextNode with what providers now offer, using the top level
        /// when pContextNode is null. It then recurses into each child and appends every detached
        /// node to removedNodes.
        /// </summary>
        private void BuildSubTree(IContextNode pContextNode, IList<IContextNode> removedNodes, CancellationToken token)
		{
			if( token.IsCancelled )
				return ;

			ContextNodeCollection pItems = Items ;
			if( pContextNode != null )
			{
				pItems = pContextNode.Items;
				// A node whose ContextObject generates context takes its children from the
				// generator instead of from providers, and the recursion stops there.
				if( pContextNode.ContextObject is IGenerateContext )
				{
					IGenerateContext generator = pContextNode.ContextObject as IGenerateContext ;
					IEnumerable<IContextNode> pNewItems = generator.Context ;
					// Copies the current children and then drops those the generator still yields,
					// leaving only the ones that went away.
					List<IContextNode> toBeRemovedNodes = new List<IContextNode>(pItems);
					
					foreach(IContextNode node in pNewItems)
					{
						if(toBeRemovedNodes.Contains(node))
						{
							toBeRemovedNodes.Remove(node);
						}
					}

					// When the collection's owner generates context, RemoveSubTree only clears the
					// collection and collects nothing.
					RemoveSubTree(pItems, toBeRemovedNodes, token);
					
					foreach(IContextNode pChild in pNewItems)
					{
						// Null entries are skipped, and children already parented to this node are
						// not added again.
						if( pChild != null && pChild.Parent != pContextNode )
							pItems.Add(pChild);
					}
					return ;
				}
			}

			// A null result means no children are expected, so every existing child at this level
			// is removed as obsolete.
			string[] keys = GetNextKeys( pContextNode ); 
			List<IContextNode> pNewChildNodes = new List<IContextNode>();

			IContextNode[] newNodes = null;
			// A cancellation seen here leaves this level untouched.
			if( token.IsCancelled )
				return ;

			if( keys != null )
			{
				foreach( string key in keys )
				{
					// Every provider supporting the key contributes nodes, unlike
					// Invalidate(item), which stops at the first.
					foreach( IContextProvider provider in _providers )
					{
						if( provider.SupportsKey( key ) )
						{
							newNodes = provider.GetContextNodes( pContextNode, key );
							if( newNodes != null
							 && newNodes.Length > 0 )
								pNewChildNodes.AddRange( newNodes );
						}
					}
				}
			}

			// Update
			for( int l = 0 ; l < pItems.Count ; l ++ )
			{
				IContextNode node = pItems[ l ] ;
				// Top-level nodes match by Equals. Deeper nodes match when the parent's Path
				// followed by the new node's Path equals the existing node's Path. For example,
				// parent "P" and new "Q" match an existing node with Path "PQ". The first match
				// wins.
				int index = pNewChildNodes.FindIndex( newNode => { return ( node.Parent == null ? Equals( node, newNode ) : String.Equals( node.Parent.Path + newNode.Path, node.Path ) ) ; } ) ;
				if( index < 0 )
				{ // Obsolete
					RemoveSubTree( node.Items, removedNodes, token ) ;
					removedNodes.Add( node );
                    // The post-decrement keeps the loop on the element that slid into this slot.
                    pItems.RemoveAt( l-- ) ;
				}
				else
				{
					// The existing instance is kept and refreshed from its match, so references to
					// it, such as those in SelectedItems, stay valid. The match leaves the pending
					// list so it is not appended below.
					node.ContextObject = pNewChildNodes[ index ].ContextObject ;
					node.Text = pNewChildNodes[ index ].Text ;
					node.Image = pNewChildNodes[ index ].Image ;
					pNewChildNodes.RemoveAt( index ) ;
					BuildSubTree( node, removedNodes, token ) ;
				}
			}

			// The nodes left had no existing counterpart, so they are appended and then filled
			// recursively.
			foreach( IContextNode pChild in pNewChildNodes )
			{
				pItems.Add( pChild );
				BuildSubTree( pChild, removedNodes, token ) ;
			}
		}

		/// <summary>
		/// item is null for the top level. A null or empty result yields no children under item.
		/// </summary>
		protected abstract string[] GetNextKeys( IContextNode item ) ;

		/// <summary>
		/// Null entries are skipped, and the list is emptied afterwards.
		/// </summary>
		private void DestroyItems( IList<IContextNode> nodes )
		{
            if( nodes == null )
                return ;
			foreach( IContextNode node in nodes )
			{
                if( node != null )
                {
                    node.ContextObject = null ;
                    node.Image = null ;
                    node.Text = null ;
                    node.Tags.Clear();
                }
			}
            nodes.Clear();
		}

		/// <summary>
		/// Clears items. Unless the owner exists and generates context, it first appends every node
		/// beneath to removedNodes, each parent before its children. A null collection or a
		/// cancelled token leaves everything as it is.
		/// </summary>
		private void RemoveSubTree( ContextNodeCollection items, IList<IContextNode> removedNodes, CancellationToken token )
		{
			if( items == null || token.IsCancelled )
				return ;

			IContextNode owner = items.Owner ;
			if( owner == null || ! ( owner.ContextObject is IGenerateContext ) )
			{
				foreach( IContextNode i in items )
				{
					removedNodes.Add( i ) ;
					RemoveSubTree( i.Items, removedNodes, token ) ;
				}
			}
			items.Clear();
		}

		/// <summary>
		/// Null and duplicate providers are ignored. Manager is set before the provider is added,
		/// and the provider takes part from the next rebuild on.
		/// </summary>
		public void AddContextProvider( IContextProvider contextProvider )
		{
			if( contextProvider == null )
				return;

			if(_providers == null)
                _providers = new List<IContextProvider>();

			if( _providers.Contains( contextProvider ) )
				return ;

			contextProvider.Manager = this;
			_providers.Add( contextProvider );
		}

		public void RemoveContextProvider( IContextProvider contextProvider )
		{
			if( contextProvider == null )
				return;

			// Manager is cleared even when the provider was never registered.
			contextProvider.Manager = null;
            _providers.Remove(contextProvider);
		}
		
		public override string ToString()
		{
			return Name;
		}

		#region EVENTS 
		public event EventHandler< ContextNodeEventArgs > ContextNodeChanged ;
		protected void  OnContextNodeChanged( IContextNode node )
		{
			// Copying the handler first keeps it from turning null between the check and the call.
			EventHandler<ContextNodeEventArgs> handler = ContextNodeChanged ;
			if( handler != null )
				handler( this, new ContextNodeEventArgs(node) ) ;
		}

		public event NotifyCollectionChangedEventHandler SelectedItemsChanged ;
		protected void OnSelectedItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
            if (SelectedItemsChanged != null)
            {
                SelectedItemsChanged(this, e);
            }
		}

		#endregion

		private void PrintTree(IContextNode item)
		{
			string info = "";
			for(int l = 0 ; l < item.Depth ; l ++)
				info += "   |" ;

			if(item.Items.Count > 0)
				info += "   -" ;
			else
				info += "   *" ;
			
			info += string.Format(" {0}", item.ToString()) ;
			
			foreach(IContextNode i in item.Items)
			{
				PrintTree(i);
			}
		}

	}
}
