/*
 * Defines drive kinds as int values numbered from zero upward, with Unknown as 0.
 */
namespace Integral.Common.SystemInfo
{
    public enum DriveTypes : int
    {
			Unknown,
			NoRootDirectory,
			RemovableDisk,
			LocalDisk,
			NetworkDrive,
			CompactDisc,
			RAMDisk
    }
}
