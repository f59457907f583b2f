/*
 * Publishes the output area to the context system as a hierarchy matching
 * OutputXmlHierarchyDefinition. The output manager is the single root, its output host controls
 * sit below it, and each control's main content and dashboard content sit below that.
 * GetContextNodes builds nodes on request, each wrapping the live object. The provider listens to
 * the output manager's OutputChanged and SelectedOutputChanged events. A change invalidates the
 * assigned context manager; a selection change replaces that manager's selected items with nodes
 * for the selected output and dashboard. Work that touches the output manager is first moved onto
 * its dispatcher thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Design;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using ObraNia.UI.Windows;
using ObraNia.Context;
using System.Threading;

namespace Syraro
{
    // Provides Context objects for the application
    //
    class OutputContextProvider : IContextProvider
    {
        #region Constants
        /// <summary>
        /// These keys also appear as group keys in the hierarchy XML below, so a rename must change
        /// both places.
        /// </summary>
        public const string KeyOutputManager = "ObraNia.IOutputManager";
        public const string KeyOutputControl = "ObraNia.OutputHostControl";
        public const string KeyOutputContent = "ObraNia.OutputContent";
        public const string KeyDashboardContent = "ObraNia.DashboardContent";

        internal const string OutputXmlHierarchyDefinition = 
            "<?xml version=\"1.0\" encoding=\"utf-8\" ?>\r\n" +
            "<group key=\"ObraNia.IOutputManager\">    \r\n" +
            "    <group key=\"ObraNia.OutputHostControl\"> \r\n" +
            "        <group key=\"ObraNia.OutputContent\" />\r\n" +
            "        <group key=\"ObraNia.DashboardContent\" />\r\n" +
            "    </group>\r\n" +
            "</group>";

        #endregion

        #region Constructors
        /// <summary>
        /// Chains to the protected constructor for the key list, then subscribes to both output
        /// manager events. Both handlers return early until Manager has been set.
        /// </summary>
        public OutputContextProvider(OutputManager outputManager)
            : this()
        {
            if (outputManager == null)
                throw new ArgumentNullException("outputManager");

            _outputManager = outputManager;
             // Output changed event
            _outputManager.OutputChanged += OutputManager_OutputChanged;
            // Selected Output Changed event
            _outputManager.SelectedOutputChanged += OutputManager_SelectedOutputChanged;
        }

        // Use Only To Create Member - _outputManager is initialized
        // later from the constructor that accepts the OutputManager parameter.
        protected OutputContextProvider()
        {
            // The supported keys, in the fixed order that SupportedKeys returns them.
            _keys = new List<string>();
            string[] contextKeys = new string[]
            {
                KeyOutputManager, 
                KeyOutputControl, 
                KeyOutputContent, 
                KeyDashboardContent
            };
            _keys.AddRange(contextKeys);
        }
        #endregion

        #region Members
        /// <summary>
        /// Stays null when only the protected constructor has run. Manager's setter dereferences it
        /// without a check, so it must be set before Manager is assigned.
        /// </summary>
        OutputManager _outputManager = null;
        List<string> _keys; 
        IContextManager _contextManager = null;
        #endregion

        #region Event Handlers

        /// <summary>
        /// Nonzero while OutputChanged is being handled, so an OutputChanged raised during that
        /// handling returns at once.
        /// </summary>
        private int _forcedChange = 0;
        // Handles Output Change Event
        private void OutputManager_OutputChanged(object sender, EventArgs e)
        {
            if (_forcedChange > 0)
                return;

            Interlocked.Increment(ref _forcedChange);
            try
            {
                var ctxMgr = Manager;
                if (ctxMgr == null)
                    return;
                // Invalidates the context first, then recomputes the selection through the
                // selection handler with the same sender and arguments.
                ctxMgr.Invalidate();
                OutputManager_SelectedOutputChanged(sender, e);
            }
            catch
            {
                throw;
            }
            finally
            {
                // Decrementing in finally means an exception cannot leave the counter set, which
                // would block every later OutputChanged.
                Interlocked.Decrement(ref _forcedChange);
            }
        }

        // Handles Selected Output Change Event
        private void OutputManager_SelectedOutputChanged(object sender, EventArgs e)
        {
            try
            {
                if (_outputManager != null)
                {
                    // Off the output manager's thread, the handler re-queues itself asynchronously
                    // at Send priority and returns, so the selection changes later on that thread.
                    // With no output manager, no thread check is made.
                    if (!_outputManager.CheckAccess())
                    {
                        _outputManager.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
                            new EventHandler(OutputManager_SelectedOutputChanged),
                            sender,
                            new object[] { e }
                        );
                        return;
                    }
                }

                List<IContextNode> nextNodes = new List<IContextNode>();

                var ctxMgr = Manager;
                if (ctxMgr == null)
                    return;

                IOutputManager outputManager = null;
                // Takes the first root item of the context manager as the output manager. If there
                // is no item, or it is of another type, the selection is replaced with an empty
                // list.
                if (ctxMgr.Items.Count > 0)
                    outputManager = ctxMgr.Items[0].ContextObject as IOutputManager;

                if (outputManager != null)
                {
                    IGenerateContext genCtx = null;
                    IContextNode[] ctxNodes;


                    // A selected output that implements IGenerateContext supplies its own selected
                    // nodes, with nulls skipped. Any other selected object is matched to existing
                    // nodes through FindItems.
                    genCtx = outputManager.SelectedOutput as IGenerateContext;
                    if (genCtx == null)
                    {
                        if (outputManager.SelectedOutput != null)
                        {
                            ctxNodes = ctxMgr.FindItems(outputManager.SelectedOutput);
                            if (ctxNodes.Length > 0)
                                nextNodes.AddRange(ctxNodes);
                        }
                    }
                    else
                    {
                        foreach (var nextNode in genCtx.SelectedContext)
                        {
                            if (nextNode != null)
                                nextNodes.Add(nextNode);
                        }
                    }

                    // Dashboard selected - add to context
                    genCtx = outputManager.SelectedDashboard as IGenerateContext;
                    // The dashboard follows the same rule, and its nodes are appended after the
                    // output's nodes.
                    if (genCtx == null)
                    {
                        if (outputManager.SelectedDashboard != null)
                        {
                            ctxNodes = ctxMgr.FindItems(outputManager.SelectedDashboard);
                            if (ctxNodes.Length > 0)
                                nextNodes.AddRange(ctxNodes);
                        }
                    }
                    else
                    {
                        foreach (var nextNode in genCtx.SelectedContext)
                        {
                            if (nextNode != null)
                                nextNodes.Add(nextNode);
                        }
                    }
                }

                // Replaces rather than adds, so the new selection is exactly the collected nodes.
                // For example, one output node plus one dashboard node gives a two-item selection.
                ctxMgr.SetSelectedItems(nextNodes, SelectionTypes.Replace);
            }
            catch (Exception ex)
            {
                // Writes the message to the console, then rethrows to whoever raised the event.
                Console.WriteLine("OutputContextProvider::OutputManager_SelectedOutputChanged Exception: {0}", ex.Message);
                throw;
            }
        }
        #endregion

        #region IContextProvider Members

        public IContextManager Manager
        {
            get
            {
                return _contextManager;
            }
            set
            {
                _contextManager = value;
                // Also passes the manager to the output manager's task bar, so the toolbar
                // rebuilds on this manager's selection changes. This requires _outputManager to be
                // set, as the public constructor does.
                _outputManager.TaskBar.ContextManager = value;
            }
        }

        public string[] SupportedKeys
        {
            get
            {
                // Returns a new array on each call, so callers cannot change the internal key
                // list.
                return _keys.ToArray();
            }
        }

        public bool SupportsKey(string key)
        {
            // Exact, case-sensitive match against the four keys.
            return _keys.Contains(key);
        }

        public bool Refresh(IContextNode item)
        {
            // Always returns true without inspecting the item.
            return true;
        }
        
        public IContextNode[] GetContextNodes(IContextNode parent, string key)
        {
            // An unsupported key gives null, not an empty array.
            if (!SupportsKey(key)) return null;

            if (null != _outputManager)
            {
                if (!_outputManager.CheckAccess())
                {
                    // Off the output manager's thread, the same call runs synchronously on its
                    // dispatcher at Send priority and its result is returned. Nodes are therefore
                    // always built on that thread.
                    return _outputManager.Dispatcher.Invoke(
                        System.Windows.Threading.DispatcherPriority.Send,
                        new DispatcherOperationCallback(unused => GetContextNodes(parent, key)), null) as IContextNode[];
                }
            }

            IContextNode[] nextNodes = null;
            if (parent == null)
            {
                // Only the output manager key has a root node; any other key without a parent
                // gives null.
                if (KeyOutputManager.Equals(key))
                    nextNodes = GetOutputManagerNode();
                else
                    return null;
            }
            else
            {
                object parentItem = null;
                parentItem = parent.ContextObject;
                // Children are chosen by key alone, and the parent's object decides whether any
                // exist. For example, KeyOutputContent under the output manager node yields an
                // empty array because that parent is not an OutputContentControl. KeyOutputManager
                // with a parent matches no case and gives null.
                switch (key)
                {
                    case KeyOutputControl:
                        nextNodes = GetOutputControlNodes(parentItem);
                        break;

                    case KeyOutputContent:
                        nextNodes = GetOutputContentNodes(parentItem);
                        break;

                    case KeyDashboardContent:
                        nextNodes = GetDashboardContentNodes(parentItem);
                        break;
                }
            }

            if (nextNodes != null && nextNodes.Length > 0)
            {
                foreach (var node in nextNodes)
                {
                    var ctxNode = (ContextNode)node;
                }
            }
            return nextNodes;
        }
        #endregion

        #region Private Helper Methods

        // returns IContextNode for the Output Manager 
        private IContextNode[] GetOutputManagerNode()
        {
            // A single root node. The array holds null when _outputManager is null, because
            // GenerateContextNode returns null for a null object.
            return new IContextNode[] { GenerateContextNode(_outputManager, KeyOutputManager) };
        }

        // provides child nodes for the OutputManager
        private IContextNode[] GetOutputControlNodes(object ctx)
        {
            List<IContextNode> childNodes = new List<IContextNode>();

            // Only an output manager parent has output control children, one node for each entry
            // in OutputControls.
            if (ctx is IOutputManager)
            {
                var outputManager = ctx as OutputManager;
                foreach (OutputContentControl outputControl in outputManager.OutputControls)
                {
                    var node = GenerateContextNode(outputControl, KeyOutputControl);
                    if (node != null)
                        childNodes.Add(node);
                }
            }

            return childNodes.ToArray();
        }

        private IContextNode[] GetOutputContentNodes(object ctx)
        {
            // Each output control has at most one main content node. A null content, or a parent
            // that is not an OutputContentControl, gives an empty array.
            OutputContentControl ctlOutputControl = ctx as OutputContentControl;
            if (ctlOutputControl != null)
            {
                var node = GenerateContextNode(ctlOutputControl.MainContent, KeyOutputContent);
                if (node != null)
                    return new IContextNode[] { node };
            }
            return new IContextNode[0];
        }

        private IContextNode[] GetDashboardContentNodes(object ctx)
        {
            // Same rule as the main content, applied to the control's DashboardContent.
            OutputContentControl ctlOutputControl = ctx as OutputContentControl;
            if (ctlOutputControl != null)
            {
                var node = GenerateContextNode(ctlOutputControl.DashboardContent, KeyDashboardContent);
                if (node != null)
                    return new IContextNode[] { node };
            }
            return new IContextNode[0];
        }
        
        private IContextNode GenerateContextNode(object ctx, string key)
        {
            // A null object yields no node, and the callers drop it, so missing children simply do
            // not appear.
            if (ctx == null)
                return null;

            // The Name comes from the first type test that matches, in the order below. An object
            // of none of these types keeps no name, but its ContextObject is still assigned.
            var node = new ContextNode(key);
            // key
            if (ctx is IOutputManager)
            {
                // Outputmanager
                node.Name = "OutputManager";
            }
            else if (ctx is OutputContentControl)
            {
                var outputControl = ctx as OutputContentControl;
                node.Name = outputControl.Name;
            }

            else if (ctx is IOutputContent)
            {
                var outputContent = ctx as IOutputContent;
                node.Name = outputContent.Name;
            }
            else if (ctx is ObraNia.UI.Windows.Wizard)
            {
                var wiz = ctx as ObraNia.UI.Windows.Wizard;
                node.Name = wiz.Name;
            }
            if (node != null)
                node.ContextObject = ctx;
            return node;
        }
        #endregion
    }
}
