using System.IO;

using Integral.Archiving.Contracts;

namespace Integral.Archiving.Utilities
{
    /// <summary>
    /// Describes system drives as the Drive data contract.
    /// </summary>
    public static class SystemDriveInfo
    {
        /// <summary>
        /// The drive whose root holds the given path (for "D:\Archive", drive D:). Label, file
        /// system and sizes are filled only when the drive is ready.
        /// </summary>
        public static Drive GetDrive(string path)
        {
            DriveInfo info = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(path)));

            Drive drive = new Drive();
            drive.Name = info.Name;
            drive.DriveType = ToDriveType(info.DriveType);
            drive.RootFolderPath = info.RootDirectory.FullName;
            drive.IsReady = info.IsReady;
            if (drive.IsReady)
            {
                drive.VolumeLabel = info.VolumeLabel;
                drive.FileSystem = info.DriveFormat;
                drive.TotalSize = info.TotalSize;
                drive.AvailableFreeSpace = info.AvailableFreeSpace;
            }
            return drive;
        }

        /// <summary>
        /// The contract numbers its drive types apart from System.IO.DriveType (which has
        /// NoRootDirectory at 1), so each is mapped by name; a path with no root is UnknownType.
        /// </summary>
        private static Integral.Archiving.Contracts.DriveType ToDriveType(System.IO.DriveType driveType)
        {
            switch (driveType)
            {
                case System.IO.DriveType.Removable: return Integral.Archiving.Contracts.DriveType.Removable;
                case System.IO.DriveType.Fixed: return Integral.Archiving.Contracts.DriveType.Fixed;
                case System.IO.DriveType.Network: return Integral.Archiving.Contracts.DriveType.Network;
                case System.IO.DriveType.CDRom: return Integral.Archiving.Contracts.DriveType.CDRom;
                case System.IO.DriveType.Ram: return Integral.Archiving.Contracts.DriveType.RamDisk;
                default: return Integral.Archiving.Contracts.DriveType.UnknownType;
            }
        }
    }
}
