/*
 * Holds a grid of Rows × Columns on/off cells. The cells are stored row-major in a flat list of
 * 0/1 ints and can be reached by flat index, by (x, y) cell, or by a point inside a pixel
 * rectangle split evenly into cells. Every resize and most accessors go through AssertCapacity,
 * which pads the list with zeros or trims it so its length equals Rows * Columns. GetIndex maps a
 * pixel point to a cell index, and GetBlock maps a point or index back to the cell's rectangle.
 * Intersect and Union combine two masks by flat index into a new Mask, and Equals and GetHashCode
 * compare the size and a 0/1 string of the cells.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ObraNia.Sources
{
    public class Mask : IMotionMask
    {
        /// <summary>
        /// One int per cell in row-major order (index = x + y * Columns), 0 for clear and 1 for
        /// set; AssertCapacity keeps its length equal to Rows * Columns.
        /// </summary>
        List<int> _mask;
        /// <summary>
        /// The default grid is 22 columns by 15 rows, so a new Mask has 330 cells.
        /// </summary>
        int _cols = 22;
        int _rows = 15;

        public Mask()
        {
            // The capacity given here is dropped, because Clear replaces the list and pads it with
            // Count zeros.
            _mask = new List<int>(_rows * _cols);
            Clear();
        }

        public Mask(int columns, int rows)
            : this()
        {
            // Each setter resizes the list, and sizes below 1 are stored as 1; the cells start
            // clear because the chained constructor zeroed them.
            Columns = columns;
            Rows = rows;
        }

        public Mask(int columns, int rows, Array mask)
            : this(columns, rows)
        {
            // The array must hold exactly Count elements after the sizes are clamped (for example
            // 330 for 22 x 15). Each element is unboxed as int: any nonzero value sets the cell
            // and zero leaves it clear.
            if (mask == null)
            {
                throw new ArgumentNullException("mask");
            }
            if (mask.Length != Count)
            {
                throw new ArgumentException();
            }

            int i = 0;
            foreach (var item in mask)
            {
                if (((int)item) != 0)
                {
                    _mask[i] = 1;
                }
                i++;
            }
        }

        public string Name { get; set; }

        public int Rows
        {
            get { return _rows; }
            set
            {
                // Assigning the current value does nothing, so the list is left untouched.
                if (Rows != value)
                {
                    if (value <= 0)
                    {
                        _rows = 1;
                    }
                    else
                    {
                        _rows = value;
                    }

                    // Shrinking Rows drops trailing rows and growing it appends clear rows at the
                    // bottom.
                    AssertCapacity();
                }
            }
        }

        public int Columns
        {
            get { return _cols; }
            set
            {
                if (Columns != value)
                {
                    if (value <= 0)
                    {
                        _cols = 1;
                    }
                    else
                    {
                        _cols = value;
                    }

                    // Only the flat list is padded or trimmed, so a populated mask keeps its
                    // values in storage order and they are read under the new width.
                    AssertCapacity();
                }
            }
        }

        /// <summary>
        /// These four values are only stored; nothing in this class reads them.
        /// </summary>
        public ushort Sensitivity { get; set; }
        public ushort Threshold { get; set; }
        public ushort PreAlarmSeconds { get; set; }
        public ushort PostAlarmSeconds { get; set; }

        /// <summary>
        /// Virtual so that a subclass can fix the value; RViewMotionMask always reports true.
        /// </summary>
        public virtual bool Enabled { get; set; }

        public bool this[int x, int y]
        {
            // With 22 columns, (3, 2) maps to 3 + 2 * 22 = 47.
            get { return this[x + (y * Columns)]; }
            set { this[x + (y * Columns)] = value; }
        }

        public int Count
        {
            // Derived from the sizes, not from the list length.
            get { return Rows * Columns; }
        }

        public bool this[int index]
        {
            get
            {
                // Resizes the list first. An index outside 0..Count-1 reads false and a write
                // there is ignored, so neither throws; any nonzero stored value reads as true.
                return AssertCapacity(index) && _mask[index] != 0;
            }
            set
            {
                if (AssertCapacity(index))
                {
                    if (value)
                    {
                        _mask[index] = 1;
                    }
                    else
                    {
                        _mask[index] = 0;
                    }
                }
            }
        }

        public bool this[Point block]
        {
            get { return this[GetIndex(block)]; }
            set { this[GetIndex(block)] = value; }
        }

        public void Set(int index)
        {
            this[index] = true;
        }

        public void Set(Point block)
        {
            this[block] = true;
        }

        public void Set(Point pt, Rectangle bounds)
        {
            // A point outside bounds gives index -1, which the indexer ignores, so nothing is set;
            // Unset behaves the same way.
            Set(GetIndex(pt, bounds));
        }

        public void Set(PointF pt, RectangleF bounds)
        {
            Set(GetIndex(pt, bounds));
        }

        public void Unset(int index)
        {
            this[index] = false;
        }

        public void Unset(Point block)
        {
            this[block] = false;
        }

        public void Unset(Point pt, Rectangle bounds)
        {
            Unset(GetIndex(pt, bounds));
        }

        public void Unset(PointF pt, RectangleF bounds)
        {
            Unset(GetIndex(pt, bounds));
        }

        public void Clear()
        {
            // A fresh list is filled with Count zeros, so every cell becomes clear and the size
            // stays the same.
            _mask = new List<int>(Count);
            AssertCapacity();
        }

        public void Invert()
        {
            // Flips each cell in place: 0 becomes 1 and any nonzero value becomes 0.
            AssertCapacity();
            int count = Count;
            for (int i = 0; i < count; i++)
            {
                if (_mask[i] == 0)
                {
                    _mask[i] = 1;
                }
                else
                {
                    _mask[i] = 0;
                }
            }
        }

        public Mask Intersect(Mask mask)
        {
            // A null argument gives an all-clear mask of this size. Otherwise cells are paired by
            // flat index, not by (x, y). The result has as many cells as the larger mask: the
            // shared cells are ANDed and the rest stay 0.
            if (mask == null)
            {
                return new Mask(Columns, Rows);
            }
            var maxNextCapacity = Math.Max(this.Count, mask.Count);
            var minNextCapacity = Math.Min(this.Count, mask.Count);
            var nextMask = new List<int>(new int[maxNextCapacity]);
            for (int i = 0; i < minNextCapacity; i++)
            {
                nextMask[i] = (this[i] && mask[i]) ? 1 : 0;
            }

            // The result takes this mask's shape when this mask is at least as large. For example,
            // 22x15 (330 cells) with 23x15 (345 cells) gives 23x15 whose last 15 cells are clear.
            if (nextMask.Count == this.Count)
            {
                return new Mask(Columns, Rows, nextMask.ToArray());
            }
            else
            {
                return new Mask(mask.Columns, mask.Rows, nextMask.ToArray());
            }

        }

        public Mask Union(Mask mask)
        {
            // A null argument returns a copy of this mask. Otherwise cells are ORed by flat index
            // over the shared length, and the remaining cells are copied from the larger mask.
            if (mask == null)
            {
                return new Mask(Columns, Rows, ToArray());
            }
            var maxNextCapacity = Math.Max(this.Count, mask.Count);
            var minNextCapacity = Math.Min(this.Count, mask.Count);
            List<int> nextMask = new List<int>(new int[maxNextCapacity]);
            Mask MinimumMask = this;
            Mask MaximumMask = mask;
            // With equal counts the argument is treated as the larger mask, so the result takes
            // its shape, whereas Intersect keeps this mask's shape.
            if (mask.Count < this.Count)
            {
                MinimumMask = mask;
                MaximumMask = this;
            }
            for (var i = 0; i < minNextCapacity; i++)
            {
                nextMask[i] = (MinimumMask[i] || MaximumMask[i]) ? 1 : 0;
            }

            for (var i = minNextCapacity; i < maxNextCapacity; i++)
            {
                nextMask[i] = (MaximumMask[i]) ? 1 : 0;
            }

            return new Mask(MaximumMask.Columns, MaximumMask.Rows, nextMask.ToArray());

        }

        public int GetIndex(Point block)
        {
            // The index is not range-checked here; the indexers reject anything outside
            // 0..Count-1.
            return block.X + (block.Y * Columns);
        }

        public int GetIndex(Point pt, Rectangle bounds)
        {
            return
                GetIndex(
                    new PointF(pt.X, pt.Y),
                    new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height)
                );
        }

        public int GetIndex(PointF pt, RectangleF bounds)
        {
            // Returns -1 when pt lies outside bounds (Contains excludes the right and bottom
            // edges), when bounds is empty, or when a cell size is zero. For example, bounds (0,
            // 0, 220, 150) with 22x15 gives 10x10 cells, and point (35, 27) maps to column 3, row
            // 2, index 47.
            if (!bounds.Contains(pt))
            {
                return -1;
            }

            if (bounds == RectangleF.Empty)
            {
                return -1;
            }

            float xdif = bounds.Width / Columns;
            float ydif = bounds.Height / Rows;
            if (xdif == 0.0f || ydif == 0.0f)
            {
                return -1;
            }
            // Truncation picks the cell whose left and top edges are at or before the point.
            var x = (int)(((pt.X - bounds.X) / xdif));
            var y = (int)(((pt.Y - bounds.Y) / ydif));

            return GetIndex(new Point(x, y));
        }

        public RectangleF GetBlock(Point pt, Rectangle bounds)
        {
            return
                GetBlock(
                    new PointF(pt.X, pt.Y),
                    new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height)
                );
        }

        public RectangleF GetBlock(PointF pt, RectangleF bounds)
        {
            // Uses the same mapping as GetIndex but returns the cell rectangle in bounds'
            // coordinates, or RectangleF.Empty on failure. In the example above, (35, 27) gives
            // (30, 20, 10, 10).
            if (!bounds.Contains(pt))
            {
                return RectangleF.Empty;
            }

            if (bounds == RectangleF.Empty)
            {
                return RectangleF.Empty;
            }

            float xdif = bounds.Width / Columns;
            float ydif = bounds.Height / Rows;
            if (xdif == 0.0f || ydif == 0.0f)
            {
                return RectangleF.Empty;
            }

            var x = (int)(((pt.X - bounds.X) / xdif));
            var y = (int)(((pt.Y - bounds.Y) / ydif));

            var xRes = bounds.X + (x * xdif);
            var yRes = bounds.Y + (y * ydif);

            return new RectangleF(xRes, yRes, xdif, ydif);
        }

        public RectangleF GetBlock(int index, Rectangle bounds)
        {
            return
                GetBlock(
                    index,
                    new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height)
                );
        }

        public RectangleF GetBlock(int index, RectangleF bounds)
        {
            // Reverses the index mapping with column = index % Columns and row = index / Columns.
            // Index 47 with 22 columns is column 3, row 2, which in bounds (0, 0, 220, 150) is the
            // rectangle (30, 20, 10, 10).
            if (index < 0)
            {
                return RectangleF.Empty;
            }

            if (index >= Count)
            {
                return RectangleF.Empty;
            }

            if (bounds == RectangleF.Empty)
            {
                return RectangleF.Empty;
            }

            float xdif = bounds.Width / Columns;
            float ydif = bounds.Height / Rows;
            if (xdif == 0.0f || ydif == 0.0f)
            {
                return RectangleF.Empty;
            }

            var x = index % Columns;
            var y = index / Columns;
            var xRes = bounds.X + (x * xdif);
            var yRes = bounds.Y + (y * ydif);

            return new RectangleF(xRes, yRes, xdif, ydif);
        }

        public GraphicsPath GetGraphicsPath(Rectangle bounds)
        {
            return
                GetGraphicsPath(
                    new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height)
                );
        }

        public GraphicsPath GetGraphicsPath(RectangleF bounds)
        {
            // Adds one rectangle per set cell. Only the width and height of bounds are used, so
            // the rectangles are laid out from (0, 0) and not from the location of bounds; the
            // caller owns the returned path.
            AssertCapacity();

            GraphicsPath gp = new GraphicsPath();
            float xdif = bounds.Width / Columns;
            float ydif = bounds.Height / Rows;
            for (int y = 0; y < Rows; y++)
            {
                for (int x = 0; x < Columns; x++)
                {
                    if (_mask[GetIndex(new Point(x, y))] != 0)
                    {
                        gp.AddRectangle(new RectangleF(x * xdif, y * ydif, xdif, ydif));
                    }
                }
            }
            return gp;
        }

        public int[] ToArray()
        {
            // Returns a copy of the cells in row-major order, sized to Count.
            AssertCapacity();
            return _mask.ToArray();
        }

        public override bool Equals(object obj)
        {
            // Masks are equal only when they have the same runtime type, Rows and Columns; cell
            // contents are then compared through GetHashCode, which encodes every cell.
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            Mask other = obj as Mask;
            if (other.Rows != Rows)
            {
                return false;
            }

            if (other.Columns != Columns)
            {
                return false;
            }

            return GetHashCode() == other.GetHashCode();
        }

        public override int GetHashCode()
        {
            // Builds a string of the column count, the row count and one '0' or '1' per cell, then
            // hashes it; a 2x1 mask with cells 1, 0 becomes "2110". The builder's maximum capacity
            // is the cell count, which exactly fits the digits appended to it.
            var sb = new System.Text.StringBuilder(_mask.Count, _mask.Count);
            _mask.ForEach((i) =>
            {
                if (i == 0)
                {
                    sb.Append("0");
                }
                else
                {
                    sb.Append("1");
                }
            });
            return string.Format("{0}{1}{2}", Columns, Rows, sb.ToString()).GetHashCode();
        }

        /// <summary>
        /// Keeps the list length equal to Count: it creates the list if there is none, appends
        /// clear cells when the grid grew, and removes trailing cells when it shrank.
        /// </summary>
        void AssertCapacity()
        {
            int def = Count;

            if (_mask == null)
            {
                _mask = new List<int>(def);
            }

            while (_mask.Count < def)
            {
                _mask.Add(0);
            }

            if (_mask.Count > def)
            {
                _mask.RemoveRange(def, _mask.Count - def);
            }
        }

        /// <summary>
        /// Resizes the list as a side effect, then reports whether the index lies within
        /// 0..Count-1.
        /// </summary>
        bool AssertCapacity(int index)
        {
            if (index < 0)
            {
                return false;
            }

            AssertCapacity();
            if (index >= _mask.Count)
            {
                return false;
            }

            return true;
        }

    }
}
