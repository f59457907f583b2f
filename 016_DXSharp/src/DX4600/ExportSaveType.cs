/*
 * Output container for an export, stored as a 32-bit int with the values 0, 1 or 2.
 */
namespace DXSharp.DX4600
{
    public enum ExportSaveType : int
    {
        EXPORT_NATIVE = 0,
        EXPORT_AVI = 1,
        EXPORT_ASF = 2
    }
}
