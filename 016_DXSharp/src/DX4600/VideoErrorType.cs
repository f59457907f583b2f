/*
 * Playback error codes, from PL_ERROR_NODATA at 0 to PL_ERROR_NORESPOND at 3.
 */
namespace DXSharp.DX4600
{
    public enum VideoErrorType : int
    {
        PL_ERROR_NODATA = 0,
        PL_ERROR_ENDDATA,
        PL_ERROR_BEGINDATA,
        PL_ERROR_NORESPOND
    }
}
