/*
 * Builds a Mask from a string of '1' and '0' characters, one per cell in row-major order, and
 * turns the mask back into such a string. The constructor picks the column count from the string
 * length and the camera flag. The static parser then sets the grid size and writes each cell, and
 * MotionMask runs the reverse conversion over the current cells.
 */
using System;
using System.Text;

namespace ObraNia.Sources
{
    public class RViewMotionMask : Mask
    {
        public RViewMotionMask(string values, bool isIpCamera)
        {
            const int DEFAULT_IP_MASK_COLUMNS = 22;
            const int DEFAULT_MASK_COLUMNS = 23;

            int cols;
            if (!isIpCamera && values.Length % DEFAULT_MASK_COLUMNS == 0)
            {
                cols = DEFAULT_MASK_COLUMNS;
            }
            else
            {
                cols = DEFAULT_IP_MASK_COLUMNS;
            }

            MaskStringToMaskArray(values, cols, this);
        }

        public override bool Enabled
        {
            // Always reports true, and assignments are ignored.
            get { return true; }
            set { ; }
        }

        public string MotionMask
        {
            get { return MaskArrayToMaskString(this); }
        }

        protected static void MaskStringToMaskArray(string values, int columns, IMotionMask mask)
        {
            MaskStringToMaskArray(values, columns, '1', '0', mask);
        }

        protected static void MaskStringToMaskArray(string values, int columns, char set, char unset, IMotionMask mask)
        {
            // Rows is the length divided by columns, rounded up: 25 characters with 22 columns
            // give 2 rows, and the cells after the last character are not written. A character
            // other than set or unset throws FormatException after the earlier cells have already
            // been written.
            int col = 0;
            int row = 0;

            mask.Columns = columns;
            int rows = values.Length / columns;
            if (values.Length % columns > 0)
            {
                rows++;
            }
            mask.Rows = rows;
            foreach (char ch in values)
            {
                if (set == ch)
                {
                    mask[col, row] = true;
                }
                else if (unset == ch)
                {
                    mask[col, row] = false;
                }
                else
                {
                    throw new FormatException("The values provided for the mask do not match a set or unset character");
                }

                col++;
                // Wraps to the start of the next row after the last column.
                if (col == columns)
                {
                    row++;
                    col = 0;
                }
            }
        }

        protected static string MaskArrayToMaskString(IMotionMask mask)
        {
            return MaskArrayToMaskString(mask, '1', '0');
        }

        protected static string MaskArrayToMaskString(IMotionMask mask, char set, char unset)
        {
            // Reads every cell through the (x, y) indexer row by row, so the string has Rows *
            // Columns characters.
            int columns = mask.Columns;
            int rows = mask.Rows;

            StringBuilder ret = new StringBuilder();
            for (int y = 0; y < rows; y++)
            {
                for (int x = 0; x < columns; x++)
                {
                    ret.Append(mask[x, y] ? set : unset);
                }
            }
            return ret.ToString();
        }
    }
}
