/*
 * Video standards as int values; PAL follows NTSC and so takes 1.
 */
namespace DXSharp
{
    public enum VideoStandard : int
    {
        NTSC = 0,
        PAL
    }
}
