/*
 * Declares sequential layouts with fixed-width fields for track lines: a line count, a line header
 * with id, colour and point count, and a point of two 16-bit coordinates.
 */
using System;
using System.Runtime.InteropServices;

namespace Integral.SampleExtraData
{
    [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
    struct ENDURA_TRACK_POINT
    {
        public UInt16 X;
        public UInt16 Y;
    }

    [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
    struct ENDURA_TRACK_LINES 
    {
        public UInt32 LineCount;
    }
   
    [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
    struct ENDURA_TRACK_LINE
    {
        public UInt32 TrackId;
        public UInt32 Color;
        public UInt32 PointCount;
   }
}
