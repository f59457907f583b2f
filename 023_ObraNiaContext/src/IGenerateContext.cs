/*
 * Objects implementing this supply a node's children directly, together with change events for the
 * context and its selection.
 */
using System;
using System.Collections.Generic;

namespace ObraNia.Context 
{
	public interface IGenerateContext
	{
		IEnumerable<IContextNode> Context { get; }
		IEnumerable<IContextNode> SelectedContext { get; }
		event EventHandler ContextChanged;
		event EventHandler SelectedContextChanged;
	}
}
