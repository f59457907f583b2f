using System.Windows;
using System.Windows.Controls;

namespace ObraNia.Sources.UI
{
    /// <summary>
    /// The items panel of the render panel: places each item on its slot's LayoutHelper tile.
    /// </summary>
    internal class RenderPanelGrid : Panel
    {
        private System.Drawing.RectangleF[] Tiles(Size size)
        {
            // The layout comes from the first child's Owner only; with no children, or a first
            // child with no Owner, LayoutFormat.NotDefined is used.
            RenderPanelItem first = InternalChildren.Count > 0 ? InternalChildren[0] as RenderPanelItem : null;
            LayoutFormat layout = first != null && first.Owner != null ? first.Owner.LayoutFormat : LayoutFormat.NotDefined;
            return LayoutHelper.GetLayoutFormatBounds(layout, new System.Drawing.RectangleF(0, 0, (float)size.Width, (float)size.Height));
        }

        private static Rect Tile(System.Drawing.RectangleF[] tiles, UIElement child)
        {
            RenderPanelItem item = child as RenderPanelItem;
            // A child that is not a RenderPanelItem, or whose DestinationIndex has no tile, gets
            // Rect.Empty, and the callers give it zero size at the origin.
            if (item == null || item.DestinationIndex < 0 || item.DestinationIndex >= tiles.Length)
                return Rect.Empty;
            System.Drawing.RectangleF tile = tiles[item.DestinationIndex];
            return new Rect(tile.X, tile.Y, tile.Width, tile.Height);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            // An infinite size is replaced by 0 so that a finite size is returned and the tiles
            // are computed from finite bounds.
            Size size = new Size(double.IsInfinity(availableSize.Width) ? 0 : availableSize.Width,
                double.IsInfinity(availableSize.Height) ? 0 : availableSize.Height);
            System.Drawing.RectangleF[] tiles = Tiles(size);
            foreach (UIElement child in InternalChildren)
            {
                Rect tile = Tile(tiles, child);
                child.Measure(tile.IsEmpty ? new Size(0, 0) : tile.Size);
            }
            return size;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            System.Drawing.RectangleF[] tiles = Tiles(finalSize);
            foreach (UIElement child in InternalChildren)
            {
                Rect tile = Tile(tiles, child);
                child.Arrange(tile.IsEmpty ? new Rect(0, 0, 0, 0) : tile);
            }
            return finalSize;
        }
    }
}
