using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace Syraro
{
    /// <summary>
    /// Writes a minidump of this process (dbghelp's MiniDumpWriteDump) into the temp folder when
    /// the client fails, named Syraro_yyyyMMdd_HHmmss_pid.dmp. It runs inside the crash handlers,
    /// so it never throws: where dbghelp is missing (not Windows) no dump is written.
    /// </summary>
    internal static class MiniDumper
    {
        // MINIDUMP_TYPE: MiniDumpWithDataSegs | MiniDumpWithHandleData | MiniDumpWithThreadInfo
        private const int DumpType = 0x00000001 | 0x00000004 | 0x00001000;

        [DllImport("dbghelp.dll", SetLastError = true)]
        private static extern bool MiniDumpWriteDump(IntPtr hProcess, uint processId, Microsoft.Win32.SafeHandles.SafeFileHandle hFile,
            int dumpType, IntPtr exceptionParam, IntPtr userStreamParam, IntPtr callbackParam);

        /// <summary>
        /// Returns the dump's path, or null when none could be written.
        /// </summary>
        public static string WriteMiniDump()
        {
            string path = null;
            try
            {
                using (Process process = Process.GetCurrentProcess())
                {
                    path = Path.Combine(Path.GetTempPath(), string.Format("Syraro_{0:yyyyMMdd_HHmmss}_{1}.dmp", DateTime.Now, process.Id));
                    bool written;
                    using (FileStream file = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                    {
                        written = MiniDumpWriteDump(process.Handle, (uint)process.Id, file.SafeFileHandle, DumpType, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
                    }
                    if (written)
                        return path;
                }
            }
            catch (Exception)
            {
            }

            try
            {
                if (path != null && File.Exists(path))
                    File.Delete(path);
            }
            catch (Exception)
            {
            }
            return null;
        }
    }
}
