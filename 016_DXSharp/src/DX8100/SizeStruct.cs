/*
 * Width and height as two Int32 values, eight bytes in total.
 */
using System;

namespace DXSharp.DX8100
{
    public struct SizeStruct
    {
        public Int32 Width;
        public Int32 Height;
    }
}
