/*
 * Shared helper class exposed to COM under a ProgId that wraps a few Win32 calls. It turns system
 * error codes into message text through FormatMessage, reads registry values through
 * Registry.GetValue, and starts or waits on other processes. LaunchAppAndWait creates a process
 * through modGlobals.CreateProcessBynum and hands the returned handles to WaitForTerm. WaitForTerm
 * pumps the Windows Forms message loop until the process ends, then closes both handles.
 * WaitForAppTermination instead opens an existing process by id and blocks without pumping
 * messages. The class keeps no instance fields, so one shared instance can serve every caller.
 */
using System;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;using Microsoft.Win32;
using ADODB;
using Runtime = System.Runtime;

namespace dsServersFile
{
    /// <summary>
    /// COM clients create this class by this ProgId string, so it must stay as registered.
    /// </summary>
    [Runtime.InteropServices.ProgId( "dsSharedBase_NET.dsSharedBase" )]
    [OptionText]
    public class dsSharedBase
	{
        public dsSharedBase()
            {
            }
        
        // This module contains classes and procedures for general use 
        // throughout the applications. This module requires no
        // human interface.


        // Global Constants...

        private const string OBJ_MODULE_NAME = "Fabrikam Function Library:zcFabrikamSharedBase";
        private const int ERROR_SEVERITY_SUCCESS = 0;
        /// <summary>
        /// Flag telling FormatMessage to look the message id up in the system message table;
        /// MessageText passes it alone, with language id 0 and no argument array.
        /// </summary>
        private const short FORMAT_MESSAGE_FROM_SYSTEM = 0x1000;
        /// <summary>
        /// Return codes of the Win32 GetDriveType call, from 0 (type cannot be determined) through
        /// 6 (RAM disk).
        /// </summary>
        private const short asiDRIVE_NOT_IDENTIFIABLE = 0;
        private const short asiDRIVE_DOES_NOT_EXIST = 1;
        private const short DRIVE_REMOVABLE = 2;
        private const short DRIVE_FIXED = 3;
        private const short DRIVE_REMOTE = 4;
        private const short DRIVE_CDROM = 5;
        private const short DRIVE_RAMDISK = 6;

        // KERNEL32.DLL...
        [Runtime.InteropServices.DllImport("KERNEL32", EntryPoint = "Sleep", CharSet = Runtime.InteropServices.CharSet.Ansi)]
        static extern void Sleep(int dwMilliseconds);
        // ========================================================================

        // ADVAPI32.DLL
        [Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "GetUserNameA", CharSet=Runtime.InteropServices.CharSet.Ansi)]
        private static extern int TSB_API_GetWinUserName([Runtime.InteropServices.MarshalAs(Runtime.InteropServices.UnmanagedType.VBByRefStr)] ref string lpBuffer, ref int nSize);

        // KERNEL32.DLL 
        [Runtime.InteropServices.DllImport("KERNEL32", EntryPoint = "FormatMessageA", CharSet = Runtime.InteropServices.CharSet.Ansi)]
        private static extern int FormatMessage(int dwFlags, ref int lpSource, int dwMessageId, int dwLanguageId, [Runtime.InteropServices.MarshalAs(Runtime.InteropServices.UnmanagedType.VBByRefStr)] ref string lpBuffer, int nSize, ref  object Arguments);

        /// <summary>
        /// VBByRefStr passes the root path as a writable ANSI buffer; the result is one of the
        /// drive codes above.
        /// </summary>
        [Runtime.InteropServices.DllImport("KERNEL32", EntryPoint = "GetDriveTypeA", CharSet = Runtime.InteropServices.CharSet.Ansi)]
        private static extern int GetDriveType([Runtime.InteropServices.MarshalAs(Runtime.InteropServices.UnmanagedType.VBByRefStr)] ref string nDrive);
        
        
        // Global Declarations...

        public string MessageText(ref int alngErrNumber)
        {
            int lngRet;
            string functionReturnValue = null;
            
            // create some temporary buffer space
            string strErrMsg = Strings.Space(256);
            // FormatMessage writes into the 256-space buffer passed by ref, and the 256 given as
            // nSize has to match that buffer length.
            int lngSource = 0;
            object objArguments = 0;


            // Ask os to give us a description of the error...
            lngRet = FormatMessage(FORMAT_MESSAGE_FROM_SYSTEM, ref lngSource, alngErrNumber, 0, ref strErrMsg, 256, ref objArguments);
            
            // FormatMessage returns the number of characters written, so Left keeps just the
            // message and drops the unused trailing spaces; 0 means no system text exists for the
            // code.
            if (lngRet > 0)
                functionReturnValue = Strings.Left(strErrMsg, lngRet);
            else
                functionReturnValue = "Error not found.";
            return functionReturnValue;
        }
        
        
       /// <summary>
       /// Reads a registry value by full key path such as HKEY_CURRENT_USER\Software\App; a leading
       /// backslash is stripped first, so \HKEY_CURRENT_USER\Software\App reads the same key.
       /// Registry.GetValue returns argDefaultValue when the value name is missing and null when
       /// the key itself is missing.
       /// </summary>
       public object GetSysParm(ref string argStrRegistryPath, ref string argStrParmName, [Runtime.InteropServices.Optional, Runtime.InteropServices.DefaultParameterValue( null)] ref object argDefaultValue)
        {
            
            object vValue =  null;

            // Compares just the first character with a backslash; an empty path gives an empty
            // Left and takes the else branch.
            if (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(Strings.Left( argStrRegistryPath, 1), @"\", 
                                     true) == 0)
            {
                // Right with Len - 1 drops only the first character: a 20-character path yields
                // its last 19.
                vValue = Registry.GetValue(Strings.Right(argStrRegistryPath, checked(Strings.Len(argStrRegistryPath) - 1)), argStrParmName, argDefaultValue);
            }
            else
            {
                vValue = Registry.GetValue(argStrRegistryPath, argStrParmName, argDefaultValue);
            }
            
            return vValue;
        }
        
       
        public bool ReadDB(ref Object gdbaData, ref string sSQL, ref Object vResult, ref Object vColumnNames, ref short iReturnRows, ref short iReturnCols, [Runtime.InteropServices.Optional, Runtime.InteropServices.DefaultParameterValue( null)] ref Object vSort)
        {
            
            return false;
        }
        
        public object LoadArray(ref object argXArray, [Runtime.InteropServices.Optional, Runtime.InteropServices.DefaultParameterValue( null)] object argDB, [Runtime.InteropServices.Optional, Runtime.InteropServices.DefaultParameterValue( "")] string argStrSQLString, [Runtime.InteropServices.Optional, Runtime.InteropServices.DefaultParameterValue( null)] ref Recordset argDAORstToLoad)
        {
            
            return null;
        }
        
        public object DLookup(object argDatabase, string argStrFieldToReturn, string argStrTableName, string argStrWhereCriteria)
        {
            return null;
        }
        
        /// <summary>
        /// Blocks the calling thread until the process with the given id exits; if OpenProcess
        /// returns 0 it returns at once. Unlike WaitForTerm it pumps no messages, so a UI thread
        /// calling it stops repainting during the wait.
        /// </summary>
        public void WaitForAppTermination(ref object llngProcessID)
        {
            object hwdProcessThis;
            
            
            // Only SYNCHRONIZE access is requested, which is enough to wait on the handle; the id
            // is converted from object, so a non-numeric value throws.
            hwdProcessThis = modGlobals.OpenProcess(modGlobals.SYNCHRONIZE, 0, 
                                                    Conversions.ToInteger(llngProcessID));
            
            checked
            {
                // hwdProcessThis holds a boxed int, so this late-bound compare against 0 decides
                // whether OpenProcess returned a handle.
                if (Operators.ConditionalCompareObjectNotEqual(hwdProcessThis, 0, true))
                {
                    modGlobals.WaitForSingleObject(Conversions.ToInteger(hwdProcessThis), modGlobals.INFINITE);
                    // Closes the handle after the wait, so each successful open is paired with one
                    // close.
                    modGlobals.CloseHandle(Conversions.ToInteger(hwdProcessThis));
                }
            }
        }
        
        /// <summary>
        /// Runs a command line and returns true only after the started process has exited; false
        /// means CreateProcess failed and nothing was started.
        /// </summary>
        public bool LaunchAppAndWait(string astrCommandLine)
        {
            modGlobals.PROCESS_INFORMATION pinfo;
            modGlobals.STARTUPINFO sinfo = new modGlobals.STARTUPINFO();
            string lpNull = null;
            int lngCreateOK;
            bool functionReturnValue = false;
            // CreateProcess reads the structure size from cb, so it has to be set before the call.
            sinfo.cb = Strings.Len( sinfo);
            sinfo.lpReserved = null;
            sinfo.lpDesktop = null;
            sinfo.lpTitle = null;
            // dwFlags 0 tells CreateProcess to ignore the window position, size and show fields,
            // leaving their defaults.
            sinfo.dwFlags = 0;
            object lpEnvironment = 0;
            // Initialize in case app can not be found
            pinfo.hProcess = 0;
            pinfo.hThread = 0;
            pinfo.dwProcessId = 0;
            pinfo.dwThreadId = 0;
            string strCurDir = null;
                        
            // A null application name makes CreateProcess take the program from the first token of
            // the command line. The -1 is a nonzero inherit-handles flag, and a null directory
            // starts the child in the caller's current directory.
            lngCreateOK = modGlobals.CreateProcessBynum(ref lpNull, ref astrCommandLine, 0, 0, -1, modGlobals.NORMAL_PRIORITY_CLASS, ref lpEnvironment, ref strCurDir, ref sinfo, ref pinfo);

            // Nonzero means success; pinfo then holds process and thread handles that WaitForTerm
            // closes.
            if (lngCreateOK != 0)
            {
                WaitForTerm(ref pinfo);
                functionReturnValue = true;
            }
            else
            {
                functionReturnValue = false;
            }
            return functionReturnValue;
        }
        
        /// <summary>
        /// Waits until the child is idle for input, then closes its thread handle. It then polls
        /// the process handle with a zero timeout, calling DoEvents between polls so the caller's
        /// forms keep handling messages. Once the wait returns anything other than WAIT_TIMEOUT, it
        /// closes the process handle.
        /// </summary>
        private void WaitForTerm(ref modGlobals.PROCESS_INFORMATION pinfo)
        {
            modGlobals.WaitForInputIdle(pinfo.hProcess, -1);

            /* Close the hThread handle that was returned by the CreateProcess function */
            modGlobals.CloseHandle(pinfo.hThread);
            /* Check the return status of the process handle until it finishes */
            /* When it finishes, close the handle and exit */
            while ((modGlobals.WaitForSingleObject(pinfo.hProcess, 0) == modGlobals.WAIT_TIMEOUT))
            {
                System.Windows.Forms.Application.DoEvents();
            }
            modGlobals.CloseHandle(pinfo.hProcess);
        }
     }
}
