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
    }
}
