#pragma warning disable S2356 // Classes should be marked serializable
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

namespace ObraNia.Sources;

/// <summary>
/// Internal Data Channel Renderhelper for non-IDataTransactionItemDestination render targets
/// (usefull for legacy non-WPF renderdestinations)
/// </summary>
internal class PersistantDataChannelRenderHelper : DataChannelRenderHelper
{
    /// <summary>
    /// -1 means no selection; this is reset by Clear and Dispose.
    /// </summary>
    protected int _index = -1;
    protected DataTransactionItemCollection _items = new DataTransactionItemCollection();

    internal PersistantDataChannelRenderHelper()
    {
    }

    /// <summary>
    /// Changes a derived helper's draw timer; false when Dispose, on another thread, has already
    /// nulled or disposed it.
    /// </summary>
    protected static bool TryChangeTimer(System.Threading.Timer timer, int dueTime, int period)
    {
        if (timer == null)
            return false;
        try
        {
            timer.Change(dueTime, period);
            return true;
        }
        catch (ObjectDisposedException)
        {
            return false;
        }
    }

    public override void AddRange(DataTransactionItem[] items)
    {
        // The lock guards the local copy, since grid binding and handlers read it on the UI
        // thread.
        lock (_items)
        {
            _items.AddRange(items);
            // Trims by count, then removes entries older than the age window.
            _items.TrimToCount(MaxHistoricalItemsLimit);
            _items.TrimToTime(DateTime.UtcNow.Subtract(MaxHistoricalTimeLimit), DateTime.MaxValue);
        }

        object destination = RenderDestination;
        if (destination is IDataTransactionItemHandler)
        {
            // After a bulk add the handler gets a Reset rather than per-item notifications.
            SynchronizeCall(new WaitCallback(Legacy_OnListChanged), new ListChangedEventArgs(ListChangedType.Reset, 0));
        }
    }

    /// <summary>
    /// Add a data item to the renderer
    /// </summary>
    /// <param name="item">The data item to add</param>
    public override void Add(DataTransactionItem item)
    {
        int index;
        lock (_items)
        {
            _items.Add(item);
            _items.TrimToCount(MaxHistoricalItemsLimit);
            _items.TrimToTime(DateTime.UtcNow.Subtract(MaxHistoricalTimeLimit), DateTime.MaxValue);

            // This is the last index after trimming; if trimming removed the
            // new item, it points to another entry.
            index = _items.Count - 1;
        }

        object destination = RenderDestination;
        if (destination is IDataTransactionItemHandler)
        {
            SynchronizeCall(new WaitCallback(Legacy_OnListChanged), new ListChangedEventArgs(ListChangedType.ItemAdded, index));
        }
    }

    /// <summary>
    /// Select a data item in the renderer
    /// </summary>
    /// <param name="item">The data item to Select</param>
    public override void Select(DataTransactionItem item)
    {
        lock (_items)
        {
            // -1 when the entry was trimmed away or never added.
            _index = _items.IndexOf(item);
        }

        object destination = RenderDestination;
        if (destination is IDataTransactionItemHandler)
        {
            SynchronizeCall(new WaitCallback(Legacy_OnCurrentIndexChanged), _index);
        }
        else if ((destination is DataGrid) || (destination is DataGridView))
        {
            // Grids are rebound in full on every selection to pick up list changes, since they get
            // no change events.
            SynchronizeCall(new WaitCallback(DataGrid_Bind), null);
        }
    }

    /// <summary>
    /// Clear the data items in the renderer
    /// </summary>
    public override void Clear()
    {
        lock (_items)
        {
            _items.Clear();
            _index = -1;
        }

        object destination = RenderDestination;
        if (destination is IDataTransactionItemHandler)
        {
            SynchronizeCall(new WaitCallback(Legacy_OnListChanged), new ListChangedEventArgs(ListChangedType.Reset, 0));
        }
        else if ((destination is DataGrid) || (destination is DataGridView))
        {
            SynchronizeCall(new WaitCallback(DataGrid_Clear), null);
        }
    }

    private void Legacy_OnListChanged(object data)
    {
        ListChangedEventArgs args = UnwrapData<ListChangedEventArgs>(data);

        IDataTransactionItemHandler handler = RenderDestination as IDataTransactionItemHandler;
        if (handler != null)
        {
            handler.OnListChanged(_items, args);
        }
    }

    private void Legacy_OnCurrentIndexChanged(object data)
    {
        int index = UnwrapData<int>(data);

        IDataTransactionItemHandler handler = RenderDestination as IDataTransactionItemHandler;
        if (handler != null)
        {
            handler.OnCurrentIndexChanged(_items, index);
        }
    }

    /// <summary>
    /// The Clear synchronous method call
    /// </summary>
    /// <param name="data">The thread data</param>
    private void DataGrid_Clear(object data)
    {
        DataGridView view = RenderDestination as DataGridView;
        if (view != null)
        {
            view.DataSource = null;
        }
        else
        {
            DataGrid grid = RenderDestination as DataGrid;
            if (grid != null)
            {
                grid.DataSource = null;
            }
        }
    }

    /// <summary>
    /// The Bind synchronous method call
    /// </summary>
    /// <param name="data">The thread data</param>
    private void DataGrid_Bind(object data)
    {
        // The grid reads its source unlocked long after binding, while workers add to and trim
        // _items, so it is bound to a copy taken under the lock.
        DataTransactionItemCollection items;
        lock (_items)
        {
            items = new DataTransactionItemCollection(_items);
        }

        DataGridView view = RenderDestination as DataGridView;
        if (view != null)
        {
            view.DataSource = null;
            view.DataSource = items;
            // The selection is applied only when the index is within the rows the grid currently
            // shows.
            if (_index >= 0 && _index < view.RowCount)
            {
                view.Rows[_index].Selected = true;
            }
        }
        else
        {
            DataGrid grid = RenderDestination as DataGrid;
            if (grid != null)
            {
                grid.DataSource = null;
                grid.DataSource = items;
                if (_index >= 0 && _index < items.Count)
                {
                    grid.Select(_index);
                }
            }
        }
    }

    protected override void Dispose(bool disposing)
    {
        // Drops the local copy before the base dispose; the items are emptied but the object stays
        // valid.
        lock (_items)
        {
            _items.Clear();
            _index = -1;
        }

        base.Dispose(disposing);
    }
}
#pragma warning restore S2356 // Classes should be marked serializable
