/*
 * Carries the node that ContextNodeChanged reports; null means the whole tree.
 */
using System;

namespace ObraNia.Context 
{
	public class ContextNodeEventArgs : EventArgs
	{
		public readonly IContextNode Node;
		public ContextNodeEventArgs( IContextNode node )
		{
			Node = node;
		}
	}
}
