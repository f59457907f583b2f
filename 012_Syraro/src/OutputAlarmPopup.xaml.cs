/*
 * Shows the application's alarm list in a GridView and lets the user reorder and hide its columns,
 * storing that layout in LocalCache and saving it. The constructor gives each column a name key,
 * applies the saved order and hidden set, and only then subscribes to column changes, so the moves
 * made while restoring are not saved back step by step. Later drags and header menu toggles
 * rewrite the stored order or hidden list. A column counts as hidden when its width is 0. The
 * empty virtual handlers at the end do nothing unless a derived class overrides them.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ObraNia.Sources.UI;
using System.Windows.Threading;
using Integral.Common.Utility;
using Integral.Common;
using Integral.Common.Persistence;

namespace Syraro
{
    /// <summary>
    /// Interaction logic for OutputAlarmPopup.xaml
    /// </summary>
    public partial class OutputAlarmPopup : UserControl
    {
        public OutputAlarmPopup()
        {
            this.InitializeComponent();
            // Bindings resolve against the application's shared AlarmList, which AlarmPageList
            // returns.
            this.DataContext = this.AlarmPageList;
            NameColumns();
            // NameColumns must run first, because LoadColumnSettings finds columns by the
            // ColumnName value it sets.
            LoadColumnSettings();

            // Any later change to the selected time format refreshes the rows.
            ApplicationTimeFormat.SelectedTimeFormatChanged += new EventHandler(ApplicationTimeFormat_SelectedTimeFormatChanged);

            ((PART_AlarmList.View as GridView).Columns as INotifyCollectionChanged).CollectionChanged += GridViewColumns_CollectionChanged;
        }

        
        #region Column order / visibility stuff

        /// <summary>
        /// Holds each column's name key. That key, not the header object, is what gets stored and
        /// matched against the menu.
        /// </summary>
        public static readonly DependencyProperty ColumnNameProperty = DependencyProperty.RegisterAttached("ColumnName", typeof(string), typeof(OutputAlarmPopup));

        private void NameColumns()
        {
            // The counter is the 1-based position among all columns. For example, an unnamed third
            // column becomes "Column 3".
            int i = 1;
            foreach (var col in (PART_AlarmList.View as GridView).Columns)
            {
                var name = col.Header as string;
                if (string.IsNullOrEmpty(name))
                    name = "Column " + i;

                col.SetValue(ColumnNameProperty, name);

                i++;
            }
        }

        private void LoadColumnSettings()
        {
            var gridView = PART_AlarmList.View as GridView;

            // A snapshot copy, so the lookups below work on a list that the Remove/Insert calls do
            // not reorder.
            var cols = new List<GridViewColumn>(gridView.Columns);

            // Re-order columns

            var colOrder = LocalCache.Instance.AlarmPopup.ColumnOrder;
            // With no saved order, the XAML column order is kept.
            if (colOrder.Count > 0)
            {
                // Only names that match a column advance the index. Saved columns fill the front
                // in saved order, and the rest keep their relative order after them. Trace with
                // A,B,C and saved [C,A]: C goes to slot 0, giving C,A,B, then A goes to slot 1,
                // still C,A,B.
                int colIndex = 0;
                foreach (var col in colOrder)
                {
                    var colItem = cols.Find(c => c.GetValue(ColumnNameProperty).ToString() == col);

                    // Drop missing columns; shouldn't happen.
                    if (null != colItem)
                    {
                        gridView.Columns.Remove(colItem);
                        gridView.Columns.Insert(colIndex, colItem);
                        colIndex++;
                    }
                }
            }

            // Hide hidden columns

            var hidCols = LocalCache.Instance.AlarmPopup.HiddenColumns;
            foreach (var col in hidCols)
            {
                var colItem = cols.Find(c => c.GetValue(ColumnNameProperty).ToString() == col);

                // If we have a column by that name in our list, hide it.
                if (null != colItem)
                    colItem.Width = 0;
            }
        }

        /// <summary>
        /// Runs on any change to the column collection, such as a header drag. The whole stored
        /// order is replaced and saved each time.
        /// </summary>
        private void GridViewColumns_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var grid = PART_AlarmList.View as GridView;
            var cols = new List<string>(grid.Columns.Count); // This should just fit

            foreach (var col in grid.Columns)
                cols.Add(col.GetValue(ColumnNameProperty).ToString());

            LocalCache.Instance.AlarmPopup.ColumnOrder.Clear();
            LocalCache.Instance.AlarmPopup.ColumnOrder.AddRange(cols);

            LocalCache.Instance.Save();
        }

        #endregion
      
                    
        #region Column right-click

        private void AlarmListHeaderMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marks the right-click handled so it does not travel further as a routed event.
            e.Handled = true;

            // The menu is rebuilt on each opening, so check marks reflect the current widths.
            cmAlarmListHeader.Items.Clear();

            // The menu is generated from the column names, so it always stays in sync with the ListView.
            // It relies on every column having a unique name, because the names are treated as keys in the visibility toggle function.
            foreach (var col in (PART_AlarmList.View as GridView).Columns)
            {
                var mi = new MenuItem();
                mi.IsCheckable = true;
                mi.IsChecked = col.Width != 0;
                mi.Header = col.GetValue(ColumnNameProperty);
                // Keeps the menu open so several columns can be toggled in one opening.
                mi.StaysOpenOnClick = true;

                cmAlarmListHeader.Items.Add(mi);
            }

            cmAlarmListHeader.Visibility = Visibility.Visible;
            cmAlarmListHeader.IsOpen = true;
        }

        private void cmAlarmListHeader_Click(object sender, RoutedEventArgs e)
        {
            // The Click arrives routed from a menu item, and e.Source is the item clicked.
            // IsChecked has already flipped because the item is checkable.
            var item = e.Source as MenuItem;

            // Leave if this isn't a menu item
            if (null == item)
                return;

            var cols = new List<GridViewColumn>((PART_AlarmList.View as GridView).Columns);
            var col = cols.Find(c => c.GetValue(ColumnNameProperty).ToString() == item.Header.ToString());
            
            // Nothing in our ListView's headers matches the menu item's header...
            if (null == col)
                return;

            // NaN is auto width, so a column shown again sizes to its content rather than
            // returning to its old width.
            col.Width = item.IsChecked ? Double.NaN : 0;

            // The hidden list is rebuilt from every column's width, not just the toggled one, so
            // the stored set always matches the grid.
            var hiddenCols = new List<string>();
            foreach (var c in cols)
                if (c.Width == 0)
                    hiddenCols.Add(c.GetValue(ColumnNameProperty).ToString());

            LocalCache.Instance.AlarmPopup.HiddenColumns.Clear();
            LocalCache.Instance.AlarmPopup.HiddenColumns.AddRange(hiddenCols);
            LocalCache.Instance.Save();
        }

        #endregion

        #region Standard stuff
        
        private void ApplicationTimeFormat_SelectedTimeFormatChanged(object sender, EventArgs e)
        {   // Without a Refresh() the Items are not updated, so the selected alarm would not pick up the new TimeString information.
            this.PART_AlarmList.Items.Refresh();
        }
        
        public AlarmCollection AlarmPageList
        {
            get
            {
                return App.IntegralApplication.AlarmList;
            }
        }

        public AlarmListItem SelectedAlarm
        {
            get
            {
                // Null when nothing is selected or the selection is not an AlarmListItem.
                return this.PART_AlarmList.SelectedItem as AlarmListItem;
            }
        }

        /// <summary>
        /// These handlers are empty and virtual, so any behaviour comes from overrides in a derived
        /// class.
        /// </summary>
        protected virtual void ClearButton_Click(object sender, RoutedEventArgs e)
        {
        }
        protected virtual void PART_ValidButton_Click(object sender, RoutedEventArgs e)
        {
        }
        protected virtual void PART_FalseButton_Click(object sender, RoutedEventArgs e)
        {
        }
        protected virtual void MenuItem_ClickNote(object sender, RoutedEventArgs e)
        {
        }
        protected virtual void PART_AlarmList_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
        }
        protected virtual void PART_SearchBox_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
        protected virtual void PART_SearchBox_GotFocus(object sender, RoutedEventArgs e)
        {
        }
        protected virtual void PART_SearchBox_MouseUp(object sender, MouseButtonEventArgs e)
        {
        }
        protected virtual void PART_SearchBox_LostFocus(object sender, RoutedEventArgs e)
        {
        }
        protected virtual void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }
        protected virtual void checkboxHideLive_Click(object sender, RoutedEventArgs e)
        {
        }
        protected virtual void checkboxHideSearch_Click(object sender, RoutedEventArgs e)
        {
        }
        protected virtual void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }
        #endregion Standard stuff
    }
}
