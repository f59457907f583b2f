/*
 * One log row: a time and a raw uint code that can be cast to LogTypeMerged or LogTypeMergedOld.
 */
using System.Runtime.InteropServices;

namespace DXSharp.DX4600
{
    [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
    public struct SystemLogItem{
        public Win32.SYSTEMTIME LogTime;
        public uint LogType;
    }
}
