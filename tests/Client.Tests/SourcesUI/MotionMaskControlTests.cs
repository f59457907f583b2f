using System;
using System.Drawing;
using ObraNia.Sources.UI;
using Xunit;

namespace Client.Tests.SourcesUI
{
    /// <summary>
    /// The motion mask grid: its text form, the cells under the pointer, and the mask handed on.
    /// </summary>
    public class MotionMaskControlTests
    {
        private static MotionMaskControl Grid(int columns, int rows, string cells)
        {
            // The size is set before the string, so the string is laid onto the right grid.
            MotionMaskControl control = new MotionMaskControl { MaskSize = new Size(columns, rows) };
            control.MaskString = cells;
            return control;
        }

        [Fact]
        public void MaskString_ReadsRowByRowAndPadsOrCutsToTheGrid()
        {
            // Cells are read row by row. On 4 by 2 the grid has 8 cells, so "101" is padded with
            // zeros. On 2 by 2 only the first 4 cells of "111111" are kept. Any character but '1'
            // reads as 0, so "x1 0" is "0100".
            Assert.Equal("10100000", Grid(4, 2, "101").MaskString);
            Assert.Equal("1111", Grid(2, 2, "111111").MaskString);
            Assert.Equal("0100", Grid(2, 2, "x1 0").MaskString);
        }

        [Fact]
        public void InvertAndClear_ChangeEveryCellAndTellOfIt()
        {
            MotionMaskControl control = Grid(4, 2, "10100000");
            int changes = 0;
            control.MaskChanged += (sender, e) => changes++;

            control.InvertMask();
            Assert.Equal("01011111", control.MaskString);
            control.ClearMask();
            Assert.Equal("00000000", control.MaskString);
            // One change per call, not one per cell.
            Assert.Equal(2, changes);
        }

        [Theory]
        [InlineData(15f, 12f, "00000100")]
        [InlineData(0f, 0f, "10000000")]
        [InlineData(39f, 19f, "00000001")]
        public void Paint_SetsTheCellUnderThePointer(float x, float y, string expected)
        {
            MotionMaskControl control = Grid(4, 2, "");
            // A 40 by 20 window over a 4 by 2 grid makes each cell 10 by 10. Point (15,12) is
            // column 1, row 1, which is cell 5. Point (39,19) is the last cell, 7.
            RectangleF window = new RectangleF(0, 0, 40, 20);

            Assert.True(control.Paint(new PointF(x, y), window, true));

            Assert.Equal(expected, control.MaskString);
            Assert.True(control.IsSet(new PointF(x, y), window));
        }

        [Fact]
        public void Paint_IgnoresPointsOffTheGridAndCellsAlreadySo()
        {
            MotionMaskControl control = Grid(4, 2, "10000000");
            // The window starts at (10,10). Point (5,15) is left of it and off the grid. Point
            // (12,12) is cell 0, already set, so setting it again reports no change, but clearing
            // it does.
            RectangleF window = new RectangleF(10, 10, 40, 20);

            Assert.False(control.Paint(new PointF(5, 15), window, true));
            Assert.False(control.Paint(new PointF(12, 12), window, true));
            Assert.True(control.Paint(new PointF(12, 12), window, false));
            Assert.Equal("00000000", control.MaskString);
        }

        [Fact]
        public void GetMotionMask_GivesTheGridAndOneBytePerCell()
        {
            int width, height;
            byte[] data;

            Assert.True(Grid(3, 2, "100001").GetMotionMask(out width, out height, out data));

            Assert.Equal(3, width);
            Assert.Equal(2, height);
            // One byte per cell in row order, 1 for a set cell.
            Assert.Equal(new byte[] { 1, 0, 0, 0, 0, 1 }, data);
        }
    }
}
