using System.IO;
using System.Runtime.InteropServices;

namespace ZalnoLin
{
    /// <summary>
    /// Has no state, and COM clients create it through the ProgId below.
    /// </summary>
    [ProgId("cFileUtil_NET.cFileUtil")]
    public class cFileUtil
    {

        private const string OBJ_MODULE_NAME = "cFileUtil:  ";

        public cFileUtil()
        {
        }

        public bool FileExists(string astrFileName)
        {
            return File.Exists(astrFileName);
        }

        /// <summary>
        /// Deletes the file when it is there; a missing file is no error, so clean-up code can
        /// call this for a file that may never have been written.
        /// </summary>
        public void KillFile(ref string astrFileName)
        {
            if (FileExists(astrFileName))
            {
                File.Delete(astrFileName);
            }
        }

        /// <summary>
        /// An empty name is the current folder: callers pass the folder part of a file name, and
        /// a name with no folder part is written to the current folder.
        /// </summary>
        public bool DirExists(string astrDirName)
        {
            if (astrDirName.Length == 0)
            {
                astrDirName = Directory.GetCurrentDirectory();
            }
            return Directory.Exists(astrDirName);
        }
    }
}
