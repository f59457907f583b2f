/*
 * Routes data items from a channel to a UI list (a WPF ItemsControl, a WinForms ListBox or an
 * IDataTransactionItemDestination) and keeps that list bounded by count and age. Each public call
 * is marshalled by SynchronizeCall onto the destination's UI thread and then dispatched by the
 * destination's type to a type-specific helper. GetRenderHelper hands out one shared,
 * reference-counted helper per destination and picks a subclass from the destination type. Each
 * Dispose releases one reference, and the last one frees the helper.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Forms;
using Integral.Common.Utility;
using System.Windows.Media.Animation;
using ListBox = System.Windows.Forms.ListBox;

namespace ObraNia.Sources;

internal class DataChannelRenderHelper : IDataTransactionItemDestination, IDisposable
{
    /// <summary>
    /// Set once by GetRenderHelper before the helper is handed out, and cleared only when the last
    /// reference is disposed.
    /// </summary>
    private IStreamRenderInfo _info;

    /// <summary>
    /// Counts outstanding users per helper instance. It is null until the first helper is
    /// registered and is reset to null when the last entry is removed. It is read and written only
    /// under the lock on this type.
    /// </summary>
    private static Dictionary<DataChannelRenderHelper, int> _references;

    internal DataChannelRenderHelper()
    {
    }

    /// <summary>
    /// Add data items to the renderer
    /// </summary>
    /// <param name="items">The data items to add</param>
    public virtual void AddRange(DataTransactionItem[] items)
    {
        // The item array reaches Synchronous_AddRange as the callback's single argument, on the
        // destination's thread.
        SynchronizeCall(new WaitCallback(Synchronous_AddRange), items);
    }

    /// <summary>
    /// Add a data item to the renderer
    /// </summary>
    /// <param name="item">The data item to add</param>
    public virtual void Add(DataTransactionItem item)
    {
        SynchronizeCall(new WaitCallback(Synchronous_Add), item);
    }

    /// <summary>
    /// Select a data item in the renderer
    /// </summary>
    /// <param name="item">The data item to Select</param>
    public virtual void Select(DataTransactionItem item)
    {
        SynchronizeCall(new WaitCallback(Synchronous_Select), item);
    }

    /// <summary>
    /// Clear the data items in the renderer
    /// </summary>
    public virtual void Clear()
    {
        // A dummy argument is passed because WaitCallback requires one. Synchronous_Clear ignores
        // it.
        SynchronizeCall(new WaitCallback(Synchronous_Clear), new object());
    }

    /// <summary>
    /// The AddRange synchronous method call
    /// </summary>
    /// <param name="data">The thread data</param>
    private void Synchronous_AddRange(object data)
    {
        DataTransactionItem[] items = UnwrapData<DataTransactionItem[]>(data);
        // Destination checks run in a fixed order: the interface first, then ItemsControl, then
        // ListBox. A destination that matches none of them is silently ignored.
        object destination = RenderDestination;
        if (destination is IDataTransactionItemDestination)
        {
            (destination as IDataTransactionItemDestination).AddRange(items);
        }
        else if (destination is ItemsControl)
        {
            ItemsControl_AddRange(items);
        }
        else if (destination is ListBox box)
        {
            ListBox_AddRange(items);
        }
    }

    /// <summary>
    /// The Add synchronous method call
    /// </summary>
    /// <param name="data">The thread data</param>
    private void Synchronous_Add(object data)
    {
        DataTransactionItem item = UnwrapData<DataTransactionItem>(data);
        object destination = RenderDestination;
        if (destination is IDataTransactionItemDestination)
        {
            (destination as IDataTransactionItemDestination).Add(item);
        }
        else if (destination is ItemsControl)
        {
            // A single item is wrapped in a one-element array so the same trimming logic runs as
            // for AddRange.
            ItemsControl_AddRange(new DataTransactionItem[] { item });
        }
        else if (destination is ListBox box)
        {
            ListBox_AddRange(new DataTransactionItem[] { item });
        }
    }

    /// <summary>
    /// The Select synchronous method call
    /// </summary>
    /// <param name="data">The thread data</param>
    private void Synchronous_Select(object data)
    {
        DataTransactionItem item = UnwrapData<DataTransactionItem>(data);
        object destination = RenderDestination;
        if (destination is IDataTransactionItemDestination)
        {
            (destination as IDataTransactionItemDestination).Select(item);
        }
        else if (destination is ItemsControl)
        {
            ItemsControl_Select(item);
        }
        else if (destination is ListBox box)
        {
            ListBox_Select(item);
        }
    }

    /// <summary>
    /// The Clear synchronous method call
    /// </summary>
    /// <param name="data">The thread data</param>
    private void Synchronous_Clear(object data)
    {
        object destination = RenderDestination;
        if (destination is IDataTransactionItemDestination)
        {
            (destination as IDataTransactionItemDestination).Clear();
        }
        else if (destination is ItemsControl)
        {
            ItemsControl_Clear();
        }
        else if (destination is ListBox box)
        {
            ListBox_Clear();
        }
    }

    private void ItemsControl_AddRange(DataTransactionItem[] items)
    {
        // A null control means the destination is not an ItemsControl, and the call does nothing.
        ItemsControl control = RenderDestination as ItemsControl;
        if (control != null)
        {
            // A null array adds nothing, but trimming still runs.
            if (items != null)
            {
                foreach (DataTransactionItem added in items)
                {
                    control.Items.Add(added);
                }
            }

            // The time is captured once so every entry is compared against the same cutoff.
            DateTime now = DateTime.UtcNow;

            // Trims the oldest entries first. With the default limit of 500 and 510 items, the
            // first 10 are removed.
            while (control.Items.Count > MaxHistoricalItemsLimit)
            {
                control.Items.RemoveAt(0);
            }

            // Only the front is examined, so the loop assumes oldest-first order. It stops at the
            // first entry that is not a DataTransactionItem or is newer than the cutoff. Example:
            // with a 1-day limit and now at 12:00 on day 2, an 11:00 day-1 entry falls before the
            // 12:00 day-1 cutoff and is removed.
            while (control.Items.Count > 0)
            {
                DataTransactionItem first = control.Items[0] as DataTransactionItem;
                if (first == null || first.TimeStamp >= now.Subtract(MaxHistoricalTimeLimit))
                {
                    break;
                }
                control.Items.RemoveAt(0);
            }
        }
    }

    private void ItemsControl_Select(DataTransactionItem item)
    {
        ItemsControl control = RenderDestination as ItemsControl;
        // Only Selector-derived controls have a selection. Any other ItemsControl ignores Select.
        if (control is System.Windows.Controls.Primitives.Selector)
        {
            (control as System.Windows.Controls.Primitives.Selector).SelectedItem = item;
        }
    }

    private void ItemsControl_Clear()
    {
        ItemsControl control = RenderDestination as ItemsControl;
        if (control != null)
        {
            control.Items.Clear();
        }
    }

    private void ListBox_AddRange(DataTransactionItem[] items)
    {
        ListBox list = RenderDestination as ListBox;
        if (list != null)
        {
            try
            {
                // BeginUpdate suspends repainting while items are added and trimmed. EndUpdate in
                // the finally block resumes it even if a step throws.
                list.BeginUpdate();
                list.Items.AddRange(items);

                DateTime now = DateTime.UtcNow;

                // Uses the same count and age trimming as ItemsControl_AddRange.
                while (list.Items.Count > MaxHistoricalItemsLimit)
                {
                    list.Items.RemoveAt(0);
                }

                while (list.Items.Count > 0)
                {
                    DataTransactionItem first = list.Items[0] as DataTransactionItem;
                    if (first == null || first.TimeStamp >= now.Subtract(MaxHistoricalTimeLimit))
                    {
                        break;
                    }
                    list.Items.RemoveAt(0);
                }
            }
            finally
            {
                list.EndUpdate();
            }
        }
    }

    private void ListBox_Select(DataTransactionItem item)
    {
        ListBox list = RenderDestination as ListBox;
        if (list != null)
        {
            list.SelectedItem = item;
        }
    }

    private void ListBox_Clear()
    {
        ListBox list = RenderDestination as ListBox;
        if (list != null)
        {
            list.Items.Clear();
        }
    }

    [DefaultValue(500)]
    public virtual int MaxHistoricalItemsLimit
    {
        get
        {
            int result;

            IStreamRenderInfo info = _info;
            // Reads the DATA_MAXHISTORICALITEMS render parameter. A negative value is clamped to
            // 0, which empties the list after every add.
            if (info != null && RenderParameter.TryGetValue("DATA_MAXHISTORICALITEMS", out result, info.RenderParameters))
            {
                if (result < 0)
                {
                    result = 0;
                }

                return result;
            }

            // Used when no render info exists or the parameter is absent. It matches the
            // DefaultValue attribute.
            return 500;
        }
    }

    public virtual TimeSpan MaxHistoricalTimeLimit
    {
        get
        {
            TimeSpan result;

            IStreamRenderInfo info = _info;
            // Reads the DATA_MAXHISTORICALTIME render parameter. A negative span becomes one
            // minute instead of being rejected.
            if (info != null && RenderParameter.TryGetValue("DATA_MAXHISTORICALTIME", out result, info.RenderParameters))
            {
                if (result < TimeSpan.Zero)
                {
                    result = new TimeSpan(0, 1, 0);
                }

                return result;
            }

            // With no parameter, items are kept for one day.
            return new TimeSpan(1, 0, 0, 0);
        }
    }

    /// <summary>
    /// Get an objects (or it's parameter) render destination
    /// </summary>
    protected object RenderDestination
    {
        get
        {
            if (_info != null)
            {
                // A video overlay, when present, takes precedence over the plain render
                // destination.
                if (_info.VideoOverlay != null)
                {
                    return _info.VideoOverlay;
                }
                else
                {
                    return _info.RenderDestination;
                }
            }

            return null;
        }
    }

    protected IStreamRenderInfo RenderInfo
    {
        get { return _info; }
    }

    /// <summary>
    /// Executes a method on the target render destination
    /// </summary>
    /// <param name="method">The method to execute</param>
    /// <param name="arg">The method argument</param>
    protected void SynchronizeCall(Delegate method, object arg)
    {
        // The thread is chosen from info.RenderDestination, not from the overlay-aware
        // RenderDestination property.
        object destination = null;
        IStreamRenderInfo info = _info;
        if (info != null)
        {
            destination = info.RenderDestination;
        }

        System.ComponentModel.ISynchronizeInvoke sync = destination as System.ComponentModel.ISynchronizeInvoke;
        System.Windows.Threading.DispatcherObject dispatched = destination as System.Windows.Threading.DispatcherObject;
        // WinForms targets marshal through ISynchronizeInvoke.Invoke, and the caller blocks until
        // the callback finishes.
        if (sync != null && sync.InvokeRequired)
        {
            sync.Invoke(method, new object[] { arg });
        }
        else if (dispatched != null && !dispatched.CheckAccess())
        {
            // WPF targets run synchronously on their Dispatcher at DataBind priority.
            dispatched.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.DataBind, method, arg);
        }
        else
        {
            // Runs inline when already on the owning thread, when the destination has no thread
            // affinity, or when _info is null. In that last case the Synchronous_ methods find no
            // destination and do nothing.
            method.DynamicInvoke(new object[] { arg });
        }
    }

    /// <summary>
    /// Unwrap the object
    /// </summary>
    /// <typeparam name="T">The value type</typeparam>
    /// <param name="data">The sample data</param>
    /// <returns>The strong typed object</returns>
    protected T UnwrapData<T>(object data)
    {
        try
        {
            // Returns the argument directly when it already has the requested type, which is the
            // normal case for these callbacks.
            return (T)data;
        }
        catch (InvalidCastException)
        {
        }

        // Otherwise falls back to the first element of an object[] wrapper. It yields default when
        // that element has the wrong type or the array is null or empty.
        object[] array = data as object[];
        if (array != null && array.Length > 0)
        {
            try
            {
                return (T)array[0];
            }
            catch (InvalidCastException)
            {
                return default;
            }
        }
        else
        {
            return default;
        }
    }
    internal static DataChannelRenderHelper GetRenderHelper(IStreamRenderInfo info)
    {
        if (info == null)
        {
            return null;
        }

        // Helpers are keyed by destination, so a missing destination yields no helper.
        if (info.RenderDestination == null)
        {
            return null;
        }

        DataChannelRenderHelper helper = null;
        // A process-wide lock shared with Dispose guards the reference dictionary.
        lock (typeof(DataChannelRenderHelper))
        {
            if (_references == null)
            {
                _references = new Dictionary<DataChannelRenderHelper, int>();
            }

            foreach (DataChannelRenderHelper existing in _references.Keys)
            {
                IStreamRenderInfo storedInfo = existing._info;
                // Destinations are matched by reference, so two distinct but equal controls get
                // separate helpers.
                if (storedInfo != null && Object.ReferenceEquals(storedInfo.RenderDestination, info.RenderDestination))
                {
                    bool renderingToSameSource = false;
                    // Sharing is allowed for the same source object or for two live sources. Any
                    // other pairing on one destination throws.
                    if (Object.ReferenceEquals(storedInfo.Source, info.Source))
                    {
                        renderingToSameSource = true;
                    }
                    else if (((storedInfo.Source.Type & SourceType.Live) == SourceType.Live) && ((info.Source.Type & SourceType.Live) == SourceType.Live))
                    {
                        renderingToSameSource = true;
                    }

                    if (renderingToSameSource)
                    {
                        // An existing helper gains a reference and is returned without calling
                        // Initialize again.
                        ++_references[existing];
                        return existing;
                    }
                    else
                    {
                        throw new NotSupportedException("Cannot render multiple DataChannels to the same destination that are not time synchronized.");
                    }
                }
            }

            // Construction and registration stay inside the lock, so a second caller for the same
            // destination finds this helper, and a concurrent Dispose cannot reset the dictionary
            // in between.
            if (info.VideoOverlay != null)
            {
                // Overlays get a live or seekable overlay helper depending on the source's Live
                // flag.
                if ((info.Source.Type & SourceType.Live) == SourceType.Live)
                {
                    helper = new LiveDataVideoOverlayRenderHelper();
                }
                else
                {
                    helper = new SeekableDataVideoOverlayRenderHelper();
                }
            }
            else if (info.RenderDestination is IDataTransactionItemHandler || (info.RenderDestination is System.Windows.Forms.DataGridView) || (info.RenderDestination is System.Windows.Forms.DataGrid))
            {
                helper = new PersistantDataChannelRenderHelper();
            }
            else if (info.RenderDestination is IDataTransactionItemDestination || info.RenderDestination is ListBox || info.RenderDestination is ItemsControl)
            {
                helper = new DataChannelRenderHelper();
            }

            // A destination type not matched above produces no helper and no registration, so the
            // method returns null.
            if (helper != null)
            {
                helper._info = info;
                _references.Add(helper, 1);
            }
        }

        if (helper != null)
        {
            // Initialize runs outside the lock and only for newly created helpers.
            helper.Initialize();

            return helper;
        }

        return null;
    }

    #region Dispose

    /// <summary>
    /// Clear the render destination
    /// </summary>
    public void Dispose()
    {
        bool cleanup = false;

        if (!Environment.HasShutdownStarted)
        {
            // The destination is cleared on every Dispose call, before the reference count is
            // checked. Clearing is skipped once runtime shutdown has begun.
            SynchronizeCall(new WaitCallback(Synchronous_Clear), new object());
        }

        lock (typeof(DataChannelRenderHelper))
        {
            // Releases one reference. The helper is removed from the dictionary only when its
            // count reaches zero.
            --_references[this];
            if (_references[this] == 0)
            {
                _references.Remove(this);
                cleanup = true;
            }

            if (_references.Count == 0)
            {
                _references = null;
            }
        }

        if (cleanup)
        {
            // Subclass cleanup runs before _info is cleared, so overrides can still reach the
            // destination.
            Dispose(true);
            _info = null;
        }
    }

    /// <summary>
    /// Hook for subclasses. It runs once per helper, right after registration.
    /// </summary>
    protected virtual void Initialize()
    {
    }

    protected virtual void Dispose(bool disposing)
    {
    }
    #endregion
}
