// Stand-in for IMAPI2's MsftDiscMaster2: enumerates the drives in DiscDrive.Attached.
using System.Collections;

namespace FileBurner.Interop
{
    public interface MsftDiscMaster2 : IEnumerable
    {
        /// <summary>
        /// True when at least one optical drive is present.
        /// </summary>
        bool IsSupportedEnvironment { get; }
    }

    public class MsftDiscMaster2Class : MsftDiscMaster2
    {
        public bool IsSupportedEnvironment
        {
            get { return DiscDrive.Attached.Count > 0; }
        }

        /// <summary>
        /// Yields the unique id string of each drive.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            foreach (DiscDrive drive in DiscDrive.Attached.ToArray())
            {
                yield return drive.UniqueId;
            }
        }
    }
}
