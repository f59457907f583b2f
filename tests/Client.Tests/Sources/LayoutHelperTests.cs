using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ObraNia.Sources;
using Xunit;

namespace Client.Tests.Sources
{
    // Sources register in the process-wide SourceCollection.Instance, so these tests run one at a time.
    [Collection("Sources")]
    public class LayoutHelperTests
    {
        public static IEnumerable<object[]> AllLayouts()
        {
            return Enum.GetValues(typeof(LayoutFormat)).Cast<LayoutFormat>()
                // Auto is made a square grid by its group; GridofGrids and SingleWithPTZ, which 012
                // only compares with, have no tiles of their own.
                .Where(l => l != LayoutFormat.NotDefined && l != LayoutFormat.Auto && l != LayoutFormat.GridofGrids && l != LayoutFormat.SingleWithPTZ)
                .Select(l => new object[] { l });
        }

        // Every layout tiles the whole area, inside its bounds, with no tile over another.
        [Theory]
        [MemberData(nameof(AllLayouts))]
        public void EachLayoutCoversTheAreaWithoutOverlap(LayoutFormat layout)
        {
            var area = new RectangleF(10, 20, 1200, 900);
            RectangleF[] tiles = LayoutHelper.GetLayoutFormatBounds(layout, area);

            Assert.NotEmpty(tiles);
            double total = 0;
            foreach (RectangleF tile in tiles)
            {
                Assert.True(tile.Left >= area.Left - 0.1f && tile.Top >= area.Top - 0.1f, layout + ": tile starts outside");
                Assert.True(tile.Right <= area.Right + 0.1f && tile.Bottom <= area.Bottom + 0.1f, layout + ": tile ends outside");
                total += tile.Width * tile.Height;
            }
            Assert.InRange(total, area.Width * area.Height * 0.999, area.Width * area.Height * 1.001);

            for (int i = 0; i < tiles.Length; i++)
                for (int j = i + 1; j < tiles.Length; j++)
                {
                    RectangleF overlap = RectangleF.Intersect(tiles[i], tiles[j]);
                    Assert.True(overlap.Width * overlap.Height < 1.0f, layout + ": tiles " + i + " and " + j + " overlap");
                }
        }

        [Theory]
        [InlineData(LayoutFormat._1x1, 1)]
        [InlineData(LayoutFormat._2x2, 4)]
        [InlineData(LayoutFormat._3x3, 9)]
        [InlineData(LayoutFormat._4x4, 16)]
        [InlineData(LayoutFormat._5x5, 25)]
        [InlineData(LayoutFormat._6x6, 36)]
        public void GridLayoutsHaveOneTilePerCell(LayoutFormat layout, int count)
        {
            Assert.Equal(count, LayoutHelper.GetLayoutFormatPercentages(layout).Length);
        }

        // Tiles are scaled to the area and moved to its origin; tile order is control order
        // (upper-left first, then along the row).
        [Fact]
        public void TilesAreScaledToTheAreaAndOffsetByItsOrigin()
        {
            RectangleF[] tiles = LayoutHelper.GetLayoutFormatBounds(LayoutFormat._2x2, new RectangleF(10, 20, 800, 600));

            Assert.Equal(new RectangleF(10, 20, 400, 300), tiles[0]);
            Assert.Equal(new RectangleF(410, 20, 400, 300), tiles[1]);
            Assert.Equal(new RectangleF(410, 320, 400, 300), tiles[3]);
        }

        // The pixel overload rounds each value on its own (halves to even).
        [Fact]
        public void PixelTilesAreRoundedEachOnItsOwn()
        {
            Rectangle[] tiles = LayoutHelper.GetLayoutFormatBounds(LayoutFormat._3x3, new Rectangle(0, 0, 1920, 1080));
            Assert.Equal(new Rectangle(1280, 0, 640, 360), tiles[2]);

            Rectangle[] odd = LayoutHelper.GetLayoutFormatBounds(LayoutFormat._2x2, new Rectangle(0, 0, 1001, 1001));
            Assert.Equal(500, odd[0].Width);
            Assert.Equal(500, odd[1].X);
        }

        // An Auto group (012's search set-up panel) shows the smallest square grid that holds every
        // slot in use, and keeps Auto to grow as slots are filled.
        [Fact]
        public void AnAutoGroupShowsTheSmallestSquareGridThatHoldsItsSlots()
        {
            var group = new RenderGroup(LayoutFormat.Auto);
            Assert.Equal(LayoutFormat._1x1, group.Layout);

            for (int i = 0; i < 5; i++)
                group.Items[i] = new RenderGroupItem();
            Assert.Equal(LayoutFormat._3x3, group.Layout);

            group.Items[9] = new RenderGroupItem();
            Assert.Equal(LayoutFormat._4x4, group.Layout);
            Assert.Equal(16, LayoutHelper.GetLayoutFormatPercentages(group.Layout).Length);
        }

        // A source with no cameras to show gives no group.
        [Fact]
        public void ASourceWithoutCamerasGivesNoRenderGroup()
        {
            using (var file = new ObraNia.Sources.File())
            {
                Assert.Null(RenderGroup.FromSource(file));
            }
        }

        [Fact]
        public void AnUnknownLayoutHasNoTiles()
        {
            Assert.Empty(LayoutHelper.GetLayoutFormatBounds(LayoutFormat.NotDefined, new Rectangle(0, 0, 100, 100)));
            Assert.Empty(LayoutHelper.GetLayoutFormatBounds((LayoutFormat)999, new RectangleF(0, 0, 100, 100)));
        }
    }
}
