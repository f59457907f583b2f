using System;
using System.Collections.Generic;
using System.Linq;

namespace ObraNia.Sources.UI
{
    /// <summary>
    /// The window-free rules of the render panel: a layout has one slot per LayoutHelper tile;
    /// slot i shows the group's entry under key i, so there is one entry per slot and entries
    /// under keys the layout does not have are not shown; and the choice among the ways the
    /// registered extensions offer to show a slot's streams.
    /// </summary>
    public static class RenderSlots
    {
        public static int Count(LayoutFormat layout)
        {
            return LayoutHelper.GetLayoutFormatPercentages(layout).Length;
        }

        /// <summary>
        /// One entry per slot of the group's layout: the group's item under that key, or null.
        /// </summary>
        public static RenderGroupItem[] Assign(RenderGroup group)
        {
            RenderGroupItem[] slots = new RenderGroupItem[Count(group.Layout)];
            foreach (KeyValuePair<int, RenderGroupItem> entry in group.Items)
            {
                if (entry.Key >= 0 && entry.Key < slots.Length)
                    slots[entry.Key] = entry.Value;
            }
            return slots;
        }

        /// <summary>
        /// A copy of the group in another layout: the entries of the slots the new layout has.
        /// </summary>
        public static RenderGroup ChangeLayout(RenderGroup group, LayoutFormat layout)
        {
            int count = Count(layout);
            RenderGroup changed = new RenderGroup(layout, group.Items.Where(entry => entry.Key < count).ToDictionary(entry => entry.Key, entry => entry.Value));
            changed.Name = group.Name;
            return changed;
        }

        /// <summary>
        /// Exchanges the entries of two slots (an empty slot has no entry).
        /// </summary>
        public static void Swap(RenderGroup group, int first, int second)
        {
            RenderGroupItem firstItem, secondItem;
            bool hasFirst = group.Items.TryGetValue(first, out firstItem);
            bool hasSecond = group.Items.TryGetValue(second, out secondItem);
            group.Items.Remove(first);
            group.Items.Remove(second);
            if (hasFirst)
                group.Items[second] = firstItem;
            if (hasSecond)
                group.Items[first] = secondItem;
        }

        /// <summary>
        /// The way to show a slot: the one whose destination the group entry asks for; else the only
        /// one that is not Forward; when 'ask' is null (the user is not asked when a group is
        /// shown) the first that shows the streams rather than adding them (a data channel is
        /// listed, not counted), or the first; else the one 'ask' returns (null: none). Forward
        /// ones are taken only when nothing else is offered.
        /// </summary>
        public static RenderPossibility Choose(IEnumerable<RenderPossibility> possibilities, string destinationType, Func<IEnumerable<RenderPossibility>, RenderPossibility> ask)
        {
            List<RenderPossibility> all = possibilities.Where(p => p != null).ToList();
            if (all.Count == 0)
                return null;

            if (!string.IsNullOrEmpty(destinationType))
            {
                RenderPossibility asked = all.FirstOrDefault(p => p.DestinationType == destinationType);
                if (asked != null)
                    return asked;
            }

            List<RenderPossibility> offered = all.Where(p => p.RenderAction != RenderAction.Forward).ToList();
            if (offered.Count == 0)
                return all[0];
            if (offered.Count == 1)
                return offered[0];
            if (ask == null)
                return offered.FirstOrDefault(p => !Adds(p.RenderAction)) ?? offered[0];
            return ask(all);
        }

        /// <summary>
        /// Whether the action adds the streams to what the slot shows (AddView, AddDataResult).
        /// </summary>
        public static bool Adds(RenderAction action)
        {
            return action == RenderAction.AddView || action == RenderAction.AddDataResult;
        }
    }
}
