/*
 * Moves every selected tour item one place up in the tour shown by the selected editor output,
 * then saves the tour if anything moved. CanExecute is true when any selected item is not at index
 * 0. OnExecute walks the selection top-down by index. Items at the top, and any contiguous block
 * directly below them, stay in place. Each other selected item swaps with the item above it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Integral.Common.Persistence;
using ObraNia.UI.Windows;
using ObraNia.Context;
using ObraNia.Sources;

namespace Syraro.Tasks
{
    class MoveUpTourItemTask : ApplicationTaskBase
    {
        // Constructors
        #region Constructor(s)
        public MoveUpTourItemTask()
        {
            this.Name = Properties.Resources.MoveUpTourItem_Name;
            this.Category = Properties.Resources.Category_TabItem;
            this.Description = Properties.Resources.MoveUpTourItem_Description;
            this.Image = App.CreateImageSource("MoveUpTourItem_Image.png");
        }
        #endregion

        // Overrides
        #region Override(s)
        protected override bool CanExecute(IntegralApplication application, ObraNia.Context.IContextManager specificContext)
        {
            EditTourOutputContent editOutputtour = application.GetOutputSelectedItems<EditTourOutputContent>(specificContext).FirstOrDefault();
            if (editOutputtour != null)
            {
                Tour tour = editOutputtour.Tour; ;
                if (tour != null)
                {
                    foreach (TourItem selectedItem in application.GetOutputSelectedItems<TourItem>(specificContext))
                    {
                        if (tour.Items.IndexOf(selectedItem) != 0)
                            return true;
                    }
                }
            }
            return false;
        }
        protected override void OnExecute(IntegralApplication application)
        {
            EditTourOutputContent editOutputTour = application.GetOutputSelectedItems<EditTourOutputContent>().FirstOrDefault();
            if (editOutputTour != null)
            {
                Tour tour = editOutputTour.Tour; ;
                if (tour != null)
                {
                    SortedDictionary<int, TourItem> selectedItems = new SortedDictionary<int,TourItem>();
                    foreach (TourItem item in application.GetOutputSelectedItems<TourItem>())
                    {
                        // Keys are list indices, so the SortedDictionary visits items from the top
                        // of the list downward. A duplicate index is skipped below.
                        int index = tour.Items.IndexOf(item);
                        if (selectedItems.ContainsKey(index))
                            continue;

                        selectedItems.Add(index, item);
                    }

                    bool anyChanges = false;
                    bool first = false;
                    int c = 0;
                    foreach (KeyValuePair<int, TourItem> pair in selectedItems)
                    {
                        int index = pair.Key;
                        // An index of zero or below is left in place and marks the top as pinned.
                        if (index <= 0)
                        {
                            first = true;
                        }
                        else if (first && (c == index))
                        {
                        }
                        else
                        {
                            TourItem item = pair.Value;
                            // Removing and then inserting at index-1 swaps the item with its upper
                            // neighbour. Going top-down lets adjacent selected items rise together
                            // as a block.
                            tour.Items.RemoveAt(index);
                            tour.Items.Insert(index - 1, item);
                            // After a move, later items are no longer part of the pinned top
                            // block.
                            first = false;
                            anyChanges = true;
                        }
                        c++;
                    }

                    if (anyChanges)
                    {
                        // The tour is saved only when at least one item moved.
                        editOutputTour.SaveTour(true);
                    }
                }
            }
        }
        #endregion
    }

}
