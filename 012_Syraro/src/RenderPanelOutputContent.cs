/*
 * Hosts a render panel as this control's content and exposes it through output-content, context,
 * status and render-panel interfaces, forwarding most members straight to the wrapped panel. The
 * private RenderPanel setter hooks the panel's completion, progress, group and selection events
 * and builds the context node that stands for the panel. Group changes rebuild that node's
 * children so they follow the panel's item order, progress turns into Status events, and selection
 * changes raise SelectedContextChanged. An optional tour manager adds a second context node, and
 * the panel calls back into GetRenderPossibility so the user can pick from a context menu while
 * the call waits by pumping messages. Setting IsVisible pauses or resumes the panel's sources and
 * the tour.
 */
#pragma warning disable 1591

namespace Syraro
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using ObraNia.Context;
    using ObraNia.Sources;
    using ObraNia.Sources.UI;
    using Application = System.Windows.Forms.Application;

    /// <summary>
    /// Render panel output content.
    /// </summary>
    public class RenderPanelOutputContent : UserControl, IOutputContent, IGenerateContext, IGenerateStatus, IRenderPanel, IDisposable, IRenderPossibilitySelector
    {
        /// <summary>
        /// Keys given to the ContextNode instances built here: one for the node wrapping the panel,
        /// one for each child node standing for a panel item, and one for the tour manager's node.
        /// </summary>
        public const string KEY_RenderPanel = "ObraNia.Sources.UI.RenderPanel";
        public const string KEY_RenderPanelItem = "ObraNia.Sources.UI.RenderPanelItem";
        public const string KEY_TourManager = "ObraNia.Sources.TourManager";

        string _text;
        string _description;
        string _type;
        bool _isVisible;
        /// <summary>
        /// Created anew whenever a panel is assigned; its Items hold one child node per
        /// RenderPanelItem, kept in step by RenderPanel_RenderGroupChanged, and it is always the
        /// first node in Context and SelectedContext.
        /// </summary>
        IContextNode _renderPanelNode;
        /// <summary>
        /// Exists only while a tour manager is set; both the TourRenderManager setter and
        /// TourRenderManager_Disposing clear it together with the manager.
        /// </summary>
        IContextNode _tourManagerNode;

        IRenderPanel _renderPanel;
        TourRenderManager _tourRenderManager;
        /// <summary>
        /// Set true only when hiding stops a running tour; showing again reads it to decide whether
        /// to restart the tour, then clears it.
        /// </summary>
        bool _tourPausedByMe;

        /// <summary>
        /// True from a progress event until RenderComplete, so Dispose can raise StatusComplete for
        /// a status that is still open.
        /// </summary>
        bool _statusDisplayedNow;
        private bool _disposing = false;

        public RenderPanelOutputContent()
        {
            // The suffix is the current UTC tick count.
            this.Name = string.Format("RenderPanelOutput_{0}", DateTime.UtcNow.Ticks);
            // Assigning through the property, not the field, is what hooks the panel's events and
            // creates its context node.
            this.RenderPanel = RenderPanelHelper.GenerateBasicLiveRenderPanel();
            this._tourPausedByMe = false;
        }

        public RenderPanelOutputContent(IRenderPanel panel)
        {
            this.Name = string.Format("RenderPanelOutput_{0}", DateTime.UtcNow.Ticks);
            // Rejected here because the rest of the class dereferences _renderPanel without null
            // checks.
            if (panel == null)
                throw new ArgumentNullException("panel");
            this.RenderPanel = panel;
        }

        public IRenderPanel RenderPanel
        {
            get
            {
                return this._renderPanel;
            }
            private set
            {
                // The outgoing panel, when it is a concrete RenderPanel, has its selector property
                // cleared so it no longer calls GetRenderPossibility on this control.
                var panel = _renderPanel as RenderPanel;
                if (_renderPanel != null)
                {
                    if (panel != null)
                        panel.ClearValue(ObraNia.Sources.UI.RenderPanel.RenderPossibilitySelectorProperty);
                }

                this._renderPanel = value;
                // Setting Content places the panel inside this UserControl, so replacing the panel
                // also replaces what is shown.
                this.Content = value;

                if (this._renderPanel != null)
                {
                    this._renderPanel.RenderComplete += new EventHandler(this.RenderPanel_RenderComplete);
                    this._renderPanel.RenderGroupChanged += new RoutedEventHandler(this.RenderPanel_RenderGroupChanged);
                    this._renderPanel.RenderProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.RenderPanel_RenderProgressChanged);
                    this._renderPanel.SelectionChanged += new SelectionChangedEventHandler(this.RenderPanel_SelectionChanged);

                    // The node takes the element's Name when the panel is a FrameworkElement; if
                    // that is missing or empty, a tick-based name is used instead.
                    this._renderPanelNode = new ContextNode(RenderPanelOutputContent.KEY_RenderPanel);
                    this._renderPanelNode.ContextObject = this._renderPanel;
                    var element = _renderPanel as FrameworkElement;
                    if (element != null)
                        _renderPanelNode.Name = element.Name;
                    if (string.IsNullOrEmpty(this._renderPanelNode.Name))
                        this._renderPanelNode.Name = string.Format("RenderPanel_{0}", DateTime.UtcNow.Ticks);
                    panel = _renderPanel as RenderPanel;
                    if (panel != null)
                        panel.RenderPossibilitySelector = this;
                }
            }
        }

        public TourRenderManager TourRenderManager
        {
            get
            {
                return this._tourRenderManager;
            }
            set
            {
                // Assigning the instance already held does nothing: it is not disposed and no
                // ContextChanged is raised.
                if (!object.ReferenceEquals(this.TourRenderManager, value))
                {
                    if (this._tourRenderManager != null)
                    {
                        this._tourRenderManager.Disposing -= new EventHandler(this.TourRenderManager_Disposing);
                        // The handler is detached before Dispose so this control does not react to
                        // the disposal of a manager it is replacing itself; the old manager is
                        // owned and disposed here.
                        this._tourRenderManager.Dispose();
                        if (this._tourManagerNode != null)
                            this._tourManagerNode.ContextObject = null;
                        this._tourManagerNode = null;
                    }
                    this._tourRenderManager = value;
                    if (this._tourRenderManager != null)
                    {
                        // Subscribing lets this control drop the manager and its node if the
                        // manager is disposed by someone else.
                        this._tourRenderManager.Disposing += new EventHandler(this.TourRenderManager_Disposing);
                        this._tourManagerNode = new ContextNode(RenderPanelOutputContent.KEY_TourManager);
                        this._tourManagerNode.ContextObject = this._tourRenderManager;
                        this._tourManagerNode.Name = this._tourRenderManager.Name;
                        if (string.IsNullOrEmpty(this._tourRenderManager.Name))
                            this._tourManagerNode.Name = string.Format("TourManager_{0}", DateTime.UtcNow.Ticks);
                    }
                    // Raised for both a new manager and a cleared one, because the node list
                    // returned by Context changes either way.
                    this.OnContextChanged(EventArgs.Empty);
                }
            }
        }

        public string Description
        {
            get
            {
                return this._description;
            }
            set
            {
                this._description = value;
            }
        }

        public string Text
        {
            get
            {
                return this._text;
            }
            set
            {
                this._text = value;
            }
        }

        public string Type
        {
            get
            {
                return this._type;
            }
            set
            {
                this._type = value;
            }
        }

        public bool CanDispose
        {
            get
            {
                return true;
            }
        }

        public bool Disposing
        {
            get
            {
                return this._disposing;
            }
        }

        public bool IsVisible
        {
            get
            {
                return this._isVisible;
            }
            set
            {
                // UpdateVisibility runs on every assignment, even when the value is unchanged.
                this._isVisible = value;
                this.UpdateVisibility(value);
            }
        }

        /// <summary>
        /// Gets the context for this object.
        /// </summary>
        public IEnumerable<IContextNode> Context
        {
            get
            {
                // A fresh list is built on each read: the panel node first, then the tour node
                // when present.
                List<IContextNode> nodes = new List<IContextNode>();
                nodes.Add(this._renderPanelNode);
                if (this._tourManagerNode != null)
                    nodes.Add(this._tourManagerNode);
                return nodes;
            }
        }

        public IEnumerable<IContextNode> SelectedContext
        {
            get
            {
                List<IContextNode> nodes = new List<IContextNode>();
                nodes.Add(this._renderPanelNode);
                if (this._tourRenderManager != null)
                    nodes.Add(_tourManagerNode);
                // For each selected item, the child nodes under the panel node whose context
                // object is that item are found and appended after the panel and tour nodes;
                // results that are null or have no context object are skipped.
                foreach (RenderPanelItem selectedItem in this._renderPanel.SelectedItems)
                {
                    IContextNode[] itemsByContextObject = this._renderPanelNode.FindItems(selectedItem);
                    if (itemsByContextObject != null && itemsByContextObject.Length > 0)
                    {
                        foreach (IContextNode contextNode in itemsByContextObject)
                        {
                            if (contextNode != null && contextNode.ContextObject != null)
                                nodes.Add(contextNode);
                        }
                    }
                }
                return nodes;
            }
        }

        public event EventHandler ContextChanged;

        /// <summary>
        /// These raisers, and the three below, do nothing when there are no subscribers and
        /// otherwise pass this control as the sender.
        /// </summary>
        protected void OnContextChanged(EventArgs e)
        {
            if (this.ContextChanged == null)
                return;
            this.ContextChanged(this, e);
        }

        public event EventHandler SelectedContextChanged;

        protected void OnSelectedContextChanged(EventArgs e)
        {
            if (this.SelectedContextChanged == null)
                return;
            this.SelectedContextChanged(this, e);
        }

        public event EventHandler<StatusEventArgs> Status;

        protected void OnStatus(StatusEventArgs e)
        {
            if (this.Status == null)
                return;
            this.Status(this, e);
        }

        public event EventHandler StatusComplete;

        protected void OnStatusComplete(EventArgs e)
        {
            if (this.StatusComplete == null)
                return;
            this.StatusComplete(this, e);
        }

        /// <summary>
        /// This and the members down to StopAllAudioStreams act directly on the wrapped panel, so
        /// their state lives in the panel rather than in this control.
        /// </summary>
        public void Clear()
        {
            this._renderPanel.Clear();
        }

        public LayoutFormat LayoutFormat
        {
            get
            {
                return this._renderPanel.LayoutFormat;
            }
            set
            {
                this._renderPanel.LayoutFormat = value;
            }
        }

        public RenderGroup RenderGroup
        {
            get
            {
                return this._renderPanel.RenderGroup;
            }
            set
            {
                this._renderPanel.RenderGroup = value;
            }
        }

        public bool IgnoreAspectRatio
        {
            get
            {
                return this._renderPanel.IgnoreAspectRatio;
            }
            set
            {
                this._renderPanel.IgnoreAspectRatio = value;
            }
        }

        public bool IsTransportVisible
        {
            get
            {
                return this._renderPanel.IsTransportVisible;
            }
            set
            {
                this._renderPanel.IsTransportVisible = value;
            }
        }

        public bool LoopContinuously
        {
            get
            {
                return this._renderPanel.LoopContinuously;
            }
            set
            {
                this._renderPanel.LoopContinuously = value;
            }
        }

        public IList<RenderPanelItem> Items
        {
            get
            {
                return this._renderPanel.Items;
            }
        }

        public IList<RenderPanelItem> SelectedItems
        {
            get
            {
                return this._renderPanel.SelectedItems;
            }
        }

        /// <summary>
        /// Handlers added through the IRenderPanel interface are attached directly to the wrapped
        /// panel, not stored on this control.
        /// </summary>
        event RoutedEventHandler IRenderPanel.RenderGroupChanged
        {
            add
            {
                this._renderPanel.RenderGroupChanged += value;
            }
            remove
            {
                this._renderPanel.RenderGroupChanged -= value;
            }
        }

        event SelectionChangedEventHandler IRenderPanel.SelectionChanged
        {
            add
            {
                this._renderPanel.SelectionChanged += value;
            }
            remove
            {
                this._renderPanel.SelectionChanged -= value;
            }
        }

        event System.ComponentModel.ProgressChangedEventHandler IRenderPanel.RenderProgressChanged
        {
            add
            {
                this._renderPanel.RenderProgressChanged += value;
            }
            remove
            {
                this._renderPanel.RenderProgressChanged -= value;
            }
        }

        event EventHandler IRenderPanel.RenderComplete
        {
            add
            {
                this._renderPanel.RenderComplete += value;
            }
            remove
            {
                this._renderPanel.RenderComplete -= value;
            }
        }

        event EventHandler IRenderPanel.StopAllAudioStreamsRequested
        {
            add
            {
                this._renderPanel.StopAllAudioStreamsRequested += value;
            }
            remove
            {
                this._renderPanel.StopAllAudioStreamsRequested -= value;
            }
        }

        public bool StopAllAudioStreams()
        {
            return this._renderPanel.StopAllAudioStreams();
        }

        /// <summary>
        /// This flag is used as a gate for user interaction. It blocks until the user makes a choice,
        /// using Application.DoEvents() + Thread.Sleep().
        /// </summary>
        bool _lock;
        /// <summary>
        /// Loaded once and reused; if the resource key is missing the style stays null and the
        /// lookup is repeated on the next call.
        /// </summary>
        private Style _renderPossibilityStyle;
        /// <summary>
        /// Written by the menu click handler and read, then reset, once the wait in
        /// GetRenderPossibility ends.
        /// </summary>
        private RenderPossibility _selectedPossibility;

        /// <summary>
        /// Returns the possibility the user clicked, or null if the menu was dismissed or had no
        /// entries. For input [Forward, X, Y], the menu shows X and Y; clicking Y stores Y, closing
        /// the menu clears _lock, the loop exits and Y is returned. For input [Forward] alone, no
        /// menu opens and the stored value, null after any earlier call, is returned.
        /// </summary>
        public RenderPossibility GetRenderPossibility(IEnumerable<RenderPossibility> possibilities)
        {
            // Serializes callers on different threads; a re-entrant call on the same thread during
            // DoEvents is not blocked, since Monitor locks are re-entrant.
            lock (this)
            {
                _lock = true;

                if (this._renderPossibilityStyle == null)
                {
                    var resources = new ResourceDictionary();
                    resources.Source = App.GenerateResourceUri("AppResources.xaml");
                    if (resources.Contains("RenderPossibility_MenuItemStyle"))
                    {
                        _renderPossibilityStyle = resources["RenderPossibility_MenuItemStyle"] as Style;
                    }
                }

                ContextMenu contextMenu = new ContextMenu();
                // With StaysOpen false, clicking outside the menu closes it, which raises Closed
                // and ends the wait.
                contextMenu.StaysOpen = false;
                contextMenu.Placement = PlacementMode.MousePoint;
                contextMenu.Closed += new RoutedEventHandler(this.RenderPossibilityContextMenu_Closed);
                foreach (RenderPossibility possibility in possibilities)
                {
                    // Forward possibilities are never offered in the menu.
                    if (possibility.RenderAction != RenderAction.Forward)
                    {
                        contextMenu.Items.Add(GenerateRenderPossibilityMenuItem(possibility));
                    }
                }
                if (contextMenu.Items.Count > 0)
                {
                    contextMenu.IsOpen = true;
                }
                else
                {
                    // With no menu open no Closed event will come, so the gate is opened here or
                    // the loop below would never end.
                    _lock = false;
                }

                // Blocking 
                while (this._lock)
                {
                    // Application is the Windows Forms type; DoEvents processes pending messages
                    // on this thread so the menu can take input while the method waits, and the
                    // sleep limits the polling to about ten times a second.
                    Application.DoEvents();
                    Thread.Sleep(100);
                }
                _lock = true;

                // Return the selected possibility
                RenderPossibility selected = this._selectedPossibility;
                // Reset so that a later call ending without a click returns null rather than this
                // choice.
                this._selectedPossibility = null;
                return selected;
            }
        }

        private MenuItem GenerateRenderPossibilityMenuItem(RenderPossibility possibility)
        {
            MenuItem menuItem = new MenuItem();
            // The possibility object itself is the header, so the click handler can read it back
            // from the clicked item.
            menuItem.Header = possibility;
            menuItem.Style = this._renderPossibilityStyle;
            menuItem.Click += this.RenderPossibilityMenuItem_Clicked;
            return menuItem;
        }

        private void RenderPossibilityMenuItem_Clicked(object sender, RoutedEventArgs e)
        {
            var mi = sender as MenuItem;
            if (mi != null)
            {
                if (mi.Header is RenderPossibility)
                {
                    // A click only records the choice; the wait ends when the menu closes.
                    this._selectedPossibility = mi.Header as RenderPossibility;
                }
            }
        }

        private void RenderPossibilityContextMenu_Closed(object sender, RoutedEventArgs e)
        {
            var contextMenu = sender as ContextMenu;
            if (contextMenu != null)
            {
                // Removes the handlers from the menu and its items before the menu is dropped.
                contextMenu.Closed -= new RoutedEventHandler(this.RenderPossibilityContextMenu_Closed);
                foreach (var item in contextMenu.Items)
                {
                    if (item is MenuItem)
                    {
                        (item as MenuItem).Click -= new RoutedEventHandler(this.RenderPossibilityMenuItem_Clicked);
                    }
                }
            }
            _lock = false;
        }

        /// <summary>
        /// Dispose of this object.
        /// </summary>
        public virtual void Dispose()
        {
            // Set first and never cleared, so the Disposing property reports true for the rest of
            // the object's life.
            this._disposing = true;
            // Going through the setter disposes the current tour manager, clears its node and
            // raises ContextChanged.
            this.TourRenderManager = null;
            // Taken from the render group before the panel is disposed, and disposed only after
            // the panel.
            ISeekableSource seekableSource = this._renderPanel.RenderGroup.GetSeekableSource();
            this._renderPanel.RenderComplete -= new EventHandler(this.RenderPanel_RenderComplete);
            this._renderPanel.RenderGroupChanged -= new RoutedEventHandler(this.RenderPanel_RenderGroupChanged);
            this._renderPanel.RenderProgressChanged -= new System.ComponentModel.ProgressChangedEventHandler(this.RenderPanel_RenderProgressChanged);
            this._renderPanel.SelectionChanged -= new SelectionChangedEventHandler(this.RenderPanel_SelectionChanged);
            // A status opened by a progress event but never completed is closed here so listeners
            // see it end.
            if (this._statusDisplayedNow)
            {
                this.OnStatusComplete(EventArgs.Empty);
                this._statusDisplayedNow = false;
            }
            this._renderPanel.Dispose();
            if (seekableSource != null)
            {
                if (seekableSource is IDisposable)
                    (seekableSource as IDisposable).Dispose();
            }
            // For a concrete RenderPanel, every seekable source in its list that is disposable is
            // disposed, then the list is emptied.
            if (this._renderPanel is RenderPanel)
            {
                foreach (ISeekableSource panelSource in (this._renderPanel as RenderPanel).SeekableSources)
                {
                    if (panelSource is IDisposable)
                        (panelSource as IDisposable).Dispose();
                }
                (this._renderPanel as RenderPanel).SeekableSources.Clear();
            }
        }

        protected override void OnPreviewDrop(DragEventArgs e)
        {
            Point position = e.GetPosition(this);
            base.OnPreviewDrop(e);
        }

        private void RenderPanel_RenderProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            this._statusDisplayedNow = true;
            // The status text comes from resources and the percentage from the panel's progress
            // event.
            this.OnStatus(new StatusEventArgs(Properties.Resources.Status_Rendering, e.ProgressPercentage));
        }

        private void RenderPanel_RenderComplete(object sender, EventArgs e)
        {
            // Marks the status closed so Dispose does not raise StatusComplete a second time.
            this._statusDisplayedNow = false;
            this.OnStatusComplete(e);
        }

        /// <summary>
        /// Brings the panel node's children in line with the panel's items in two passes: first
        /// drop nodes for items that are gone, then order, create and name nodes to match the item
        /// order.
        /// </summary>
        private void RenderPanel_RenderGroupChanged(object sender, EventArgs e)
        {
            for (int index = 0; index < this._renderPanelNode.Items.Count; ++index)
            {
                IContextNode contextNode = this._renderPanelNode.Items[index];
                if (!this._renderPanel.Items.Contains(contextNode.ContextObject as RenderPanelItem))
                {
                    // Decrementing index after removal makes the loop revisit the same slot, now
                    // holding the next node. For nodes [A,B,C] and items [A,C], B is removed at
                    // index 1, index drops back to 0, and the loop's increment checks C at index
                    // 1.
                    this._renderPanelNode.Items.RemoveAt(index--);
                }
                else
                {
                    RenderPanelItem contextObject = contextNode.ContextObject as RenderPanelItem;
                    // Surviving nodes are renamed because an item's DestinationIndex may have
                    // changed, giving names such as RenderPanelItem[2].
                    contextNode.Name = string.Format("RenderPanelItem[{0}]", contextObject.DestinationIndex);
                }
            }
            // targetIndex is the slot the current item's node must occupy. A matching node further on
            // is moved there; otherwise a new node is inserted and its OSD settings are loaded.
            // For nodes [A,C] and items [C,B,A]: C moves to slot 0, B is inserted at slot 1 and A
            // stays at slot 2, giving [C,B,A].
            int targetIndex = 0;
            foreach (RenderPanelItem renderPanelItem in this._renderPanel.Items)
            {
                if (targetIndex < this._renderPanelNode.Items.Count)
                {
                    bool found = false;
                    // The search starts at targetIndex because every slot before it already holds
                    // the node for an earlier item.
                    for (int nodeIndex = targetIndex; nodeIndex < this._renderPanelNode.Items.Count; ++nodeIndex)
                    {
                        IContextNode contextNode = this._renderPanelNode.Items[nodeIndex];
                        RenderPanelItem contextObject = contextNode.ContextObject as RenderPanelItem;
                        if (contextObject == renderPanelItem)
                        {
                            found = true;
                            contextNode.Name = string.Format("RenderPanelItem[{0}]", contextObject.DestinationIndex);
                            this._renderPanelNode.Items.Move(nodeIndex, targetIndex);
                            break;
                        }
                    }
                    if (found)
                    {
                        ++targetIndex;
                        continue;
                    }
                }
                var itemNode = new ContextNode(KEY_RenderPanelItem);
                itemNode.ContextObject = renderPanelItem;
                itemNode.Name = string.Format("RenderPanelItem[{0}]", renderPanelItem.DestinationIndex);
                // Only items without a node get one, so LoadOSDSettings runs for newly added items
                // and not again for ones already present.
                this._renderPanelNode.Items.Insert(targetIndex++, itemNode);
                RenderPanelHelper.LoadOSDSettings(renderPanelItem);
            }
            // Asks WPF to re-evaluate the CanExecute state of commands, since the items they act
            // on may have changed.
            CommandManager.InvalidateRequerySuggested();
            OnContextChanged(EventArgs.Empty);
        }

        private void RenderPanel_SelectionChanged(object sender, EventArgs e)
        {
            // SelectedContext is computed when read, so only the change notice is needed here.
            this.OnSelectedContextChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Falls back to the stored manager when the sender is not a TourRenderManager, then clears
        /// the manager and its node directly instead of through the setter, which would call
        /// Dispose on the manager being disposed.
        /// </summary>
        private void TourRenderManager_Disposing(object sender, EventArgs e)
        {
            TourRenderManager tourRenderManager = sender as TourRenderManager;
            if (tourRenderManager == null)
                tourRenderManager = this.TourRenderManager;
            if (tourRenderManager != null)
                tourRenderManager.Disposing -= new EventHandler(this.TourRenderManager_Disposing);
            this._tourRenderManager = null;
            if (this._tourManagerNode != null)
                this._tourManagerNode.ContextObject = null;
            this._tourManagerNode = null;
            this.OnContextChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Showing resumes only live sources. It restarts the tour only if this object
        /// paused it, so a tour stopped elsewhere stays stopped.
        /// </summary>
        protected virtual void UpdateVisibility(bool isVisible)
        {
            if (isVisible)
            {
                try
                {
                    // Only stream infos whose source is Live are unpaused here.
                    foreach (RenderPanelItem renderPanelItem in this._renderPanel.Items)
                    {
                        foreach (IStreamRenderInfo renderInfo in renderPanelItem.StreamRenderInfos)
                        {
                            // Bit test: the source's type flags include Live.
                            if ((renderInfo.Source.Type & SourceType.Live) == SourceType.Live)
                                renderInfo.IsPaused = false;
                        }
                    }
                    if (this._tourRenderManager != null)
                    {
                        if (this._tourRenderManager.IsPaused && this._tourPausedByMe)
                        {
                            Console.WriteLine("OutputContent: Resuming TourRenderManager");
                            this._tourRenderManager.Start();
                        }
                    }
                    // Cleared whether or not the tour was restarted, so a later hide decides
                    // afresh.
                    this._tourPausedByMe = false;
                }
                catch (Exception ex)
                {
                    // Failures are traced and not rethrown, so setting IsVisible does not throw
                    // from this block; the other two branches do the same.
                    Trace.WriteLine(string.Format("Error trying to unpause foreground tab. {0}", ex.ToString()));
                }
            }
            else
            {
                // A seekable group is hidden by pausing each seekable source; otherwise every
                // stream info is marked paused instead.
                if (this._renderPanel.RenderGroup.IsSeekable)
                {
                    try
                    {
                        ISeekableSource seekableSource = null;
                        foreach (RenderPanelItem renderPanelItem in this._renderPanel.Items)
                        {
                            foreach (StreamRenderInfo renderInfo in renderPanelItem.StreamRenderInfos)
                            {
                                if (renderInfo.Source is ISeekableSource)
                                {
                                    seekableSource = renderInfo.Source as ISeekableSource;
                                    seekableSource.Pause();
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(string.Format("Error trying to pause background seekable tab. {0}", ex.ToString()));
                    }
                }
                else
                {
                    try
                    {
                        foreach (RenderPanelItem renderPanelItem in this._renderPanel.Items)
                        {
                            foreach (IStreamRenderInfo renderInfo in renderPanelItem.StreamRenderInfos)
                                renderInfo.IsPaused = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(string.Format("Error trying to pause background live tab. {0}", ex.ToString()));
                    }
                }
                if (this._tourRenderManager != null)
                {
                    // The tour is stopped only if it is running, and only then is the flag set, so
                    // showing later restarts only a tour this control stopped.
                    if (!this._tourRenderManager.IsPaused)
                    {
                        Console.WriteLine("OutputContent: Pausing TourRenderManager");
                        this._tourPausedByMe = true;
                        this._tourRenderManager.Stop();
                    }
                }
            }
        }
    }
}
