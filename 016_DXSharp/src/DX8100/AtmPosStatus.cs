/*
 * Transaction state as a 32-bit int: 1 at the start and 0 at the end.
 */
namespace DXSharp.DX8100
{
    public enum AtmPosStatus : int
    {
        DXSDK_EVENT_ATMPOS_TRANSACTION_START = 1,
        DXSDK_EVENT_ATMPOS_TRANSACTION_END = 0
    }
}
