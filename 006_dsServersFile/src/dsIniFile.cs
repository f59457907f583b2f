/*
 * Wraps the Windows INI profile functions to list a file's section names, write one key's string
 * value and read one key's string value. GetSectionNames stores its result in a field that
 * AllSections exposes, so AllSections is empty until that method has run. After each write or
 * read, the VB Err number and description are copied into fields that LastErrNumber and
 * LastErrString return. Section names are read through the ANSI entry point, and string values
 * through the wide one.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

using vb = Microsoft.VisualBasic;

namespace dsServersFile
{
    internal class dsIniFile
    {
        #region "Declarations"

        /// <summary>
        /// Set from the VB Err object after WriteStringValue or GetStringValue; only GetStringValue
        /// resets both fields before its call.
        /// </summary>
        private int mlLastErr;
        private string msLastErr;

        #endregion

        [DllImport("KERNEL32", EntryPoint = "WritePrivateProfileStringA", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        private static extern int WritePrivateProfileString([MarshalAs(UnmanagedType.VBByRefStr)]ref string lpApplicationName, [MarshalAs(UnmanagedType.VBByRefStr)]ref string lpKeyName, [MarshalAs(UnmanagedType.VBByRefStr)]ref string lpString, [MarshalAs(UnmanagedType.VBByRefStr)]ref string lpFileName);

        [DllImport("KERNEL32", EntryPoint = "GetPrivateProfileSectionNamesA", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        private static extern int GetPrivateProfileSectionNames([MarshalAs(UnmanagedType.VBByRefStr)]ref string lpReturnBuffer, int nSize, [MarshalAs(UnmanagedType.VBByRefStr)]ref string lpName);

        /// <summary>
        /// Unlike the other imports, this one binds the wide entry point, so nSize counts UTF-16
        /// characters.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileStringW", CharSet = CharSet.Unicode, SetLastError = true, ExactSpelling = true)]
        private static extern int GetPrivateProfileString([MarshalAs(UnmanagedType.VBByRefStr)]ref string lpApplicationName, [MarshalAs(UnmanagedType.VBByRefStr)]ref string lpKeyName, [MarshalAs(UnmanagedType.VBByRefStr)]ref string lpDefault, [MarshalAs(UnmanagedType.VBByRefStr)]ref string lpReturnedString, int nSize, [MarshalAs(UnmanagedType.VBByRefStr)]ref string lpFileName);

        [DllImport("KERNEL32", EntryPoint = "GetPrivateProfileIntA", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        private static extern int GetPrivateProfileInt([MarshalAs(UnmanagedType.VBByRefStr)]ref string lpApplicationName, [MarshalAs(UnmanagedType.VBByRefStr)]ref string lpKeyName, int nDefault, [MarshalAs(UnmanagedType.VBByRefStr)]ref string lpFileName);

        [DllImport("KERNEL32", EntryPoint = "GetModuleFileNameA", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        private static extern int GetModuleFileName(int hModule, [MarshalAs(UnmanagedType.VBByRefStr)]ref string lpFileName, int nSize);

        #region "Read/Write functions"

        public string AllSections
        {
            get
            {
                return msAllSections;
            }
        }

        /// <summary>
        /// Filled only by GetSectionNames, which first resets it to empty.
        /// </summary>
        private string msAllSections;

        public int LastErrNumber
        {
            get
            {
                return mlLastErr;
            }
        }

        public string LastErrString
        {
            get
            {
                return msLastErr;
            }
        }

        /// <summary>
        /// Names come back separated by null characters. The Win32 call returns size minus two when
        /// the buffer is too small, which drives the grow-and-retry loop.
        /// </summary>
        public bool GetSectionNames(ref string INIFileName)
        {
            //Get all of the section names
            msAllSections = "";

            bool functionReturnValue = false;
            int Length = 1024;
            //given buffer (LPSECTIONSTR)
            //holds all of the section names for the given file

            string Buffer;
            //intially, try to get the sections.
            //the target buffer is going to be
            //checked against the return in order
            //to see if we have retrieved all of the
            //information.
            while (true)
            {
                Buffer = vb.Strings.Space(Length);
                // Length is reused: it goes in as the buffer size and comes back as the count of
                // characters written.
                Length = GetPrivateProfileSectionNames(ref Buffer, Length, ref INIFileName);
                // Zero means no sections or no readable file; the result is empty and the method
                // returns false.
                if (Length == 0)
                {
                    Buffer = "";
                    break;
                }
                // A 1024-space buffer that returns 1022 is treated as truncated, so the loop
                // retries with 2048.
                if (Length == (Strings.Len(Buffer) - 2))
                {
                    Length = Length * 2;
                }
                else
                {
                    // The count includes the null after the last name; for "A\0B\0" the count is 4
                    // and Left keeps 3 characters, "A\0B", dropping that trailing separator.
                    Buffer = Strings.Left(Buffer, (Length - 1));
                    break;
                }
            }

            msAllSections = Buffer;
            // return the names
            if (Buffer != "")
                functionReturnValue = true;
            return functionReturnValue;
        }

        public bool WriteStringValue(ref string INIFileName, ref string Section, ref string Key, ref string Value)
        {
            // Clears any pending VB error so the Err values captured below reflect only this call.
            ProjectData.ClearProjectError();
            int ret = default(int);
            bool functionReturnValue = false;
            try
            {
                ret = WritePrivateProfileString(ref Section, ref Key, ref Value, ref INIFileName);
                functionReturnValue = ret == 0;

                mlLastErr = Information.Err().Number;
                msLastErr = Information.Err().Description;

            }
            catch (Exception ex)
            {
                // Routes the exception into the VB Err object so the two lines after it can read
                // its number and description, then clears it.
                ProjectData.SetProjectError(ex);
                functionReturnValue = ret == 0;
                mlLastErr = Information.Err().Number;
                msLastErr = Information.Err().Description;
                ProjectData.ClearProjectError();
            }
            return functionReturnValue;
        }

        public string GetStringValue(ref string INIFileName, ref string Section, ref string Key)
        {
            mlLastErr = 0;
            msLastErr = "";

            // The 128-null buffer matches the size passed to the API, so longer values come back
            // cut short.
            string returned_string = new string((char)0, 128);
            string defaultValue = "";

            // An empty default makes a missing key and an empty value give the same result.
            int nc = GetPrivateProfileString(ref Section, ref Key, ref defaultValue, ref returned_string, 128, ref INIFileName);
            if (nc != 0)
            {
                // nc excludes the terminating null, so Left keeps exactly the value's characters.
                returned_string = Strings.Left(returned_string, nc);
            }
            else
            {
                returned_string = "";
            }

            // These come from the VB Err object, so they stay 0 and empty unless a VB-level error
            // is pending.
            mlLastErr = Information.Err().Number;
            msLastErr = Information.Err().Description;

            return returned_string;
        }

        #endregion
    }
}
