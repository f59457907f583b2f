/*
 * Holds one drive's details as settable properties and turns them into a short display label.
 */
namespace Integral.Common.SystemInfo
{
    public class DriveMapping
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string NetworkPath { get; set; }
        public long FreeSpace { get; set; }
        public DriveTypes DriveType { get; set; }
        public string VolumeName { get; set; }
        public int PartitionCount { get; set; }

        public override string ToString()
        {
            string ret;
            // Network drives show the name plus the network path, and every other type shows the
            // name plus the description, joined by one space; a null part concatenates as empty
            // text.
            if (DriveType == DriveTypes.NetworkDrive)
            {
                ret = Name + " " + NetworkPath;
            }
            else
            {
                ret = Name + " " + Description;
            }
            return ret;
        }
    }
}
