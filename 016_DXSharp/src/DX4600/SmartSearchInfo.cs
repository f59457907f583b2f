/*
 * Search result block: a Count, a raw IntPtr to native data and an end flag marshaled as a 4-byte
 * BOOL.
 */
using System;
using System.Runtime.InteropServices;

namespace DXSharp.DX4600
{
    [StructLayout(LayoutKind.Sequential)]
    public struct SmartSearchInfo
    {
        public Int32 Count;
        public IntPtr SearchedItemTime;
        [MarshalAs(UnmanagedType.Bool)]
        public bool EndFlag;
    }
}
