using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ObraNia.Sources.UI
{
    /// <summary>
    /// Shows a RenderGroup: one RenderPanelItem per slot of the group's layout, placed on the
    /// LayoutHelper tiles. Each slot's streams go to the registered render extension chosen for
    /// them, which draws them in its destination through the player of each stream's source.
    /// Streams, groups, systems and items can be dropped on a slot (the drag-drop extensions have
    /// the first word); items can be dragged between slots. Playback controls show below the slots
    /// when the group can be played.
    /// </summary>
    public class RenderPanel : UserControl, IRenderPanel, IDragDropAdvisor
    {
        public static readonly DependencyProperty RenderPossibilitySelectorProperty = DependencyProperty.Register(
            "RenderPossibilitySelector", typeof(IRenderPossibilitySelector), typeof(RenderPanel));

        public static readonly RoutedEvent RenderGroupChangedEvent = EventManager.RegisterRoutedEvent(
            "RenderGroupChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RenderPanel));

        private readonly ListBox _list = new ListBox();
        private readonly StackPanel _transport = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center };
        /// <summary>
        /// Only the panel changes the items; Items hands out the read-only view.
        /// </summary>
        private readonly ObservableCollection<RenderPanelItem> _items = new ObservableCollection<RenderPanelItem>();
        private readonly ReadOnlyObservableCollection<RenderPanelItem> _itemsView;
        private readonly List<IRenderExtension> _renderExtensions = new List<IRenderExtension>();
        private readonly List<IDragDropExtension> _dragDropExtensions = new List<IDragDropExtension>();
        private readonly List<ISeekableSource> _seekableSources = new List<ISeekableSource>();
        /// <summary>
        /// Extensions whose background render is still running; RenderComplete waits until this is
        /// empty.
        /// </summary>
        private readonly HashSet<IRenderExtension> _backgroundRenders = new HashSet<IRenderExtension>();
        private RenderGroup _renderGroup = new RenderGroup(LayoutFormat._1x1);
        private ISeekableSource _playing;
        private bool _ignoreAspectRatio;
        private bool _loopContinuously;
        private bool _autoShowTransport;
        private bool _droppedHere;
        private Point _dragStart;
        private RenderPanelItem _dragItem;
        private RemoteStreamArgs _remoteStreamRefused;
        /// <summary>
        /// Progress state: items finished before the current extension's group, items in that
        /// group, and all items (at least 1, as it divides).
        /// </summary>
        private int _progressDone, _progressSpan, _progressTotal = 1;

        public RenderPanel()
        {
            _itemsView = new ReadOnlyObservableCollection<RenderPanelItem>(_items);
            _list.SelectionMode = SelectionMode.Extended;
            // A bare ItemsPresenter: no border or scroll viewer, so the slot grid fills the list.
            _list.Template = new ControlTemplate(typeof(ListBox)) { VisualTree = new FrameworkElementFactory(typeof(ItemsPresenter)) };
            _list.ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(RenderPanelGrid)));
            _list.ItemsSource = _items;

            AddTransportButton("\u25B6", source => source.Play());
            AddTransportButton("\u275A\u275A", source => source.Pause());
            AddTransportButton("\u25A0", source => source.Stop());
            // Hidden until IsTransportVisible or AutoShowTransport shows it.
            _transport.Visibility = Visibility.Collapsed;

            DockPanel dock = new DockPanel();
            // The dock is set before adding; the last child, the list, fills the rest.
            DockPanel.SetDock(_transport, Dock.Bottom);
            dock.Children.Add(_transport);
            dock.Children.Add(_list);
            Content = dock;

            AllowDrop = true;
            _list.PreviewMouseLeftButtonDown += List_PreviewMouseLeftButtonDown;
            _list.PreviewMouseMove += List_PreviewMouseMove;
        }

        #region Properties

        public IRenderPossibilitySelector RenderPossibilitySelector
        {
            get { return (IRenderPossibilitySelector)GetValue(RenderPossibilitySelectorProperty); }
            set { SetValue(RenderPossibilitySelectorProperty, value); }
        }

        public RenderGroup RenderGroup
        {
            get { return _renderGroup; }
            // Null shows an empty group of the current layout.
            set { Render(value ?? new RenderGroup(LayoutFormat)); }
        }

        public LayoutFormat LayoutFormat
        {
            get { return _renderGroup.Layout; }
            // Changing the layout re-renders every slot.
            set { Render(RenderSlots.ChangeLayout(_renderGroup, value)); }
        }

        public IList<RenderPanelItem> Items
        {
            get { return _itemsView; }
        }

        public IList<RenderPanelItem> SelectedItems
        {
            // A new wrapper each call, over the list's live selection.
            get { return new SelectionList(_list.SelectedItems); }
        }

        public int SelectedIndex
        {
            get { return _list.SelectedIndex; }
            set { _list.SelectedIndex = value; }
        }

        public RenderPanelItem SelectedItem
        {
            get { return _list.SelectedItem as RenderPanelItem; }
            set { _list.SelectedItem = value; }
        }

        public Style ItemContainerStyle
        {
            get { return _list.ItemContainerStyle; }
            set { _list.ItemContainerStyle = value; }
        }

        /// <summary>
        /// The searches whose results the panel shows; the panel's owner disposes them.
        /// </summary>
        public IList<ISeekableSource> SeekableSources
        {
            get { return _seekableSources; }
        }

        public IList<IDragDropExtension> DragDropExtensions
        {
            get { return _dragDropExtensions; }
        }

        public bool CanAcceptDrops
        {
            get { return AllowDrop; }
            set { AllowDrop = value; }
        }

        /// <summary>
        /// Video is stretched over its slot instead of keeping its aspect ratio.
        /// </summary>
        public bool IgnoreAspectRatio
        {
            get { return _ignoreAspectRatio; }
            set
            {
                _ignoreAspectRatio = value;
                ApplyAspectRatio();
            }
        }

        public bool IsTransportVisible
        {
            get { return _transport.Visibility == Visibility.Visible; }
            // With AutoShowTransport on, the next render overrides this.
            set { _transport.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// Shows the playback controls whenever the group shown can be played, and hides them
        /// otherwise.
        /// </summary>
        public bool AutoShowTransport
        {
            get { return _autoShowTransport; }
            set
            {
                _autoShowTransport = value;
                if (value)
                    IsTransportVisible = _renderGroup.IsSeekable;
            }
        }

        public bool LoopContinuously
        {
            get { return _loopContinuously; }
            set { _loopContinuously = value; }
        }

        #endregion

        #region Events

        public event RoutedEventHandler RenderGroupChanged
        {
            add { AddHandler(RenderGroupChangedEvent, value); }
            remove { RemoveHandler(RenderGroupChangedEvent, value); }
        }

        public event SelectionChangedEventHandler SelectionChanged
        {
            add { _list.SelectionChanged += value; }
            remove { _list.SelectionChanged -= value; }
        }

        public event ProgressChangedEventHandler RenderProgressChanged;

        public event EventHandler RenderComplete;

        public event EventHandler StopAllAudioStreamsRequested;

        private void OnRenderProgressChanged(int percent)
        {
            ProgressChangedEventHandler handler = RenderProgressChanged;
            if (handler != null)
                handler(this, new ProgressChangedEventArgs(percent, null));
        }

        /// <summary>
        /// The render completes with <paramref name="args"/>: a remote camera stream was refused.
        /// </summary>
        internal void RefuseRemoteStream(RemoteStreamArgs args)
        {
            _remoteStreamRefused = args;
        }

        private void OnRenderComplete()
        {
            // While background renders are pending, Extension_RenderProgress raises this when the
            // last one finishes.
            if (_backgroundRenders.Count > 0)
                return;
            // A refused remote stream is reported once; clearing it gives the next completion
            // plain arguments.
            EventArgs args = _remoteStreamRefused ?? EventArgs.Empty;
            _remoteStreamRefused = null;
            EventHandler handler = RenderComplete;
            if (handler != null)
                handler(this, args);
        }

        /// <summary>
        /// An extension's percentage is of the items it renders: the panel reports it as the part of
        /// its whole render those items are.
        /// </summary>
        private void Extension_RenderProgress(object sender, RenderProgressEventArgs e)
        {
            // Worked example: 4 items, 2 done before this extension, 2 in its group, 50% reported:
            // (2 + 50 * 2 / 100) * 100 / 4 = 75. Integer division truncates.
            OnRenderProgressChanged((_progressDone + Math.Min(e.ProgressPercentage, 100) * _progressSpan / 100) * 100 / _progressTotal);
            // Remove is false for an extension not pending, so a foreground extension's 100% or a
            // repeated one does not raise RenderComplete again.
            if (e.ProgressPercentage >= 100 && _backgroundRenders.Remove(sender as IRenderExtension))
                OnRenderComplete();
        }

        #endregion

        #region Extensions

        public void RegisterRenderExtension(IRenderExtension extension)
        {
            _renderExtensions.Add(extension);
            // Dispose removes this handler.
            extension.RenderProgress += Extension_RenderProgress;
        }

        public void RegisterDragDropExtension(IDragDropExtension extension)
        {
            _dragDropExtensions.Add(extension);
        }

        public T GetRegisteredRenderExtension<T>() where T : IRenderExtension
        {
            return _renderExtensions.OfType<T>().FirstOrDefault();
        }

        #endregion

        #region Rendering

        /// <summary>
        /// Shows a group: unrenders every slot, then makes one item per slot of its layout and
        /// renders each slot's entry with the extension chosen for it.
        /// </summary>
        private void Render(RenderGroup group)
        {
            // The old items are unrendered before the group is replaced.
            DiscardItems();
            _renderGroup = group;
            // Reads the new group, so it follows the assignment.
            WatchPlayback();

            RenderGroupItem[] slots = RenderSlots.Assign(group);
            List<RenderPanelItem> rendered = new List<RenderPanelItem>();
            for (int i = 0; i < slots.Length; i++)
            {
                // Every slot gets an item, even an empty one, so an item's index is its slot's.
                RenderPanelItem item = new RenderPanelItem(this, i);
                _items.Add(item);
                StreamCollection streams = slots[i] != null ? new StreamCollection(slots[i].Streams) : new StreamCollection();
                string destinationType = slots[i] != null ? slots[i].RenderDestinationType : null;
                // The slot's stored destination type guides the choice; no selector is passed, so
                // the user is not asked.
                RenderPossibility possibility = RenderSlots.Choose(GetPossibilities(item, streams, destinationType), destinationType, null);
                if (Assign(item, streams, possibility) && slots[i] != null)
                    slots[i].RenderDestinationType = possibility.DestinationType;
                rendered.Add(item);
            }
            // Items are rendered once all exist, one call per extension.
            RenderItems(rendered);
            ApplyAspectRatio();
            if (_autoShowTransport)
                IsTransportVisible = group.IsSeekable;
            OnRenderGroupChanged();
            // Raised here only when no background render is pending.
            OnRenderComplete();
        }

        private List<RenderPossibility> GetPossibilities(RenderPanelItem item, StreamCollection streams, string destinationType)
        {
            List<RenderPossibility> possibilities = new List<RenderPossibility>();
            foreach (IRenderExtension extension in _renderExtensions)
            {
                RenderPossibility[] offered = extension.GetRenderPossibilities(item, streams, destinationType);
                if (offered != null)
                    possibilities.AddRange(offered);
            }
            return possibilities;
        }

        /// <summary>
        /// Gives an item its streams and the extension and destination of the possibility taken;
        /// without one, the item shows why.
        /// </summary>
        private bool Assign(RenderPanelItem item, StreamCollection streams, RenderPossibility possibility)
        {
            item.Streams = streams;
            if (possibility == null || possibility.RenderProvider == null)
            {
                // The text names the streams that cannot be shown; an empty slot gets no text.
                item.Text = streams.Count > 0 ? string.Format(Properties.Resources.CannotShowStreams, string.Join(", ", streams.Select(s => s.Name))) : string.Empty;
                return false;
            }
            item.RenderExtension = possibility.RenderProvider;
            item.RenderDestinationType = possibility.DestinationType;
            // The destination exists before RenderItems hands the item to its extension.
            item.RenderDestination = possibility.RenderProvider.CreateDestination(possibility.DestinationType);
            return true;
        }

        /// <summary>
        /// Hands the items to their extensions, one call per extension, reporting progress.
        /// </summary>
        private void RenderItems(IList<RenderPanelItem> items)
        {
            List<IGrouping<IRenderExtension, RenderPanelItem>> byExtension = items.Where(i => i.RenderExtension != null)
                .GroupBy(i => i.RenderExtension).ToList();
            int done = 0;
            _progressTotal = Math.Max(items.Count, 1);
            foreach (IGrouping<IRenderExtension, RenderPanelItem> group in byExtension)
            {
                _progressDone = done;
                _progressSpan = group.Count();
                // Added before the call, so a 100% report during RenderRange already finds it.
                if (group.Key.SupportsBackgroundRendering)
                    _backgroundRenders.Add(group.Key);
                try
                {
                    group.Key.RenderRange(group.ToArray());
                }
                catch (Exception e)
                {
                    // A failed extension is not waited for; its items show the error.
                    _backgroundRenders.Remove(group.Key);
                    Trace.WriteLine("RenderPanel: rendering failed: " + e);
                    foreach (RenderPanelItem item in group)
                        item.Text = e.Message;
                }
                // Failed groups count as done, so progress still reaches 100.
                done += group.Count();
                OnRenderProgressChanged(done * 100 / items.Count);
            }
            // A background report after this gives (total + 0) * 100 / total = 100%.
            _progressDone = _progressTotal;
            _progressSpan = 0;
        }

        private void Unrender(IEnumerable<RenderPanelItem> items)
        {
            // Each extension is tried on its own; one failing does not stop the others or the item
            // clean-up below.
            foreach (IGrouping<IRenderExtension, RenderPanelItem> group in items.Where(i => i.RenderExtension != null).GroupBy(i => i.RenderExtension).ToList())
            {
                try
                {
                    group.Key.UnrenderRange(group.ToArray());
                }
                catch (Exception e)
                {
                    Trace.WriteLine("RenderPanel: unrendering failed: " + e);
                }
            }
            foreach (RenderPanelItem item in items)
            {
                // Each remote camera shown gives its place back to its system.
                foreach (IStreamRenderInfo info in item.StreamRenderInfos.Where(i => i.Stream is ICamera && i.Source is IRemoteSource))
                    ((IRemoteSource)info.Source).DecrementRemoteStream();
                // Infos are unrendered before the destination they draw into is disposed.
                item.StreamRenderInfos.UnrenderRange(null);
                item.StreamRenderInfos.Clear();
                IDisposable destination = item.RenderDestination as IDisposable;
                // The item drops the destination before it is disposed.
                item.RenderDestination = null;
                if (destination != null)
                    destination.Dispose();
                item.RenderExtension = null;
                item.RenderDestinationType = null;
                item.Streams = null;
            }
        }

        /// <summary>
        /// Unrenders and removes every item.
        /// </summary>
        private void DiscardItems()
        {
            // A copy, as Unrender runs before the collection is cleared.
            Unrender(_items.ToList());
            _items.Clear();
        }

        /// <summary>
        /// Shows streams in one item the way the user picks among those offered; the group's entry
        /// for the slot follows. Returns false when nothing is offered or nothing picked.
        /// </summary>
        private bool RenderInItem(RenderPanelItem item, StreamCollection streams)
        {
            IRenderPossibilitySelector selector = RenderPossibilitySelector;
            RenderPossibility possibility = RenderSlots.Choose(GetPossibilities(item, streams, null), null,
                selector != null ? new Func<IEnumerable<RenderPossibility>, RenderPossibility>(selector.GetRenderPossibility) : null);
            if (possibility == null)
                return false;

            // Kept before Unrender, which sets them to null.
            StreamCollection shown = item.Streams;
            IRenderExtension shownBy = item.RenderExtension;
            string shownIn = item.RenderDestinationType;
            Unrender(new[] { item });
            // A copy before the slot changes.
            RenderGroup group = EditGroup();
            if (possibility.RenderAction == RenderAction.Clear)
            {
                // Clear removes the slot's entry; the empty slot then gets whatever is offered for
                // no streams.
                group.Items.Remove(item.DestinationIndex);
                streams = new StreamCollection();
                possibility = RenderSlots.Choose(GetPossibilities(item, streams, null), null, null);
            }
            else
            {
                // Adding, by the extension that shows the slot, keeps what the slot shows.
                if (RenderSlots.Adds(possibility.RenderAction) && possibility.RenderProvider == shownBy && possibility.DestinationType == shownIn)
                    streams = new StreamCollection(shown.Union(streams));
                group.Items[item.DestinationIndex] = new RenderGroupItem(streams, possibility.DestinationType);
            }
            // Drops an earlier message, such as an error; Assign may set a new one.
            item.ClearValue(RenderPanelItem.TextProperty);
            Assign(item, streams, possibility);
            RenderItems(new[] { item });
            WatchPlayback();
            ApplyAspectRatio();
            OnRenderGroupChanged();
            OnRenderComplete();
            return true;
        }

        /// <summary>
        /// The group shown, made a group of the panel's own before its slots change, so that the
        /// group the panel was given (a tour's, a saved one) keeps its slots.
        /// </summary>
        private RenderGroup EditGroup()
        {
            _renderGroup = new RenderGroup(_renderGroup.Layout, _renderGroup.Items) { Name = _renderGroup.Name };
            return _renderGroup;
        }

        private void OnRenderGroupChanged()
        {
            RaiseEvent(new RoutedEventArgs(RenderGroupChangedEvent, this));
        }

        private void ApplyAspectRatio()
        {
            foreach (IStreamRenderInfo info in this.SelectStreamRenderInfos())
            {
                if (info.VideoOverlay != null)
                    info.VideoOverlay.IgnoreAspectRatio = _ignoreAspectRatio;
            }
        }

        /// <summary>
        /// Moves two items to each other's slot; what they show keeps playing.
        /// </summary>
        public void SwapRenderPanelItems(RenderPanelItem first, RenderPanelItem second)
        {
            // Items of another panel, nulls and an item swapped with itself are ignored.
            if (first == null || second == null || first == second || first.Owner != this || second.Owner != this)
                return;
            int firstIndex = first.DestinationIndex;
            int secondIndex = second.DestinationIndex;
            RenderSlots.Swap(EditGroup(), firstIndex, secondIndex);
            first.DestinationIndex = secondIndex;
            second.DestinationIndex = firstIndex;
            // Worked example: items A B C D, slots 1 and 3: Move(1, 3) gives A C D B, Move(2, 1)
            // gives A D C B. Moving, not rebuilding, keeps both rendered.
            int low = Math.Min(firstIndex, secondIndex), high = Math.Max(firstIndex, secondIndex);
            _items.Move(low, high);
            _items.Move(high - 1, low);
            OnRenderGroupChanged();
        }

        public void Clear()
        {
            Render(new RenderGroup(LayoutFormat));
        }

        #endregion

        #region Audio

        /// <summary>
        /// Plays the item's audio after every panel has been asked to stop its own.
        /// </summary>
        public void StartPlayingAudio(RenderPanelItem item)
        {
            // Other panels listening stop their audio first; this panel then stops its own.
            EventHandler handler = StopAllAudioStreamsRequested;
            if (handler != null)
                handler(this, EventArgs.Empty);
            StopAllAudioStreams();
            item.EnableAudio = true;
            RenderAudio(item);
        }

        public bool StopAllAudioStreams()
        {
            bool stopped = true;
            foreach (RenderPanelItem item in _items)
            {
                // Audio is switched off even if unrendering fails.
                item.EnableAudio = false;
                // A copy, because the loop removes from the collection; an info that fails to
                // unrender stays and the result is false.
                foreach (IStreamRenderInfo info in item.StreamRenderInfos.Where(i => i.Stream is IAudioChannel).ToList())
                {
                    try
                    {
                        info.Unrender();
                        item.StreamRenderInfos.Remove(info);
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine("RenderPanel: stopping audio failed: " + e.Message);
                        stopped = false;
                    }
                }
            }
            return stopped;
        }

        /// <summary>
        /// Renders the item's audio channels that do not play yet, when its audio is enabled.
        /// </summary>
        internal void RenderAudio(RenderPanelItem item)
        {
            if (!item.EnableAudio)
                return;
            foreach (IAudioChannel channel in item.Streams.OfType<IAudioChannel>())
            {
                // Channels already playing are skipped, so repeated calls add nothing twice.
                if (item.StreamRenderInfos.FindByStream(channel) != null)
                    continue;
                try
                {
                    IStreamRenderInfo info = channel.Render(new RenderParameter(item.RenderDestination));
                    if (info != null)
                        item.StreamRenderInfos.Add(info);
                }
                catch (Exception e)
                {
                    Trace.WriteLine("RenderPanel: audio of " + channel.Name + " cannot play: " + e.Message);
                }
            }
        }

        #endregion

        #region Playback

        private void AddTransportButton(string text, Action<ITransport> command)
        {
            // The buttons take no keyboard focus.
            Button button = new Button { Content = text, MinWidth = 32, Margin = new Thickness(2), Focusable = false };
            button.Click += (sender, e) =>
            {
                // Looked up at click time, so the buttons act on the group shown now.
                ISeekableSource source = _renderGroup.GetSeekableSource();
                if (source != null)
                    command(source);
            };
            _transport.Children.Add(button);
        }

        /// <summary>
        /// Follows the playback of the group shown, to restart it when it ends and LoopContinuously
        /// is set.
        /// </summary>
        private void WatchPlayback()
        {
            // The old source is left first, so a replaced group's end restarts nothing.
            if (_playing != null)
                _playing.PlaybackComplete -= Source_PlaybackComplete;
            _playing = _renderGroup.GetSeekableSource();
            if (_playing != null)
                _playing.PlaybackComplete += Source_PlaybackComplete;
        }

        private void Source_PlaybackComplete(object sender, EventArgs e)
        {
            ISeekableSource source = sender as ISeekableSource;
            if (!_loopContinuously || source == null)
                return;
            // The restart is queued on the panel's dispatcher, not run inside the source's event.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                source.CurrentPosition = TimeSpan.Zero;
                source.Play();
            }));
        }

        #endregion

        #region Drag and drop

        /// <summary>
        /// Drops data on an item as a mouse drop does: the drag-drop extensions first, then the
        /// panel shows a group, or the streams of a stream, item or group entry in the item.
        /// </summary>
        public DragDropEffects OnDragDrop(RenderPanelItem item, DragDropEffects effects, IDataObject data, DragDropKeyStates keyStates)
        {
            object dropped = GetData(data);
            RenderPanelItem draggedItem = dropped as RenderPanelItem;
            // An item of this panel dropped on it is swapped without asking the extensions;
            // _droppedHere tells the drag it landed here.
            if (draggedItem != null && draggedItem.Owner == this)
            {
                _droppedHere = true;
                SwapRenderPanelItems(draggedItem, item);
                return DragDropEffects.Move;
            }

            DragDropEffects effect = effects;
            // A copy of the list; an extension may replace or null the dropped data and may handle
            // the drop.
            foreach (IDragDropExtension extension in _dragDropExtensions.ToList())
            {
                bool handled;
                extension.NotifyDrop(this, item, ref dropped, ref effect, keyStates, out handled);
                if (handled)
                    return effect;
            }
            // Null after the extensions means nothing to drop.
            if (dropped == null)
                return DragDropEffects.None;

            RenderGroup group = dropped as RenderGroup;
            if (group != null)
            {
                // A group replaces every slot, whatever item it lands on.
                RenderGroup = group;
                return DragDropEffects.Copy;
            }
            StreamCollection streams = GetStreams(dropped);
            if (item == null || streams == null || !RenderInItem(item, streams))
                return DragDropEffects.None;
            return DragDropEffects.Copy;
        }

        /// <summary>
        /// The effect a drop of 'data' on 'item' would have.
        /// </summary>
        private DragDropEffects QueryDrop(RenderPanelItem item, IDataObject data, DragDropEffects effects, DragDropKeyStates keyStates)
        {
            object dragged = GetData(data);
            RenderPanelItem draggedItem = dragged as RenderPanelItem;
            if (draggedItem != null && draggedItem.Owner == this)
                return item != null ? DragDropEffects.Move : DragDropEffects.None;

            DragDropEffects effect = effects;
            bool supported = false;
            foreach (IDragDropExtension extension in _dragDropExtensions.ToList())
            {
                bool handled;
                // Support adds up across extensions; the first to handle decides.
                supported |= extension.IsDropSupported(this, item, ref dragged, ref effect, keyStates, out handled);
                if (handled)
                    return supported ? effect : DragDropEffects.None;
            }
            if (supported)
                return effect;
            if (dragged is RenderGroup)
                return DragDropEffects.Copy;
            StreamCollection streams = GetStreams(dragged);
            // Only asks for possibilities; nothing is rendered.
            if (item == null || streams == null || GetPossibilities(item, streams, null).Count == 0)
                return DragDropEffects.None;
            return DragDropEffects.Copy;
        }

        private static object GetData(IDataObject data)
        {
            if (data == null)
                return null;
            // The first format with data wins, in the data object's order.
            foreach (string format in data.GetFormats())
            {
                object value = data.GetData(format);
                if (value != null)
                    return value;
            }
            return null;
        }

        private static StreamCollection GetStreams(object data)
        {
            if (data is IStream)
                return new StreamCollection(new[] { (IStream)data });
            if (data is StreamCollection)
                return new StreamCollection((StreamCollection)data);
            if (data is RenderGroupItem)
                return new StreamCollection(((RenderGroupItem)data).Streams);
            if (data is RenderPanelItem)
                return new StreamCollection(((RenderPanelItem)data).Streams);
            return null;
        }

        private static RenderPanelItem ItemAt(object source)
        {
            DependencyObject element = source as DependencyObject;
            // Walks up the visual tree; null when the element is outside every item.
            while (element != null && !(element is RenderPanelItem))
                element = System.Windows.Media.VisualTreeHelper.GetParent(element);
            return element as RenderPanelItem;
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            e.Effects = QueryDrop(ItemAt(e.OriginalSource), e.Data, e.AllowedEffects, e.KeyStates);
            e.Handled = true;
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            // Entering reports the same effect as moving over.
            OnDragOver(e);
        }

        protected override void OnDrop(DragEventArgs e)
        {
            e.Effects = OnDragDrop(ItemAt(e.OriginalSource), e.AllowedEffects, e.Data, e.KeyStates);
            e.Handled = true;
        }

        private void List_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only recorded; the drag starts once the mouse moves the system drag distance.
            _dragStart = e.GetPosition(this);
            _dragItem = ItemAt(e.OriginalSource);
        }

        /// <summary>
        /// Drags an item that shows streams; when it lands outside this panel the drag-drop
        /// extensions are told.
        /// </summary>
        private void List_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            RenderPanelItem item = _dragItem;
            // An empty slot cannot be dragged.
            if (item == null || e.LeftButton != MouseButtonState.Pressed || item.Streams.Count == 0)
                return;
            Vector moved = e.GetPosition(this) - _dragStart;
            if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
                return;

            // Cleared before DoDragDrop, which returns only when the drag ends, so no second drag
            // starts from this press.
            _dragItem = null;
            _droppedHere = false;
            DragDropEffects effect = DragDrop.DoDragDrop(item, new DataObject(typeof(RenderPanelItem), item), DragDropEffects.Copy | DragDropEffects.Move);
            // None means the drag was cancelled or refused; the extensions hear only of drops that
            // landed elsewhere.
            if (effect != DragDropEffects.None && !_droppedHere)
            {
                foreach (IDragDropExtension extension in _dragDropExtensions.ToList())
                    extension.NotifyDropElsewhere(this, item, item);
            }
        }

        #endregion

        public void Dispose()
        {
            // Every item is unrendered before playback watching and progress handlers stop; the
            // searches in SeekableSources are left to the owner.
            DiscardItems();
            if (_playing != null)
                _playing.PlaybackComplete -= Source_PlaybackComplete;
            _playing = null;
            foreach (IRenderExtension extension in _renderExtensions)
                extension.RenderProgress -= Extension_RenderProgress;
        }

        /// <summary>
        /// The list's selected items as items of the panel; changing it changes the selection.
        /// </summary>
        private sealed class SelectionList : IList<RenderPanelItem>
        {
            private readonly IList _selected;

            public SelectionList(IList selected)
            {
                _selected = selected;
            }

            public RenderPanelItem this[int index]
            {
                get { return (RenderPanelItem)_selected[index]; }
                set { _selected[index] = value; }
            }

            public int Count { get { return _selected.Count; } }
            public bool IsReadOnly { get { return _selected.IsReadOnly; } }
            public void Add(RenderPanelItem item) { _selected.Add(item); }
            public void Clear() { _selected.Clear(); }
            public bool Contains(RenderPanelItem item) { return _selected.Contains(item); }
            public void CopyTo(RenderPanelItem[] array, int arrayIndex) { _selected.CopyTo(array, arrayIndex); }
            public int IndexOf(RenderPanelItem item) { return _selected.IndexOf(item); }
            public void Insert(int index, RenderPanelItem item) { _selected.Insert(index, item); }
            public void RemoveAt(int index) { _selected.RemoveAt(index); }

            public bool Remove(RenderPanelItem item)
            {
                // IList.Remove returns nothing, so Contains gives the result.
                if (!_selected.Contains(item))
                    return false;
                _selected.Remove(item);
                return true;
            }

            public IEnumerator<RenderPanelItem> GetEnumerator()
            {
                // A copy, so a selection change while enumerating does not break the loop.
                return _selected.Cast<RenderPanelItem>().ToList().GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }
}
