/*
 * Final status of an export: success, a general failure, or a failure because the disk filled.
 */
namespace ObraNia.Sources
{
    public enum ExportCompleteStatus
    {
        ExportSuccess = 1,
        ExportFailed = 2,
        ExportFailedDiskFull = 3
    }
}
