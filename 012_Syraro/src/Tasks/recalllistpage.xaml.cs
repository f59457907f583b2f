/*
 * Shows the cached recall list in a list view and keeps its grid columns sized to their content
 * while the dialog is on screen. The page binds to the list when it is built, listens for its
 * change notifications only between Loaded and Unloaded, and each change re-sizes every column.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using ObraNia.UI.Windows;
using Integral.Common.Persistence;

namespace Syraro.Tasks
{
    /// <summary>
    /// Interaction logic for RecallListPage.xaml
    /// </summary>
    public partial class RecallListPage : TaskDialog
    {
        public RecallListPage()
        {
            InitializeComponent();
            this.DataContext = LocalCache.Instance.RecallList;
        }

        private void UpdateColumnWidths(System.Windows.Controls.GridView gridView)
        {
            foreach (var column in gridView.Columns)
            {
                // Setting NaN (auto width) when the width is already NaN changes nothing, so the
                // width goes to 0 first and then back to NaN, which makes the column measure its
                // current content again.
                column.Width = 0;
                column.Width = Double.NaN;
            }
        }

        private void TaskDialog_Loaded(object sender, RoutedEventArgs e)
        {
            LocalCache.Instance.RecallList.CollectionChanged += new NotifyCollectionChangedEventHandler(RecallList_CollectionChanged);
        }

        private void TaskDialog_Unloaded(object sender, RoutedEventArgs e)
        {
            // A fresh delegate can remove the handler because delegates compare equal by target
            // and method.
            LocalCache.Instance.RecallList.CollectionChanged -= new NotifyCollectionChangedEventHandler(RecallList_CollectionChanged);
        }

        void RecallList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var listView = this.lv;
            // Nothing happens if the list view is missing or its view is not a GridView.
            if (listView != null)
            {
                var gridView = listView.View as GridView;
                if (gridView != null)
                    UpdateColumnWidths(gridView);
            }
        }
    }
}
