/*
 * Moves every selected tour item one place down in the tour shown by the selected editor output,
 * then saves the tour if anything moved. CanExecute is true when at least one selected item is not
 * at the last index. OnExecute walks the selection from the bottom of the list upward. Items
 * already at the bottom, and any contiguous block directly above them, stay in place. Each other
 * selected item swaps with the item below it.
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
    class MoveDownTourItemTask : ApplicationTaskBase
    {
        // Constructors
        #region Constructor(s)
        public MoveDownTourItemTask()
        {
            this.Name = Properties.Resources.MoveDownTourItem_Name;
            this.Category = Properties.Resources.Category_TabItem;
            this.Description = Properties.Resources.MoveDownTourItem_Description;
            this.Image = App.CreateImageSource("MoveDownTourItem_Image.png");
        }
        #endregion

        // Overrides
        #region Override(s)
        protected override bool CanExecute(IntegralApplication application, ObraNia.Context.IContextManager specificContext)
        {
            EditTourOutputContent editOutputTour = application.GetOutputSelectedItems<EditTourOutputContent>(specificContext).FirstOrDefault();
            if (editOutputTour != null)
            {
                Tour tour = editOutputTour.Tour;
                if (tour != null)
                {
                    foreach (TourItem selectedItem in application.GetOutputSelectedItems<TourItem>(specificContext))
                    {
                        if (tour.Items.IndexOf(selectedItem) != (tour.Items.Count - 1))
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
                Tour tour = editOutputTour.Tour;
                if (tour != null)
                {
                    SortedDictionary<int, TourItem> selectedItems = new SortedDictionary<int,TourItem>();
                    int total = tour.Items.Count;
                    foreach (TourItem item in application.GetOutputSelectedItems<TourItem>())
                    {
                        // Items that are not in this tour are ignored.
                        if (tour.Items.IndexOf(item) < 0)
                            continue;
                        // Keys are total minus index, so the ascending SortedDictionary visits
                        // items bottom-up. With 5 items and selected indices 1 and 3, the keys are
                        // 4 and 2, so index 3 moves before index 1.
                        int index = total - tour.Items.IndexOf(item);
                        // An item selected twice gets the same key, so it is handled only once.
                        if (selectedItems.ContainsKey(index))
                            continue;

                        selectedItems.Add(index, item);
                    }

                    bool anyChanges = false;
                    bool last = false;
                    int c = 0;
                    foreach (KeyValuePair<int, TourItem> pair in selectedItems)
                    {
                        // Turns the key back into the list index.
                        int index = total - pair.Key;
                        // c counts the items already visited. With 5 items and indices 4 and 3
                        // selected, index 4 sets last and then c is 1. For index 3, total-1-c
                        // equals 3, so the item stays below its pinned neighbour. If index 2 were
                        // selected instead of 3, total-1-c would still be 3, so index 2 would move
                        // to 3.
                        if (index >= (total - 1))
                        {
                            last = true;
                        }
                        else if (last && ((total - 1 - c) == index))
                        {
                        }
                        else
                        {
                            TourItem item = pair.Value;
                            // Removing and then inserting at index+1 swaps the item with its lower
                            // neighbour. Because the walk is bottom-up, adjacent selected items
                            // shift together as a block.
                            tour.Items.RemoveAt(index);
                            tour.Items.Insert(index + 1, item);
                            // After a move, the bottom block is no longer contiguous with later
                            // items, so they are free to move.
                            last = false;
                            anyChanges = true;
                        }
                        c++;
                    }

                    if (anyChanges)
                    {
                        // The tour is saved only when at least one item was actually moved.
                        editOutputTour.SaveTour(true);
                    }
                }
            }
        }
        #endregion
    }

}
