/*
 * Lists the tile layouts a view can use, marked as a data contract under the given namespace. The
 * numbers fall in groups: square grids at 1 to 6 and Double at 7, Wide variants at 10 to 13,
 * further grids at 20, 30 and 40 to 43, Plus-Data variants at 100 to 104 and 120 to 122, and the
 * remaining layouts at 123 to 125. The gaps, such as 8 and 9, have no name.
 */
using System;
using System.Runtime.Serialization;

namespace ObraNia.Sources
{
    [DataContract(Namespace = "http://schemas.vendor.example/2007/07/Persistence")]
    public enum LayoutFormat
    {
        /// <summary>
        /// In a DataContract enum only members marked EnumMember serialize, and they serialize by
        /// name. Renaming a member therefore changes the stored form, while changing its number
        /// does not.
        /// </summary>
        [EnumMember]
        NotDefined = 0,
        /// <summary>
        /// Names that start with a digit need the underscore, and the compiler reports public
        /// identifiers that begin with an underscore as not CLS-compliant; hence
        /// CLSCompliant(false) on each one.
        /// </summary>
        [CLSCompliant(false)]
        [EnumMember]
        _1x1 = 1,
        [EnumMember]
        [CLSCompliant(false)]
        _2x2 = 2,
        [CLSCompliant(false)]
        [EnumMember]
        _3x3 = 3,
        [EnumMember]
        [CLSCompliant(false)]
        _4x4 = 4,
        [CLSCompliant(false)]
        [EnumMember]
        _5x5 = 5,
        [CLSCompliant(false)]
        [EnumMember]
        _6x6 = 6,
        /// <summary>
        /// Two tiles side by side.
        /// </summary>
        [EnumMember]
        Double = 7,
        [EnumMember]
        [CLSCompliant(false)]
        _3x2Wide = 10,
        [EnumMember]
        [CLSCompliant(false)]
        _4x3Wide = 11,
        [EnumMember]
        [CLSCompliant(false)]
        _5x4Wide = 12,
        [CLSCompliant(false)]
        [EnumMember]
        _6x5Wide = 13,
        [EnumMember]
        [CLSCompliant(false)]
        _2x2QuadUL = 20,
        [EnumMember]
        [CLSCompliant(false)]
        _3x3Big4 = 30,
        [EnumMember]
        [CLSCompliant(false)]
        _4x4Fisheye = 40,
        [CLSCompliant(false)]
        [EnumMember]
        _4x4Big4 = 41,
        [EnumMember]
        [CLSCompliant(false)]
        _4x4Big8 = 42,
        [EnumMember]
        [CLSCompliant(false)]
        _4x4Big9 = 43,
        [EnumMember]
        [CLSCompliant(false)]
        _1x2Plus1Data = 100,
        [CLSCompliant(false)]
        [EnumMember]
        _2x2Plus1Data = 101,
        [CLSCompliant(false)]
        [EnumMember]
        _2x3Plus1Data = 102,
        [EnumMember]
        [CLSCompliant(false)]
        _3x4Plus1Data = 103,
        [EnumMember]
        [CLSCompliant(false)]
        _3x4Plus2Data = 104,
        [EnumMember]
        [CLSCompliant(false)]
        _2x1Plus1Data = 120,
        [CLSCompliant(false)]
        [EnumMember]
        _3x2Plus1Data = 121,
        [CLSCompliant(false)]
        [EnumMember]
        _4x3Plus1Data = 122,
        /// <summary>
        /// The group shows the smallest square grid that holds its items (see RenderGroup.Layout).
        /// </summary>
        [EnumMember]
        Auto = 123,
        [EnumMember]
        GridofGrids = 124,
        [EnumMember]
        SingleWithPTZ = 125
    }
}
