using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ObraNia.Sources.UI
{
    /// <summary>
    /// Destination of data counts: one row per counted render (a data channel, or one of its
    /// filters), with the count of transactions since the render started. Refreshing renders the
    /// counts again, so they count from now; removing a row ends its render.
    /// </summary>
    public class DataCountControl : UserControl, IDataCountHandler
    {
        private readonly ObservableCollection<Row> _rows = new ObservableCollection<Row>();
        /// <summary>
        /// The list shows Text. Row raises PropertyChanged for "Text" when its count changes, so
        /// the displayed line updates.
        /// </summary>
        private readonly ListBox _list = new ListBox { DisplayMemberPath = "Text" };

        public DataCountControl()
        {
            _list.ItemsSource = _rows;
            Content = _list;
        }

        public bool HasItems()
        {
            return _rows.Count > 0;
        }

        public bool HasSelections()
        {
            return _list.SelectedItem != null;
        }

        /// <summary>
        /// Ends the render of the selected row; the row goes when its render is removed.
        /// </summary>
        public void RemoveSelectedItem()
        {
            // Does nothing when no row is selected.
            Row row = _list.SelectedItem as Row;
            if (row == null)
                return;
            RenderPanelItem item = OwningItem();
            // Without an owning panel item, the render still ends and the row still goes.
            if (item != null)
                item.StreamRenderInfos.Remove(row.Info);
            row.Info.Unrender();
            _rows.Remove(row);
        }

        /// <summary>
        /// Renders every counted stream again, with the same parameters, so each count restarts.
        /// </summary>
        public void Refresh()
        {
            RenderPanelItem item = OwningItem();
            // Iterates a copy, because the loop removes rows from the collection it would
            // otherwise be enumerating.
            foreach (Row row in _rows.ToList())
            {
                IStreamRenderInfo info = row.Info;
                StreamRenderInfo rendered = info as StreamRenderInfo;
                IStreamPlayer player = rendered != null ? rendered.Player : null;
                // A row whose info has no player cannot be rendered again. It is left as it is and
                // keeps its count.
                if (player == null)
                    continue;
                if (item != null)
                    item.StreamRenderInfos.Remove(info);
                info.Unrender();
                // The old row goes here. The new render gets a row only when it is reported to
                // this handler through Add.
                _rows.Remove(row);
                // Passing this control and the old parameters renews the same channel or filter,
                // counting from zero.
                IStreamRenderInfo renewed = player.Render(info.Stream, new RenderParameter(this, info.RenderParameters));
                if (item != null)
                    item.StreamRenderInfos.Add(renewed);
            }
        }

        private RenderPanelItem OwningItem()
        {
            DependencyObject element = this;
            // Falls back to the logical parent where there is no visual one. Returns null when no
            // RenderPanelItem is above this control.
            while (element != null && !(element is RenderPanelItem))
                element = VisualTreeHelper.GetParent(element) ?? LogicalTreeHelper.GetParent(element);
            return element as RenderPanelItem;
        }

        #region IDataCountHandler

        public void Add(IStreamRenderInfo renderInfo)
        {
            // Adding the same render info twice keeps a single row.
            if (_rows.Any(r => r.Info == renderInfo))
                return;
            IDataFilter filter;
            RenderParameter.TryGetValue(RenderParameter.DATA_Filter, out filter, renderInfo.RenderParameters);
            // A filtered render is labelled with the filter's name, an unfiltered one with the
            // stream's name.
            _rows.Add(new Row(renderInfo, filter != null ? filter.Name : renderInfo.Stream.Name));
        }

        public void Remove(IStreamRenderInfo renderInfo)
        {
            Row row = _rows.FirstOrDefault(r => r.Info == renderInfo);
            // Unknown render infos are ignored here and in Update.
            if (row != null)
                _rows.Remove(row);
        }

        public void Update(IStreamRenderInfo renderInfo, int count)
        {
            Row row = _rows.FirstOrDefault(r => r.Info == renderInfo);
            if (row != null)
                row.Count = count;
        }

        #endregion

        private sealed class Row : INotifyPropertyChanged
        {
            private readonly string _name;
            private int _count;

            public Row(IStreamRenderInfo info, string name)
            {
                Info = info;
                _name = name;
            }

            public IStreamRenderInfo Info { get; private set; }

            public int Count
            {
                get { return _count; }
                set
                {
                    _count = value;
                    // Raises "Text", not "Count", because Text is the only property the list binds
                    // to.
                    PropertyChangedEventHandler handler = PropertyChanged;
                    if (handler != null)
                        handler(this, new PropertyChangedEventArgs("Text"));
                }
            }

            public string Text
            {
                get { return string.Format("{0}: {1}", _name, _count); }
            }

            public event PropertyChangedEventHandler PropertyChanged;
        }
    }
}
