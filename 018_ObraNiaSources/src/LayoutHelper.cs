using System.Drawing;

namespace ObraNia.Sources
{
    /// <summary>
    /// Turns a LayoutFormat into tile rectangles. Each table gives X, Y, Width and Height as
    /// percentages of the whole area, from 0 to 100. A rectangle's position in the array is its
    /// control index, so entry 0 is Ctl0, entry 1 is Ctl1, and so on. Reordering entries moves
    /// which control goes where, not just how the layout looks. Thirds and sixths are written to
    /// three decimals, so edges are only close to exact. In 3x3, for example, 33.333 + 33.333 =
    /// 66.666 while the next tile starts at 66.667, and in 6x6 the last column ends at 83.335 +
    /// 16.667 = 100.002. Layouts with a big tile or a data panel still cover the area without
    /// overlap; their extra panels are always the last entries.
    /// </summary>
    public static class LayoutHelper
    {
        /// <summary>
        /// Layout of 1x1, Ctl0 is whole window
        /// </summary>
        private static readonly RectangleF[] LayoutDefinition_1x1 = {
            new RectangleF(0f, 0f, 100.0f, 100.0f)
        };

        /// <summary>
        /// Layout of 2x2, starting with Ctl0 in the upper-left, then U-D-L-R
        /// </summary>
        private static readonly RectangleF[] LayoutDefinition_2x2 = {
            new RectangleF(0f, 0f, 50.0f, 50.0f),
            new RectangleF(50.0f, 0f, 50.0f, 50.0f),
            new RectangleF(0f, 50.0f, 50.0f, 50.0f),
            new RectangleF(50.0f, 50.0f, 50.0f, 50.0f)
        };

        /// <summary>
        /// Layout of 3x3, starting with Ctl0 in the upper-left, then U-D-L-R
        /// </summary>
        private static readonly RectangleF[] LayoutDefinition_3x3 = {
            new RectangleF(000.000f, 000.000f, 033.333f, 033.333f),
            new RectangleF(033.333f, 000.000f, 033.333f, 033.333f),
            new RectangleF(066.667f, 000.000f, 033.333f, 033.333f),
            new RectangleF(000.000f, 033.333f, 033.333f, 033.333f),
            new RectangleF(033.333f, 033.333f, 033.333f, 033.333f),
            new RectangleF(066.667f, 033.333f, 033.333f, 033.333f),
            new RectangleF(000.000f, 066.667f, 033.333f, 033.333f),
            new RectangleF(033.333f, 066.667f, 033.333f, 033.333f),
            new RectangleF(066.667f, 066.667f, 033.333f, 033.333f),
        };

        /// <summary>
        /// Layout of 4x4, starting with Ctl0 in the upper-left, then U-D-L-R
        /// </summary>
        private static readonly RectangleF[] LayoutDefinition_4x4 = {
            new RectangleF(000.000f, 000.000f, 025.000f, 025.000f),
            new RectangleF(025.000f, 000.000f, 025.000f, 025.000f),
            new RectangleF(050.000f, 000.000f, 025.000f, 025.000f),
            new RectangleF(075.000f, 000.000f, 025.000f, 025.000f),
            new RectangleF(000.000f, 025.000f, 025.000f, 025.000f),
            new RectangleF(025.000f, 025.000f, 025.000f, 025.000f),
            new RectangleF(050.000f, 025.000f, 025.000f, 025.000f),
            new RectangleF(075.000f, 025.000f, 025.000f, 025.000f),
            new RectangleF(000.000f, 050.000f, 025.000f, 025.000f),
            new RectangleF(025.000f, 050.000f, 025.000f, 025.000f),
            new RectangleF(050.000f, 050.000f, 025.000f, 025.000f),
            new RectangleF(075.000f, 050.000f, 025.000f, 025.000f),
            new RectangleF(000.000f, 075.000f, 025.000f, 025.000f),
            new RectangleF(025.000f, 075.000f, 025.000f, 025.000f),
            new RectangleF(050.000f, 075.000f, 025.000f, 025.000f),
            new RectangleF(075.000f, 075.000f, 025.000f, 025.000f),
        };

        /// <summary>
        /// Layout of 5x5, starting with Ctl0 in the upper-left, then U-D-L-R
        /// </summary>
        private static readonly RectangleF[] LayoutDefinition_5x5 = {
            new RectangleF(000.000f, 000.000f, 020.000f, 020.000f),
            new RectangleF(020.000f, 000.000f, 020.000f, 020.000f),
            new RectangleF(040.000f, 000.000f, 020.000f, 020.000f),
            new RectangleF(060.000f, 000.000f, 020.000f, 020.000f),
            new RectangleF(080.000f, 000.000f, 020.000f, 020.000f),
            new RectangleF(000.000f, 020.000f, 020.000f, 020.000f),
            new RectangleF(020.000f, 020.000f, 020.000f, 020.000f),
            new RectangleF(040.000f, 020.000f, 020.000f, 020.000f),
            new RectangleF(060.000f, 020.000f, 020.000f, 020.000f),
            new RectangleF(080.000f, 020.000f, 020.000f, 020.000f),
            new RectangleF(000.000f, 040.000f, 020.000f, 020.000f),
            new RectangleF(020.000f, 040.000f, 020.000f, 020.000f),
            new RectangleF(040.000f, 040.000f, 020.000f, 020.000f),
            new RectangleF(060.000f, 040.000f, 020.000f, 020.000f),
            new RectangleF(080.000f, 040.000f, 020.000f, 020.000f),
            new RectangleF(000.000f, 060.000f, 020.000f, 020.000f),
            new RectangleF(020.000f, 060.000f, 020.000f, 020.000f),
            new RectangleF(040.000f, 060.000f, 020.000f, 020.000f),
            new RectangleF(060.000f, 060.000f, 020.000f, 020.000f),
            new RectangleF(080.000f, 060.000f, 020.000f, 020.000f),
            new RectangleF(000.000f, 080.000f, 020.000f, 020.000f),
            new RectangleF(020.000f, 080.000f, 020.000f, 020.000f),
            new RectangleF(040.000f, 080.000f, 020.000f, 020.000f),
            new RectangleF(060.000f, 080.000f, 020.000f, 020.000f),
            new RectangleF(080.000f, 080.000f, 020.000f, 020.000f),
        };

        /// <summary>
        /// Layout of 6x6, starting with Ctl0 in the upper-left, then U-D-L-R
        /// </summary>
        private static readonly RectangleF[] LayoutDefinition_6x6 = {
            new RectangleF(000.000f, 000.000f, 016.667f, 016.667f),
            new RectangleF(016.667f, 000.000f, 016.667f, 016.667f),
            new RectangleF(033.334f, 000.000f, 016.667f, 016.667f),
            new RectangleF(050.001f, 000.000f, 016.667f, 016.667f),
            new RectangleF(066.668f, 000.000f, 016.667f, 016.667f),
            new RectangleF(083.335f, 000.000f, 016.667f, 016.667f),
            new RectangleF(000.000f, 016.667f, 016.667f, 016.667f),
            new RectangleF(016.667f, 016.667f, 016.667f, 016.667f),
            new RectangleF(033.334f, 016.667f, 016.667f, 016.667f),
            new RectangleF(050.001f, 016.667f, 016.667f, 016.667f),
            new RectangleF(066.668f, 016.667f, 016.667f, 016.667f),
            new RectangleF(083.335f, 016.667f, 016.667f, 016.667f),
            new RectangleF(000.000f, 033.334f, 016.667f, 016.667f),
            new RectangleF(016.667f, 033.334f, 016.667f, 016.667f),
            new RectangleF(033.334f, 033.334f, 016.667f, 016.667f),
            new RectangleF(050.001f, 033.334f, 016.667f, 016.667f),
            new RectangleF(066.668f, 033.334f, 016.667f, 016.667f),
            new RectangleF(083.335f, 033.334f, 016.667f, 016.667f),
            new RectangleF(000.000f, 050.001f, 016.667f, 016.667f),
            new RectangleF(016.667f, 050.001f, 016.667f, 016.667f),
            new RectangleF(033.334f, 050.001f, 016.667f, 016.667f),
            new RectangleF(050.001f, 050.001f, 016.667f, 016.667f),
            new RectangleF(066.668f, 050.001f, 016.667f, 016.667f),
            new RectangleF(083.335f, 050.001f, 016.667f, 016.667f),
            new RectangleF(000.000f, 066.668f, 016.667f, 016.667f),
            new RectangleF(016.667f, 066.668f, 016.667f, 016.667f),
            new RectangleF(033.334f, 066.668f, 016.667f, 016.667f),
            new RectangleF(050.001f, 066.668f, 016.667f, 016.667f),
            new RectangleF(066.668f, 066.668f, 016.667f, 016.667f),
            new RectangleF(083.335f, 066.668f, 016.667f, 016.667f),
            new RectangleF(000.000f, 083.335f, 016.667f, 016.667f),
            new RectangleF(016.667f, 083.335f, 016.667f, 016.667f),
            new RectangleF(033.334f, 083.335f, 016.667f, 016.667f),
            new RectangleF(050.001f, 083.335f, 016.667f, 016.667f),
            new RectangleF(066.668f, 083.335f, 016.667f, 016.667f),
            new RectangleF(083.335f, 083.335f, 016.667f, 016.667f),
        };

        /// <summary>
        /// Layout of Double: two tiles side by side, Ctl0 on the left
        /// </summary>
        private static readonly RectangleF[] LayoutDefinition_Double = {
            new RectangleF(000.000f, 000.000f, 050.000f, 100.000f),
            new RectangleF(050.000f, 000.000f, 050.000f, 100.000f)
        };

        /// <summary>
        /// Layout of 3x2 (wide), starting with Ctl0 in the upper-left, then U-D-L-R
        /// </summary>
        private static readonly RectangleF[] LayoutDefinition_3x2Wide = {
            new RectangleF(000.000f, 000.000f, 033.333f, 050.000f),
            new RectangleF(033.333f, 000.000f, 033.333f, 050.000f),
            new RectangleF(066.667f, 000.000f, 033.333f, 050.000f),
            new RectangleF(000.000f, 050.000f, 033.333f, 050.000f),
            new RectangleF(033.333f, 050.000f, 033.333f, 050.000f),
            new RectangleF(066.667f, 050.000f, 033.333f, 050.000f)
        };

        /// <summary>
        /// Layout of 4x3 (wide), starting with Ctl0 in the upper-left, then U-D-L-R
        /// </summary>
        private static readonly RectangleF[] LayoutDefinition_4x3Wide = {
            new RectangleF(000.000f, 000.000f, 025.000f, 033.333f),
            new RectangleF(025.000f, 000.000f, 025.000f, 033.333f),
            new RectangleF(050.000f, 000.000f, 025.000f, 033.333f),
            new RectangleF(075.000f, 000.000f, 025.000f, 033.333f),
            new RectangleF(000.000f, 033.333f, 025.000f, 033.333f),
            new RectangleF(025.000f, 033.333f, 025.000f, 033.333f),
            new RectangleF(050.000f, 033.333f, 025.000f, 033.333f),
            new RectangleF(075.000f, 033.333f, 025.000f, 033.333f),
            new RectangleF(000.000f, 066.666f, 025.000f, 033.333f),
            new RectangleF(025.000f, 066.666f, 025.000f, 033.333f),
            new RectangleF(050.000f, 066.666f, 025.000f, 033.333f),
            new RectangleF(075.000f, 066.666f, 025.000f, 033.333f)
        };

        /// <summary>
        /// Layout of 5x4 (wide), starting with Ctl0 in the upper-left, then U-D-L-R
        /// </summary>
        private static readonly RectangleF[] LayoutDefinition_5x4Wide = {
            new RectangleF(000.000f, 000.000f, 020.000f, 025.000f),
            new RectangleF(020.000f, 000.000f, 020.000f, 025.000f),
            new RectangleF(040.000f, 000.000f, 020.000f, 025.000f),
            new RectangleF(060.000f, 000.000f, 020.000f, 025.000f),
            new RectangleF(080.000f, 000.000f, 020.000f, 025.000f),
            new RectangleF(000.000f, 025.000f, 020.000f, 025.000f),
            new RectangleF(020.000f, 025.000f, 020.000f, 025.000f),
            new RectangleF(040.000f, 025.000f, 020.000f, 025.000f),
            new RectangleF(060.000f, 025.000f, 020.000f, 025.000f),
            new RectangleF(080.000f, 025.000f, 020.000f, 025.000f),
            new RectangleF(000.000f, 050.000f, 020.000f, 025.000f),
            new RectangleF(020.000f, 050.000f, 020.000f, 025.000f),
            new RectangleF(040.000f, 050.000f, 020.000f, 025.000f),
            new RectangleF(060.000f, 050.000f, 020.000f, 025.000f),
            new RectangleF(080.000f, 050.000f, 020.000f, 025.000f),
            new RectangleF(000.000f, 075.000f, 020.000f, 025.000f),
            new RectangleF(020.000f, 075.000f, 020.000f, 025.000f),
            new RectangleF(040.000f, 075.000f, 020.000f, 025.000f),
            new RectangleF(060.000f, 075.000f, 020.000f, 025.000f),
            new RectangleF(080.000f, 075.000f, 020.000f, 025.000f)
        };

        /// <summary>
        /// Layout of 6x5 (wide), starting with Ctl0 in the upper-left, then U-D-L-R
        /// </summary>
        private static readonly RectangleF[] LayoutDefinition_6x5Wide = {
            new RectangleF(000.000f, 000.000f, 016.667f, 020.000f),
            new RectangleF(016.667f, 000.000f, 016.667f, 020.000f),
            new RectangleF(033.334f, 000.000f, 016.667f, 020.000f),
            new RectangleF(050.001f, 000.000f, 016.667f, 020.000f),
            new RectangleF(066.668f, 000.000f, 016.667f, 020.000f),
            new RectangleF(083.335f, 000.000f, 016.667f, 020.000f),
            new RectangleF(000.000f, 020.000f, 016.667f, 020.000f),
            new RectangleF(016.667f, 020.000f, 016.667f, 020.000f),
            new RectangleF(033.334f, 020.000f, 016.667f, 020.000f),
            new RectangleF(050.001f, 020.000f, 016.667f, 020.000f),
            new RectangleF(066.668f, 020.000f, 016.667f, 020.000f),
            new RectangleF(083.335f, 020.000f, 016.667f, 020.000f),
            new RectangleF(000.000f, 040.000f, 016.667f, 020.000f),
            new RectangleF(016.667f, 040.000f, 016.667f, 020.000f),
            new RectangleF(033.334f, 040.000f, 016.667f, 020.000f),
            new RectangleF(050.001f, 040.000f, 016.667f, 020.000f),
            new RectangleF(066.668f, 040.000f, 016.667f, 020.000f),
            new RectangleF(083.335f, 040.000f, 016.667f, 020.000f),
            new RectangleF(000.000f, 060.000f, 016.667f, 020.000f),
            new RectangleF(016.667f, 060.000f, 016.667f, 020.000f),
            new RectangleF(033.334f, 060.000f, 016.667f, 020.000f),
            new RectangleF(050.001f, 060.000f, 016.667f, 020.000f),
            new RectangleF(066.668f, 060.000f, 016.667f, 020.000f),
            new RectangleF(083.335f, 060.000f, 016.667f, 020.000f),
            new RectangleF(000.000f, 080.000f, 016.667f, 020.000f),
            new RectangleF(016.667f, 080.000f, 016.667f, 020.000f),
            new RectangleF(033.334f, 080.000f, 016.667f, 020.000f),
            new RectangleF(050.001f, 080.000f, 016.667f, 020.000f),
            new RectangleF(066.668f, 080.000f, 016.667f, 020.000f),
            new RectangleF(083.335f, 080.000f, 016.667f, 020.000f)
        };

        /// <summary>
        /// Layout of 2x2 Quad/UL, which places Ctl0-Ctl3 as a small 2x2 in the UL quadrant, then the other three quadrants
        /// </summary>
        private static readonly RectangleF[] LayoutDefinition_2x2QuadUL = {
            new RectangleF(000.000f, 000.000f, 025.000f, 025.000f),
            new RectangleF(025.000f, 000.000f, 025.000f, 025.000f),
            new RectangleF(000.000f, 025.000f, 025.000f, 025.000f),
            new RectangleF(025.000f, 025.000f, 025.000f, 025.000f),
            new RectangleF(050.000f, 000.000f, 050.000f, 050.000f),
            new RectangleF(000.000f, 050.000f, 050.000f, 050.000f),
            new RectangleF(050.000f, 050.000f, 050.000f, 050.000f)
        };

        /// <summary>
        /// Layout of 3x3 / Big 4, with Ctl0 is double size, then starting with Ctl0 in the upper-left, then U-D-L-R
        /// </summary>
        private static readonly RectangleF[] LayoutDefinition_3x3Big4 = {
            new RectangleF(000.000f, 000.000f, 066.666f, 066.666f),
            new RectangleF(066.667f, 000.000f, 033.333f, 033.333f),
            new RectangleF(066.667f, 033.333f, 033.333f, 033.333f),
            new RectangleF(000.000f, 066.667f, 033.333f, 033.333f),
            new RectangleF(033.333f, 066.667f, 033.333f, 033.333f),
            new RectangleF(066.667f, 066.667f, 033.333f, 033.333f)
        };

        /// <summary>
        /// Layout of 4x4 / Big 4, with Ctl0 is double size, then starting with Ctl0 in the upper-left, then U-D-L-R
        /// </summary>
        private static readonly RectangleF[] LayoutDefinition_4x4Big4 = {
            new RectangleF(000.000f, 000.000f, 050.000f, 050.000f),
            new RectangleF(050.000f, 000.000f, 025.000f, 025.000f),
            new RectangleF(075.000f, 000.000f, 025.000f, 025.000f),
            new RectangleF(050.000f, 025.000f, 025.000f, 025.000f),
            new RectangleF(075.000f, 025.000f, 025.000f, 025.000f),
            new RectangleF(000.000f, 050.000f, 25.000f, 25.000f),
            new RectangleF(025.000f, 050.000f, 025.000f, 025.000f),
            new RectangleF(050.000f, 050.000f, 025.000f, 025.000f),
            new RectangleF(075.000f, 050.000f, 025.000f, 025.000f),
            new RectangleF(000.000f, 075.000f, 025.000f, 025.000f),
            new RectangleF(025.000f, 075.000f, 025.000f, 025.000f),
            new RectangleF(050.000f, 075.000f, 025.000f, 025.000f),
            new RectangleF(075.000f, 075.000f, 025.000f, 025.000f)
        };

        /// <summary>
        /// Layout of 4x4 / Big 8, with Ctl0 is double size in the upper left, then starting with Ctl1 in the upper-right then L-R, U-D
        /// </summary>
        private static readonly RectangleF[] LayoutDefinition_4x4Big8 = {
            new RectangleF(000.000f, 000.000f, 050.000f, 050.000f),
            new RectangleF(050.000f, 000.000f, 050.000f, 050.000f),
            new RectangleF(000.000f, 050.000f, 025.000f, 025.000f),
            new RectangleF(025.000f, 050.000f, 025.000f, 025.000f),
            new RectangleF(050.000f, 050.000f, 025.000f, 025.000f),
            new RectangleF(075.000f, 050.000f, 025.000f, 025.000f),
            new RectangleF(000.000f, 075.000f, 025.000f, 025.000f),
            new RectangleF(025.000f, 075.000f, 025.000f, 025.000f),
            new RectangleF(050.000f, 075.000f, 025.000f, 025.000f),
            new RectangleF(075.000f, 075.000f, 025.000f, 025.000f)
        };

        /// <summary>
        /// Layout of 4x4 / Big 9, with Ctl0 is triple size in the upper left, then starting with Ctl1 in the upper-right, down the right side, then along the bottom
        /// </summary>
        private static readonly RectangleF[] LayoutDefinition_4x4Big9 = {
            new RectangleF(000.000f, 000.000f, 075.000f, 075.000f),
            new RectangleF(075.000f, 000.000f, 025.000f, 025.000f),
            new RectangleF(075.000f, 025.000f, 025.000f, 025.000f),
            new RectangleF(075.000f, 050.000f, 025.000f, 025.000f),
            new RectangleF(000.000f, 075.000f, 025.000f, 025.000f),
            new RectangleF(025.000f, 075.000f, 025.000f, 025.000f),
            new RectangleF(050.000f, 075.000f, 025.000f, 025.000f),
            new RectangleF(075.000f, 075.000f, 025.000f, 025.000f),
        };

        /// <summary>
        /// Layout of 4x4 Fisheye, which places Ctl0 double size in the center, then Ctl1 in the upper left, then L-R, U-D around it
        /// </summary>
        private static readonly RectangleF[] LayoutDefinition_4x4Fisheye = {
            new RectangleF(025.000f, 025.000f, 050.000f, 050.000f),
            new RectangleF(000.000f, 000.000f, 025.000f, 025.000f),
            new RectangleF(025.000f, 000.000f, 025.000f, 025.000f),
            new RectangleF(050.000f, 000.000f, 025.000f, 025.000f),
            new RectangleF(075.000f, 000.000f, 025.000f, 025.000f),
            new RectangleF(000.000f, 025.000f, 025.000f, 025.000f),
            new RectangleF(075.000f, 025.000f, 025.000f, 025.000f),
            new RectangleF(000.000f, 050.000f, 025.000f, 025.000f),
            new RectangleF(075.000f, 050.000f, 025.000f, 025.000f),
            new RectangleF(000.000f, 075.000f, 025.000f, 025.000f),
            new RectangleF(025.000f, 075.000f, 025.000f, 025.000f),
            new RectangleF(050.000f, 075.000f, 025.000f, 025.000f),
            new RectangleF(075.000f, 075.000f, 025.000f, 025.000f)
        };

        /// <summary>
        /// Layout of 1x2Plus 1 Data, which places Ctl0 in the upper left, Ctl1 in the lower left, and last window on the right
        /// </summary>
        private static readonly RectangleF[] LayoutDefinition_1x2Plus1Data = {
            new RectangleF(000.000f, 000.000f, 050.000f, 050.000f),
            new RectangleF(000.000f, 050.000f, 050.000f, 050.000f),
            new RectangleF(050.000f, 000.000f, 050.000f, 100.000f)
        };

        /// <summary>
        /// Layout of 2x2Plus 1 Data, where Ctl0 is upper-left, Ctl1 is upper-right, Ctl2 is lower-left, and last window is on right
        /// </summary>
        private static readonly RectangleF[] LayoutDefinition_2x2Plus1Data = {
            new RectangleF(000.000f, 000.000f, 033.333f, 050.000f),
            new RectangleF(033.333f, 000.000f, 033.333f, 050.000f),
            new RectangleF(000.000f, 050.000f, 033.333f, 050.000f),
            new RectangleF(033.333f, 050.000f, 033.333f, 050.000f),
            new RectangleF(066.667f, 000.000f, 033.333f, 100.000f)
        };

        /// <summary>
        /// Layout of 2x3Plus 1 Data, where Ctl0 is upper-left, then starting with Ctl0 in the upper-left, then U-D-L-R, then last window is on right
        /// </summary>
        private static readonly RectangleF[] LayoutDefinition_2x3Plus1Data = {
            new RectangleF(000.000f, 000.000f, 033.333f, 033.333f),
            new RectangleF(033.333f, 000.000f, 033.333f, 033.333f),
            new RectangleF(000.000f, 033.333f, 033.333f, 033.333f),
            new RectangleF(033.333f, 033.333f, 033.333f, 033.333f),
            new RectangleF(000.000f, 066.667f, 033.333f, 033.333f),
            new RectangleF(033.333f, 066.667f, 033.333f, 033.333f),
            new RectangleF(066.667f, 000.000f, 033.333f, 100.000f)
        };

        /// <summary>
        /// Layout of 3x4Plus 1 Data, where Ctl0 is upper left, then starting with Ctl0 in the upper-left, then U-D-L-R, then last window is on right
        /// </summary>
        private static readonly RectangleF[] LayoutDefinition_3x4Plus1Data = {
            new RectangleF(000.000f, 000.000f, 025.000f, 025.000f),
            new RectangleF(025.000f, 000.000f, 025.000f, 025.000f),
            new RectangleF(050.000f, 000.000f, 025.000f, 025.000f),
            new RectangleF(000.000f, 025.000f, 025.000f, 025.000f),
            new RectangleF(025.000f, 025.000f, 025.000f, 025.000f),
            new RectangleF(050.000f, 025.000f, 025.000f, 025.000f),
            new RectangleF(000.000f, 050.000f, 025.000f, 025.000f),
            new RectangleF(025.000f, 050.000f, 025.000f, 025.000f),
            new RectangleF(050.000f, 050.000f, 025.000f, 025.000f),
            new RectangleF(000.000f, 075.000f, 025.000f, 025.000f),
            new RectangleF(025.000f, 075.000f, 025.000f, 025.000f),
            new RectangleF(050.000f, 075.000f, 025.000f, 025.000f),
            new RectangleF(075.000f, 000.000f, 025.000f, 100.000f)
        };

        /// <summary>
        /// Layout of 3x4Plus2 Data, where Ctl0 is upper left, then starting with Ctl0 in the upper-left, then U-D-L-R, then last two windows is on right
        /// </summary>
        private static readonly RectangleF[] LayoutDefinition_3x4Plus2Data = {
            new RectangleF(000.000f, 000.000f, 025.000f, 025.000f),
            new RectangleF(025.000f, 000.000f, 025.000f, 025.000f),
            new RectangleF(050.000f, 000.000f, 025.000f, 025.000f),
            new RectangleF(000.000f, 025.000f, 025.000f, 025.000f),
            new RectangleF(025.000f, 025.000f, 025.000f, 025.000f),
            new RectangleF(050.000f, 025.000f, 025.000f, 025.000f),
            new RectangleF(000.000f, 050.000f, 025.000f, 025.000f),
            new RectangleF(025.000f, 050.000f, 025.000f, 025.000f),
            new RectangleF(050.000f, 050.000f, 025.000f, 025.000f),
            new RectangleF(000.000f, 075.000f, 025.000f, 025.000f),
            new RectangleF(025.000f, 075.000f, 025.000f, 025.000f),
            new RectangleF(050.000f, 075.000f, 025.000f, 025.000f),
            new RectangleF(075.000f, 000.000f, 025.000f, 050.000f),
            new RectangleF(075.000f, 050.000f, 025.000f, 050.000f)
        };

        /// <summary>
        /// Layout of 2x1Plus 1 Data, where Ctl0 is upper-left, Ctl1 is upper-right, Ctl2 is on bottom
        /// </summary>
        private static readonly RectangleF[] LayoutDefinition_2x1Plus1Data = {
            new RectangleF(000.000f, 000.000f, 050.000f, 050.000f),
            new RectangleF(050.000f, 000.000f, 050.000f, 050.000f),
            new RectangleF(000.000f, 050.000f, 100.000f, 050.000f)
        };

        /// <summary>
        /// Layout of 3x2Plus 1 Data, with Ctl0 is upper left, then starting with Ctl0 in the upper-left, then U-D-L-R, then last window is on bottom
        /// </summary>
        private static readonly RectangleF[] LayoutDefinition_3x2Plus1Data = {
            new RectangleF(000.000f, 000.000f, 033.333f, 033.333f),
            new RectangleF(033.333f, 000.000f, 033.333f, 033.333f),
            new RectangleF(066.667f, 000.000f, 033.333f, 033.333f),
            new RectangleF(000.000f, 033.333f, 033.333f, 033.333f),
            new RectangleF(033.333f, 033.333f, 033.333f, 033.333f),
            new RectangleF(066.667f, 033.333f, 033.333f, 033.333f),
            new RectangleF(000.000f, 066.667f, 100.000f, 033.333f)
        };

        /// <summary>
        /// Layout of 4x3 Plus 1 Data, where Ctl0 is upper left, then starting with Ctl0 in the upper-left, then U-D-L-R, then last window is on bottom
        /// </summary>
        private static readonly RectangleF[] LayoutDefinition_4x3Plus1Data = {
            new RectangleF(000.000f, 000.000f, 025.000f, 025.000f),
            new RectangleF(025.000f, 000.000f, 025.000f, 025.000f),
            new RectangleF(050.000f, 000.000f, 025.000f, 025.000f),
            new RectangleF(075.000f, 000.000f, 025.000f, 025.000f),
            new RectangleF(000.000f, 025.000f, 025.000f, 025.000f),
            new RectangleF(025.000f, 025.000f, 025.000f, 025.000f),
            new RectangleF(050.000f, 025.000f, 025.000f, 025.000f),
            new RectangleF(075.000f, 025.000f, 025.000f, 025.000f),
            new RectangleF(000.000f, 050.000f, 025.000f, 025.000f),
            new RectangleF(025.000f, 050.000f, 025.000f, 025.000f),
            new RectangleF(050.000f, 050.000f, 025.000f, 025.000f),
            new RectangleF(075.000f, 050.000f, 025.000f, 025.000f),
            new RectangleF(000.000f, 075.000f, 100.000f, 025.000f)
        };

        /// <summary>
        /// Returns the percentages of where each window should be placed, given the layout
        /// </summary>
        /// <param name="layout">Desired layout</param>
        /// <returns>Percentages of window placements</returns>
        public static RectangleF[] GetLayoutFormatPercentages(LayoutFormat layout)
        {
            // Returns the shared static array itself, not a copy. The readonly field only stops
            // the field from pointing at another array; its elements can still be changed. A
            // caller who writes into the result changes that layout for every later call. Callers
            // that need to adjust rectangles should copy them first.
            switch (layout)
            {
                // The array length is how many tiles the layout has, from 1 for 1x1 up to 36 for
                // 6x6. Callers can use it as the number of controls to place.
                case LayoutFormat._1x1: return LayoutDefinition_1x1;
                case LayoutFormat._2x2: return LayoutDefinition_2x2;
                case LayoutFormat._3x3: return LayoutDefinition_3x3;
                case LayoutFormat._4x4: return LayoutDefinition_4x4;
                case LayoutFormat._5x5: return LayoutDefinition_5x5;
                case LayoutFormat._6x6: return LayoutDefinition_6x6;
                case LayoutFormat.Double: return LayoutDefinition_Double;
                case LayoutFormat._3x2Wide: return LayoutDefinition_3x2Wide;
                case LayoutFormat._4x3Wide: return LayoutDefinition_4x3Wide;
                case LayoutFormat._5x4Wide: return LayoutDefinition_5x4Wide;
                case LayoutFormat._6x5Wide: return LayoutDefinition_6x5Wide;
                // In this layout the four small quarter-size tiles come first (Ctl0 to Ctl3) and
                // the three large quadrants follow. Code that treats Ctl0 as the large tile does
                // not hold here.
                case LayoutFormat._2x2QuadUL: return LayoutDefinition_2x2QuadUL;
                case LayoutFormat._3x3Big4: return LayoutDefinition_3x3Big4;
                // In Fisheye the large tile is Ctl0 but it sits in the centre, not the upper left.
                // Ctl1 onward run left to right and top to bottom around it, skipping the four
                // centre cells.
                case LayoutFormat._4x4Fisheye: return LayoutDefinition_4x4Fisheye;
                case LayoutFormat._4x4Big4: return LayoutDefinition_4x4Big4;
                case LayoutFormat._4x4Big8: return LayoutDefinition_4x4Big8;
                case LayoutFormat._4x4Big9: return LayoutDefinition_4x4Big9;
                // For the Plus1Data and Plus2Data layouts, the data panel entries come after all
                // the video tiles. The panel index is therefore Length - 1, or Length - 2 and
                // Length - 1 for the two-panel layout. It is not a fixed number.
                case LayoutFormat._1x2Plus1Data: return LayoutDefinition_1x2Plus1Data;
                case LayoutFormat._2x2Plus1Data: return LayoutDefinition_2x2Plus1Data;
                case LayoutFormat._2x3Plus1Data: return LayoutDefinition_2x3Plus1Data;
                case LayoutFormat._3x4Plus1Data: return LayoutDefinition_3x4Plus1Data;
                case LayoutFormat._3x4Plus2Data: return LayoutDefinition_3x4Plus2Data;
                case LayoutFormat._2x1Plus1Data: return LayoutDefinition_2x1Plus1Data;
                case LayoutFormat._3x2Plus1Data: return LayoutDefinition_3x2Plus1Data;
                case LayoutFormat._4x3Plus1Data: return LayoutDefinition_4x3Plus1Data;

                // Any LayoutFormat value not listed gives an empty array rather than an exception
                // or null. Both bounds methods then return empty arrays too, so a new enum member
                // with no case shows no tiles and raises no error. A new layout needs both a table
                // and a case here.
                default: return new RectangleF[0];
            }
        }

        /// <summary>
        /// Returns the bounds of where each window should be placed, given the layout and size of the area
        /// </summary>
        /// <param name="layout">Desired layout</param>
        /// <param name="bounds">Size of the area where windows will be placed</param>
        /// <returns>Bounds of window placements</returns>
        public static RectangleF[] GetLayoutFormatBounds(LayoutFormat layout, RectangleF bounds)
        {
            // For an unknown layout this array is empty and the loop below does nothing, so an
            // empty array comes back.
            RectangleF[] percentages = GetLayoutFormatPercentages(layout);
            // A new array is made on every call, so callers may change the results without
            // touching the shared percentage tables.
            RectangleF[] actualBounds = new RectangleF[percentages.Length];
            for (int tIndex = 0; tIndex < percentages.Length; tIndex++)
            {
                // Each percentage is scaled to the area's size and then offset by its origin, so
                // the area does not have to start at 0,0. Example: bounds (10, 20, 800, 600) with
                // the 2x2 tile at (50, 50, 50, 50) gives (410, 320, 400, 300). No rounding is
                // done, so the three-decimal table values carry through. With the 6x6 table and
                // width 1200, the last column runs from 1000.02 to 1200.024. A zero-size area
                // gives zero-size rectangles, and a negative width or height gives negative sizes,
                // because nothing is clamped.
                actualBounds[tIndex] = new RectangleF(
                    bounds.X + bounds.Width * percentages[tIndex].X / 100.0f,
                    bounds.Y + bounds.Height * percentages[tIndex].Y / 100.0f,
                    bounds.Width * percentages[tIndex].Width / 100.0f,
                    bounds.Height * percentages[tIndex].Height / 100.0f
                    );
            }

            return actualBounds;
        }

        /// <summary>
        /// Returns the bounds of where each window should be placed, given the layout and size of the area
        /// </summary>
        /// <param name="layout">Desired layout</param>
        /// <param name="bounds">Size of the area where windows will be placed</param>
        /// <returns>Bounds of window placements</returns>
        public static Rectangle[] GetLayoutFormatBounds(LayoutFormat layout, Rectangle bounds)
        {
            // Same mapping as the RectangleF overload, but each value is rounded to whole pixels
            // for integer bounds.
            RectangleF[] percentages = GetLayoutFormatPercentages(layout);
            // A new array per call, as in the float overload; an unknown layout gives an empty
            // array.
            Rectangle[] actualBounds = new Rectangle[percentages.Length];
            for (int tIndex = 0; tIndex < percentages.Length; tIndex++)
            {
                // The int bounds mix with float percentages, so the sums are done in float and
                // then widened to double for Math.Round. Math.Round without a MidpointRounding
                // argument rounds halves to even: 500.5 becomes 500 and 501.5 becomes 502. X and
                // Width are each rounded on their own, not as the rounded right edge minus the
                // rounded left, so nearby tiles can leave a one-pixel gap. Example: width 1001
                // with 2x2 gives tile 0 as X 0, width 500.5 rounded to 500, and tile 1 as X 500.5
                // rounded to 500, width 500. The right edge is then 1000, one pixel short of 1001.
                // The table's three-decimal errors disappear here: with 3x3 on 1920, tile 2 has X
                // 1280.006 rounded to 1280 and width 639.99 rounded to 640, ending at 1920. Only
                // sizes above 2^24 lose whole-pixel precision in float.
                actualBounds[tIndex] = new Rectangle(
                    (int)System.Math.Round((double)(bounds.X + bounds.Width * percentages[tIndex].X / 100.0f)),
                    (int)System.Math.Round((double)(bounds.Y + bounds.Height * percentages[tIndex].Y / 100.0f)),
                    (int)System.Math.Round((double)(bounds.Width * percentages[tIndex].Width / 100.0f)),
                    (int)System.Math.Round((double)(bounds.Height * percentages[tIndex].Height / 100.0f))
                    );
            }

            // The rectangles keep the order of the percentage table, so entry i is still the
            // bounds for control i.
            return actualBounds;
        }
    }
}
