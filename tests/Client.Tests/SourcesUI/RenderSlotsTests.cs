using System.Collections.Generic;
using System.Linq;
using ObraNia.Sources;
using ObraNia.Sources.UI;
using Xunit;

namespace Client.Tests.SourcesUI
{
    /// <summary>
    /// The render panel's slots for a layout and its choice among the render possibilities.
    /// </summary>
    public class RenderSlotsTests
    {
        /// <summary>
        /// Entries differ only by destination type, and each call makes a new object, so the tests
        /// can check identity with Same.
        /// </summary>
        private static RenderGroupItem Entry(string destinationType)
        {
            return new RenderGroupItem(new StreamCollection(), destinationType);
        }

        [Fact]
        public void Assign_GivesEachSlotOfTheLayoutTheEntryUnderItsKey()
        {
            // Key 4 lies past the four slots of a 2x2 layout (keys 0 to 3), so 'beyond' must not
            // appear in the result.
            RenderGroupItem first = Entry("a"), last = Entry("b"), beyond = Entry("c");
            RenderGroup group = new RenderGroup(LayoutFormat._2x2);
            group.Items.Add(0, first);
            group.Items.Add(3, last);
            group.Items.Add(4, beyond);

            RenderGroupItem[] slots = RenderSlots.Assign(group);

            // A slot without an entry is null, and the array is as long as the layout has slots.
            Assert.Equal(new[] { first, null, null, last }, slots);
            // 6x6 gives 36 slots; a layout that is not defined gives an empty array, not null.
            Assert.Equal(36, RenderSlots.Assign(new RenderGroup(LayoutFormat._6x6)).Length);
            Assert.Empty(RenderSlots.Assign(new RenderGroup(LayoutFormat.NotDefined)));
        }

        [Fact]
        public void ChangeLayout_KeepsTheEntriesOfTheSlotsTheNewLayoutHas()
        {
            RenderGroup group = new RenderGroup(LayoutFormat._3x3) { Name = "Lobby" };
            group.Items.Add(1, Entry("a"));
            group.Items.Add(5, Entry("b"));

            // Key 5 has no slot in a 2x2 layout and is dropped; key 1 is kept.
            RenderGroup changed = RenderSlots.ChangeLayout(group, LayoutFormat._2x2);

            Assert.Equal(LayoutFormat._2x2, changed.Layout);
            Assert.Equal("Lobby", changed.Name);
            Assert.Equal(new[] { 1 }, changed.Items.Keys.ToArray());
            // ChangeLayout returns a new group and leaves the original group's entries alone.
            Assert.Equal(2, group.Items.Count);
        }

        [Fact]
        public void Swap_ExchangesTwoSlotsAndMovesAnEntryIntoAnEmptySlot()
        {
            RenderGroupItem a = Entry("a"), b = Entry("b");
            RenderGroup group = new RenderGroup(LayoutFormat._2x2);
            group.Items.Add(0, a);
            group.Items.Add(1, b);

            RenderSlots.Swap(group, 0, 1);
            Assert.Same(b, group.Items[0]);
            Assert.Same(a, group.Items[1]);

            // Swapping with an empty slot removes the source key rather than storing null under
            // it.
            RenderSlots.Swap(group, 1, 3);
            Assert.Same(a, group.Items[3]);
            Assert.False(group.Items.ContainsKey(1));
        }

        private static RenderPossibility Possibility(RenderAction action, string destinationType)
        {
            return new RenderPossibility { RenderAction = action, DestinationType = destinationType };
        }

        [Fact]
        public void Choose_TakesTheDestinationTheEntryAsksForWithoutAsking()
        {
            RenderPossibility list = Possibility(RenderAction.Replace, "List"), count = Possibility(RenderAction.Replace, "Count");

            // The ask callback fails the test if it is called, so a matching destination must be
            // taken directly.
            Assert.Same(count, RenderSlots.Choose(new[] { list, count }, "Count", all => { Assert.True(false, "asked"); return null; }));
        }

        [Fact]
        public void Choose_AsksOnlyBetweenSeveralOffersAndNeverOffersForwardAlone()
        {
            RenderPossibility forward = Possibility(RenderAction.Forward, null);
            RenderPossibility list = Possibility(RenderAction.Replace, "List"), count = Possibility(RenderAction.Replace, "Count");
            List<RenderPossibility> asked = null;

            // Forward plus one other offer is no real choice: the other offer is taken without
            // asking.
            Assert.Same(list, RenderSlots.Choose(new[] { forward, list }, null, all => { Assert.True(false, "asked"); return null; }));
            // A null callback is enough here because Forward alone is taken without asking.
            Assert.Same(forward, RenderSlots.Choose(new[] { forward }, null, null));
            // With nothing asked for and no callback, the first offer after Forward is taken.
            Assert.Same(list, RenderSlots.Choose(new[] { forward, list, count }, null, null));
            // A destination that matches no offer leads to asking, and the callback gets every
            // offer, Forward included, in the order given.
            Assert.Same(count, RenderSlots.Choose(new[] { forward, list, count }, "Other", all => { asked = all.ToList(); return count; }));
            Assert.Equal(new[] { forward, list, count }, asked);
            // When the callback picks nothing, Choose gives null.
            Assert.Null(RenderSlots.Choose(new[] { list, count }, null, all => null));
            // A list holding only a null offer gives null rather than throwing.
            Assert.Null(RenderSlots.Choose(new RenderPossibility[] { null }, null, null));
        }

        // A group is shown without asking: a data channel offered to be counted (registered first)
        // and to be listed is listed; adding is taken only when nothing else is offered.
        [Fact]
        public void Choose_WithoutAskingShowsTheStreamsRatherThanAddingThem()
        {
            RenderPossibility count = Possibility(RenderAction.AddDataResult, "Count"), list = Possibility(RenderAction.Replace, "List");
            RenderPossibility addView = Possibility(RenderAction.AddView, "Video");

            Assert.Same(list, RenderSlots.Choose(new[] { count, list }, null, null));
            Assert.Same(count, RenderSlots.Choose(new[] { count, addView }, null, null));
        }
    }
}
