/*
 * Drag-and-drop extension for the render panel of an EditTourItemPage. IsDropSupported accepts
 * streams and items dragged from another slot. NotifyDrop places a stream into the target slot or
 * moves slot contents in the panel's RenderGroup, then assigns the group back to the panel.
 * NotifyDropElsewhere uses the page's name text box to show a dragged group's name or to restore
 * what the user typed.
 */
using System.Windows.Controls;

using ObraNia.Sources;
using ObraNia.Sources.UI;

namespace Syraro.Tasks
{
    class EditTourItemDragDropExtension : IDragDropExtension
    {
        /// <summary>
        /// _txt is the page's name box, and _userEnteredName holds the last text taken as the
        /// user's own entry, starting with the box text at construction.
        /// </summary>
        private TextBox _txt;
        private string _userEnteredName;

        public EditTourItemDragDropExtension(EditTourItemPage page)
        {
            _txt = page._txtName;
            _userEnteredName = _txt.Text;
        }

        public bool IsDropSupported(IRenderPanel panel, RenderPanelItem item, ref object data, ref System.Windows.DragDropEffects effect, System.Windows.DragDropKeyStates keyStates, out bool handled)
        {
            // Dropping an item onto itself is rejected, while any other RenderPanelItem or an
            // IStream is accepted and marked handled.
            if (data is IStream ||
                (data is RenderPanelItem && !(data as RenderPanelItem).Equals(item)))
            {
                handled = true;
                return true;
            }
            handled = false;
            return false;
        }

        public void NotifyDrop(IRenderPanel panel, RenderPanelItem item, ref object data, ref System.Windows.DragDropEffects effect, System.Windows.DragDropKeyStates keyStates, out bool handled)
        {
            if (data is IStream)
            {
                RenderGroupItem group_item = new RenderGroupItem(data as IStream);
                if (group_item != null)
                {
                    RenderGroup new_group = panel.RenderGroup;
                    // Items is keyed by slot index, so an occupied slot is overwritten and an
                    // empty one gets a new entry.
                    if (new_group.Items.ContainsKey(item.DestinationIndex))
                    {
                        new_group.Items[item.DestinationIndex] = group_item;
                    }
                    else
                    {
                        new_group.Items.Add(item.DestinationIndex, group_item);
                    }
                    RenderPanel rp = panel as RenderPanel;
                    rp.RenderGroup = new_group;
                    handled = true;
                    return;
                }
            }
            else if (data is RenderPanelItem)
            {
                RenderPanelItem source = data as RenderPanelItem;
                RenderPanelItem dest = item;
                RenderGroupItem rgi_source = null;
                RenderGroupItem rgi_dest = null;
                RenderGroup new_group = panel.RenderGroup;
                // Both entries are fetched and removed first, so the re-adds below cannot collide
                // with existing keys. For example, if slot 0 holds A and slot 2 holds B, then
                // after the swap slot 0 holds B and slot 2 holds A.
                new_group.Items.TryGetValue(source.DestinationIndex, out rgi_source);
                new_group.Items.TryGetValue(dest.DestinationIndex, out rgi_dest);
                new_group.Items.Remove(source.DestinationIndex);
                new_group.Items.Remove(dest.DestinationIndex);
                if (rgi_dest != null && rgi_source != null)
                {
                    new_group.Items.Add(source.DestinationIndex, rgi_dest);
                    new_group.Items.Add(dest.DestinationIndex, rgi_source);
                    panel.Items.RemoveAt(source.DestinationIndex);
                    panel.Items.RemoveAt(dest.DestinationIndex);
                    panel.Items.Insert(source.DestinationIndex, dest);
                    panel.Items.Insert(dest.DestinationIndex, source);
                }
                else if (rgi_source != null)
                {
                    // When only the source slot is filled, its entry moves to the destination key
                    // and the source key stays empty. Negative indices are skipped.
                    if (source.DestinationIndex >= 0)
                    {
                        panel.Items.RemoveAt(source.DestinationIndex);
                        panel.Items.Insert(source.DestinationIndex, dest);
                    }
                    if (dest.DestinationIndex >= 0)
                    {
                        new_group.Items.Add(dest.DestinationIndex, rgi_source);
                        panel.Items.RemoveAt(dest.DestinationIndex);
                        panel.Items.Insert(dest.DestinationIndex, source);
                    }
                }
                else
                {
                    // With no source entry, the destination entry is put back under its own key.
                    new_group.Items.Add(dest.DestinationIndex, rgi_dest);
                    panel.Items.RemoveAt(dest.DestinationIndex);
                    panel.Items.Insert(dest.DestinationIndex, dest);
                }
                RenderPanel rp = new RenderPanel();
                rp = panel as RenderPanel;
                rp.RenderGroup = new_group;
                handled = true;
                return;
            }
            handled = false;
        }

        public void NotifyDropElsewhere(IRenderPanel panel, RenderPanelItem item, object data)
        {
            bool renameTour = false;
            // The current text is taken as the user's entry only while the box is focusable.
            if (_txt.Focusable)
            {
                _userEnteredName = _txt.Text;
            }
            if (data is RenderGroup)
            {
                RenderGroup rg = data as RenderGroup;
                // A dropped group with a non-empty name shows that name in the box, so a group
                // called Entrance replaces the typed text with Entrance.
                if (!string.IsNullOrEmpty(rg.Name))
                {
                    _txt.Text = rg.Name;
                    renameTour = true;
                }
            }
            if (!renameTour)
            {
                // Any other drop makes the box focusable again and restores the recorded user
                // text.
                _txt.Focusable = true;
                _txt.Text = _userEnteredName;
            }
        }
    }
}
