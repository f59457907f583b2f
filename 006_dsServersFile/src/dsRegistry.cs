/*
 * Reads values and name lists from the Windows registry: one method uses VB's GetSetting, and the
 * rest call ANSI ADVAPI32 functions on raw integer key handles. GetRegistryValueFromPath passes a
 * text path to zPriv_GetKeyAndValueFromPath, which picks a root key by name, opens each subkey in
 * turn and hands back the last handle along with the value name. GetRegistryValue then reads that
 * value, and GetRegistryValueFromPath closes the handle. GetRegistryKeys and GetRegistryValues
 * take a handle the caller already holds and return that key's subkey names or value names, joined
 * with semicolons.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace dsServersFile
{
    internal partial class dsRegistry
    {
        #region 'Constants'
        /// <summary>
        /// From this group, APPLICATION_ERROR_MASK is used as a test on API return codes and
        /// STANDARD_RIGHTS_READ in the access mask for opening keys.
        /// </summary>
        private const int READ_CONTROL = 0x20000;
        private const int SYNCHRONIZE = 0x100000;
        private const int STANDARD_RIGHTS_READ = 0x20000;
        private const int APPLICATION_ERROR_MASK = 0x20000000;
        private const int ERROR_SEVERITY_SUCCESS = 0x0;
        private const int ERROR_MORE_DATA = 234;

        /// <summary>
        /// Predefined root key handles held as signed ints. zPriv_GetKeyAndValueFromPath picks one
        /// by matching the root name at the start of a path.
        /// </summary>
        private const int HKEY_CLASSES_ROOT = -2147483648;
        private const int HKEY_CURRENT_USER = -2147483647;
        private const int HKEY_LOCAL_MACHINE = -2147483646;
        private const int HKEY_USERS = -2147483645;
        private const int HKEY_CURRENT_CONFIG = -2147483643;
        private const int HKEY_DYN_DATA = -2147483642;

        /// <summary>
        /// Access bits that zPriv_GetKeyAndValueFromPath ORs with STANDARD_RIGHTS_READ to form the
        /// mask for each subkey it opens.
        /// </summary>
        private const int KEY_QUERY_VALUE = 0x1;
        private const int KEY_ENUMERATE_SUB_KEYS = 0x8;
        private const int KEY_NOTIFY = 0x10;
        private const bool KEY_READ = true;
        #endregion

        #region 'Constants for value types'
        /// <summary>
        /// GetRegistryValue compares the type code returned by RegQueryValueEx against these values
        /// to choose how to read the data.
        /// </summary>
        private const short REG_NONE = 0; // No value type
        private const short REG_SZ = 1; // Unicode nul terminated string
        private const short REG_EXPAND_SZ = 2; // Unicode nul terminated string w/enviornment var
        private const short REG_BINARY = 3; // Free form binary
        private const short REG_DWORD = 4; // 32-bit number
        /// <summary>
        /// Shares the value 4 with REG_DWORD, so the switch in GetRegistryValue can only carry one
        /// case label for it.
        /// </summary>
        private const short REG_DWORD_LITTLE_ENDIAN = 4; // 32-bit number (same as REG_DWORD)
        private const short REG_DWORD_BIG_ENDIAN = 5; // 32-bit number
        private const short REG_LINK = 6; // Symbolic Link (unicode)
        private const short REG_MULTI_SZ = 7; // Multiple Unicode strings
        private const short REG_RESOURCE_LIST = 8; // Resource list in the resource map
        private const short REG_FULL_RESOURCE_DESCRIPTOR = 9; // Resource list in the hardware description
        private const short REG_RESOURCE_REQUIREMENTS_LIST = 10;
        private const short REG_INVALID_ACCESS_CODE = 12;
        private const short REG_MISSING_VALUE = 18;
        #endregion

        #region 'API structures'
        /// <summary>
        /// Receives a last-write time from the query and enumeration calls; the methods pass it
        /// only to fill the signature and never read it.
        /// </summary>
        private struct FILETIME
        {
            public int dwLowDateTime;
            public int dwHightDateTime;
        }
        #endregion

        #region 'API calls'
        /// <summary>
        /// These bind the ANSI "A" entry points. VBByRefStr lets the API write back into the .NET
        /// string, so each buffer must be filled with spaces to its full size before the call.
        /// </summary>
        [DllImport("ADVAPI32", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "RegCloseKey")]
        private static extern int asi_apiRegCloseKey(int hKey);
        [DllImport("ADVAPI32", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "RegEnumKeyExA")]
        private static extern int asi_apiRegEnumKeyEx(int hKey, int iSubkey, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpszName,ref int lpcchName, int lpdwReserved,[MarshalAs(UnmanagedType.VBByRefStr)] ref string lpszClass, ref int lpcchClass,ref FILETIME lpftLastWrite);
        [DllImport("ADVAPI32", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "RegEnumValueA")]
        private static extern int asi_apiRegEnumValue(int hKey, int iValue,[MarshalAs(UnmanagedType.VBByRefStr)] ref string lpszValue, ref int lpcchValue, int lpdwReserved, ref int lpdwType, ref object lpbData, ref int lpcbData);
        [DllImport("ADVAPI32", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "RegOpenKeyExA")]
        private static extern int asi_apiRegOpenKeyEx(int hKey, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpszSubKey, int dwReserved, int samDesired, ref int phkResult);
        [DllImport("ADVAPI32", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "RegQueryInfoKeyA")]
        private static extern int asi_apiRegQueryInfoKey(int hKey, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpszClass, ref int lpcchClass, int lpdwReserved, ref int lpcSubKeys, ref int lpcchMaxSubkey, ref int lpcchMaxClass, ref int lpcValeus, ref int lpcchMaxValueName, ref int lpcbMaxValueData, ref int lpcbSecurityDescriptor, ref FILETIME lpftLastWriteTime);
        [DllImport("ADVAPI32", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "RegQueryValueExA")]
        private static extern int asi_apiRegQueryValueEx(int hKey, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpszValueName, int lpdwReserved, ref int lpdwType, ref object lpbData, ref int lpcbData);
        [DllImport("ADVAPI32", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true, EntryPoint = "RegQueryValueExA")]
        private static extern int asi_apiRegQueryValueExString(int hKey, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpszValueName, int lpdwReserved, ref int lpdwType, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpbData, ref int lpcbData);

        /// <summary>
        /// RegSetValueExA is bound twice here: one binding passes the data as a string buffer, the
        /// other as a reference to an int. cbData gives the byte count in both.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "RegSetValueExA", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        private static extern int TSB_API_RegSetValueExString(int lngHKey, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpValueName, int Reserved, int dwType, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpValue, int cbData);

        [DllImport("advapi32.dll", EntryPoint = "RegSetValueExA", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        private static extern int TSB_API_RegSetValueExLong(int lngHKey, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpValueName, int Reserved, int dwType, ref int lpValue, int cbData);

        [DllImport("advapi32.dll", EntryPoint = "RegCreateKeyExA", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        private static extern int TSB_API_RegCreateKeyEx(int lngHKey, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpSubKey, int Reserved, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpClass, int dwOptions, int samDesired, int lpSecurityAttributes, ref int phkResult, ref int lpdwDisposition);

        [DllImport("advapi32.dll", EntryPoint = "RegCloseKey", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        private static extern int TSB_API_RegCloseKey(int lngHKey);
        #endregion
        #region 'Methods'

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public object GetRegistryValueASI(ref string argApp, ref string argSection, ref string argKey)
        {
            // Resets the VB Err state so that any error read in the catch block comes from this
            // call only.
            ProjectData.ClearProjectError();
            object resultStr = default;
            try
            {
                // GetSetting returns "" when the setting is missing. The string it reads is
                // copied into resultStr.
                string tmpStr = Interaction.GetSetting(argApp, argSection, argKey, "");
                resultStr = tmpStr;
            }
            catch (Exception exc)
            {
                // Loads the exception into Err so that the Number and Description read on the next
                // line describe it.
                ProjectData.SetProjectError(exc);
                // Raise throws again with this method's source text, so the error leaves the
                // method here.
                Information.Err().Raise(Information.Err().Number, "VB9001REG:cAsiRegistry GetRegistryValue Method", Information.Err().Description, null, null);
                Interaction.MsgBox(Information.Err().Description, MsgBoxStyle.OkOnly);
                ProjectData.ClearProjectError();
            }
            return resultStr;
        }

        public string GetRegistryKeys(int hKey)
        {
            int iSubKeys = default;
            int iClassLen;
            int iValues = default;
            int iValueLen = default;
            int iValueDataLen = default;
            int iExtra = default;
            FILETIME sFileTime = default;
            string resultStr;
            int iReturn; int iSKIndex = default;
            int iKeyLen = default;
            string tmpStr = "";
            string strSubKey;
            string strClass;

            // A 256-character class buffer; iClassLen tells the API how big it is.
            strClass = Strings.Space(256);
            iClassLen = Strings.Len(strClass);
            // By RegQueryInfoKey's parameter order, iSubKeys gets the subkey count, iValueDataLen
            // gets the longest subkey name length and iValueLen gets the longest class length.
            // iKeyLen and iClassLen are reset inside the loop, and the return code is discarded.
            _ = asi_apiRegQueryInfoKey(hKey, ref strClass, ref iClassLen, 0, ref iSubKeys, ref iValueDataLen, ref iValueLen, ref iValues, ref iExtra, ref iKeyLen, ref iClassLen, ref sFileTime);
            int lastIndex = checked(iSubKeys - 1);
            int firstIndex = 0;
            // When a key has no subkeys, lastIndex is -1, so the loop does not run and the method
            // returns "".
            for (iSKIndex = firstIndex; iSKIndex <= lastIndex; iSKIndex = checked(iSKIndex + 1))
            {
                // The name buffer is as wide as the longest subkey name, and the count passed adds
                // 1 for the terminator.
                strClass = Strings.Space(iValueDataLen);
                iKeyLen = checked(Strings.Len(strClass) + 1);
                strSubKey = Strings.Space(iValueLen);
                iClassLen = checked(Strings.Len(strSubKey) + 1);
                // The subkey name is written into strClass and its class into strSubKey, the
                // reverse of what the variable names suggest.
                iReturn = asi_apiRegEnumKeyEx(hKey, iSKIndex, ref strClass, ref iKeyLen, 0, ref strSubKey, ref iClassLen, ref sFileTime);
                // Only the APPLICATION_ERROR_MASK bit of the return code is tested to decide
                // success.
                if ((iReturn & APPLICATION_ERROR_MASK) == 0)
                {
                    // On return, iKeyLen holds the number of characters copied. For example, in a
                    // 12-space buffer holding "Run", iKeyLen is 3 and Left gives "Run".
                    strClass = Strings.Left(strClass, iKeyLen);
                    // Every name is followed by ";", so two subkeys give "Run;Once;".
                    tmpStr += strClass + ";";
                }
                else
                {
                    // When a call fails, the loop stops and the names gathered so far are
                    // returned.
                    Debugger.Break();
                    break;
                }
            }
            resultStr = tmpStr;
            return resultStr;
        }

        public string GetRegistryValues(int hKey)
        {
            int iClassLen;
            int iValues = default;
            int iSubKeys = default;
            int iValueDataLen = default;
            int iValueLen = default;
            int reserved = default;
            int dataSize = default;
            FILETIME sFileTime = default;
            string resultStr;
            int iReturn; int iVLIndex = default;
            int iDataLen;
            string tmpStr = "";
            string strName;
            string strClass;

            strClass = Strings.Space(256);
            iClassLen = Strings.Len(strClass);
            // By parameter order, iValues gets the value count and iValueDataLen gets the longest
            // value name length. iClassLen and reserved receive other fields that the loop does
            // not use.
            iReturn = asi_apiRegQueryInfoKey(hKey, ref strClass, ref iClassLen, 0, ref iSubKeys, ref iValueLen, ref reserved, ref iValues, ref iValueDataLen, ref iClassLen, ref reserved, ref sFileTime);
            if ((iReturn & APPLICATION_ERROR_MASK) == 0)
            {
                int lastIndex = checked(iValues - 1);
                int firstIndex = 0;
                for (iVLIndex = firstIndex; iVLIndex <= lastIndex; iVLIndex = checked(iVLIndex + 1))
                {
                    // The buffer is sized to the longest value name, plus 1 in the count for the
                    // terminator.
                    strName = Strings.Space(iValueDataLen);
                    iDataLen = checked(Strings.Len(strName) + 1);
                    object valueData = 0;
                    // Only the name is wanted. The type and data outputs are passed just to fill
                    // the call, and dataSize stays 0 from its default.
                    iReturn = asi_apiRegEnumValue(hKey, iVLIndex, ref strName, ref iDataLen, 0, ref reserved, ref valueData, ref dataSize);
                    if ((iReturn & APPLICATION_ERROR_MASK) == 0)
                    {
                        // The returned count trims the space-padded buffer to the real name, just
                        // as GetRegistryKeys does.
                        strName = Strings.Left(strName, iDataLen);
                        tmpStr += strName + ";";
                    }
                    else
                    {
                        Debugger.Break();
                        break;
                    }
                }
            }
            else
            {
                // When the key info cannot be read, no names are listed and "" is returned.
                Debugger.Break();
            }
            resultStr = tmpStr;
            return resultStr;
        }

        public object GetRegistryValue(int hKey, string strValue)
        {
            int valueSize = default; int retVal = default;
            int valuetype = default;
            int iReg_DWORD = default;
            // Any type the switch does not set a result for (binary, multi-string, link, resource
            // types, big-endian DWORD) returns this text.
            object resultStr = "<Binary Data>";
            string tmpStr; object argValue = 0;
            // The first query passes a size of zero, so it can come back with ERROR_MORE_DATA
            // while still filling in valuetype and the needed valueSize.
            retVal = asi_apiRegQueryValueEx(hKey, ref strValue, 0, ref valuetype, ref argValue, ref valueSize);
            // ERROR_MORE_DATA is mapped to 0 so that it counts as success; any other nonzero code
            // goes to the else branch.
            int tmp = retVal == ERROR_MORE_DATA ? 0 : retVal;
            if (tmp == 0)
            {
                switch (valuetype)
                {
                    case REG_NONE:
                        {
                            resultStr = "REG_NONE";
                            break;
                        }

                    case REG_SZ:
                    case REG_EXPAND_SZ:
                        {
                            // value is a string
                            tmpStr = Strings.Space(valueSize);
                            // The string is read again into a space buffer of the size learned
                            // from the first call.
                            retVal = asi_apiRegQueryValueExString(hKey, ref strValue, 0, ref valuetype, ref tmpStr, ref valueSize);
                            argValue = tmpStr;
                            tmpStr = Conversions.ToString(argValue);
                            // Drops one trailing NUL if present. For example, "abc" stored with
                            // its terminator has size 4; the buffer reads "abc\0" and becomes
                            // "abc".
                            if (Operators.CompareString(Strings.Right(tmpStr, 1), "\0", true) == 0)
                            {
                                // Remove the null terminated character
                                tmpStr = Strings.Left(tmpStr, checked(Strings.Len(tmpStr) - 1));
                            }
                            resultStr = tmpStr;
                            break;
                        }

                    case REG_BINARY:
                        {
                            break;
                        }

                    case REG_DWORD:
                        {
                            // value is a 4-byte integer
                            argValue = iReg_DWORD;
                            // Reads the DWORD with the size from the first query and converts the
                            // returned object to an int.
                            retVal = asi_apiRegQueryValueEx(hKey, ref strValue, 0, ref valuetype, ref argValue, ref valueSize);
                            iReg_DWORD = Conversions.ToInteger(argValue);
                            resultStr = iReg_DWORD;
                            break;
                        }

                    case REG_DWORD_BIG_ENDIAN:
                        {
                            break;
                        }

                    case REG_LINK:
                        {
                            break;
                        }

                    case REG_MULTI_SZ:
                        {
                            break;
                        }

                    case REG_RESOURCE_LIST:
                        {
                            break;
                        }

                    case REG_FULL_RESOURCE_DESCRIPTOR:
                        {
                            break;
                        }

                    case REG_RESOURCE_REQUIREMENTS_LIST:
                        {
                            break;
                        }

                    // These two codes are matched only by their constant values and returned by
                    // name as text.
                    case REG_INVALID_ACCESS_CODE:
                        {
                            resultStr = "REG_INVALID_ACCESS_CODE";
                            break;
                        }

                    case REG_MISSING_VALUE:
                        {
                            resultStr = "REG_MISSING_VALUE";
                            break;
                        }

                    // A type code with no case returns "General Error" instead of "<Binary Data>".
                    default:
                        {
                            resultStr = "General Error";
                            break;
                        }
                }
            }
            else
            {
                // When the first query fails, the method returns "<Binary Data>".
                Debugger.Break();
            }
            return resultStr;
        }

        /// <summary>
        /// Returns null when the path cannot be resolved to an open key. Otherwise it closes the
        /// handle after reading the value.
        /// </summary>
        public object GetRegistryValueFromPath(ref object strPath)
        {
            object resultStr = default;
            int key = default;
            string value = default;
            // A null return from the helper means key and value were filled in; any other return
            // is an error message.
            if (zPriv_GetKeyAndValueFromPath(Conversions.ToString(strPath), ref key, ref value) == null)
            {
                resultStr = GetRegistryValue(key, value);
                _ = asi_apiRegCloseKey(key);
            }
            return resultStr;
        }

        /// <summary>
        /// Returns null on success, with hKey set to the deepest opened key and strValue set to the
        /// value name. Otherwise it returns an error text.
        /// </summary>
        private object zPriv_GetKeyAndValueFromPath(string strPath, ref int hKey, ref string strValue)
        {
            int iKey = default;
            object resultStr = default;
            int i;

            // get the value
            var lastIndex = Strings.Len(strPath);
            int firstIndex = 1;
            // Scans from the end for the last backslash. Text after it is the value name, and
            // strPath keeps everything up to and including that backslash.
            for (i = lastIndex; i >= firstIndex; i = checked(i - 1))
            {
                if (Operators.CompareString(Strings.Mid(strPath, i, 1), @"\", true) == 0)
                {
                    // With "\HKEY_CURRENT_USER\Software\App\Name", strValue becomes "Name" and
                    // strPath becomes "\HKEY_CURRENT_USER\Software\App\".
                    strValue = Strings.Mid(strPath, checked(i + 1));
                    strPath = Strings.Left(strPath, i);
                    break;
                }
            }

            // Starting at 2 skips the first character of the path, which in the example is the
            // leading backslash.
            var pos = 2;
            var next = Strings.InStr(pos, strPath, @"\", CompareMethod.Text);
            string key;

            // In the example, next is 19, so Mid(strPath, 2, 17) gives "HKEY_CURRENT_USER". If no
            // backslash follows, next is 0 and the negative length makes Mid throw.
            key = Strings.Mid(strPath, pos, checked(next - pos));
            // The third argument, true, makes each root name match regardless of case.
            if (Operators.CompareString(key, "HKEY_CLASSES_ROOT", true) == 0)
            {
                // Classes root
                hKey = HKEY_CLASSES_ROOT;
            }
            else if (Operators.CompareString(key, "HKEY_CURRENT_USER", true) == 0)
            {
                hKey = HKEY_CURRENT_USER;
            }
            else if (Operators.CompareString(key, "HKEY_LOCAL_MACHINE", true) == 0)
            {
                hKey = HKEY_LOCAL_MACHINE;
            }
            else if (Operators.CompareString(key, "HKEY_USERS", true) == 0)
            {
                hKey = HKEY_USERS;
            }
            else if (Operators.CompareString(key, "HKEY_CURRENT_CONFIG", true) == 0)
            {
                hKey = HKEY_CURRENT_CONFIG;
            }
            else if (Operators.CompareString(key, "HKEY_DYN_DATA", true) == 0)
            {
                hKey = HKEY_DYN_DATA;
            }
            else
            {
                // We decoded an invalid key
                resultStr = "Unable to determine registry key";
                // No handle has been opened yet, so nothing needs to be closed on this path.
                return resultStr;
            }
            // Each segment between backslashes is one subkey. The trailing backslash kept in
            // strPath lets the last segment ("App") be found before InStr returns 0 and ends the
            // loop.
            pos = checked(next + 1);
            next = Strings.InStr(pos, strPath, @"\", CompareMethod.Text);
            while (next != 0)
            {
                // Get the next key name
                var strSubKey = Strings.Mid(strPath, pos, checked(next - pos));
                // The access mask asks only for read rights. Each segment is opened relative to the
                // last key that opened.
                int ret = asi_apiRegOpenKeyEx(hKey, ref strSubKey, 0, STANDARD_RIGHTS_READ | KEY_QUERY_VALUE | KEY_ENUMERATE_SUB_KEYS | KEY_NOTIFY, ref iKey);
                // On success, the parent handle is closed and replaced by the child, so only one
                // handle stays open at a time; the first close is called on the root constant.
                if (ret == 0)
                {
                    // Close the older registry key
                    _ = asi_apiRegCloseKey(hKey);
                    // Assign the new registry key
                    hKey = iKey;
                }
                else
                {
                    // The current handle is closed before the error text is returned, so the
                    // caller has nothing to close.
                    Debugger.Break();
                    _ = asi_apiRegCloseKey(hKey);
                    resultStr = "Unable to open registry key";
                    return resultStr;
                }
                pos = checked(next + 1);
                next = Strings.InStr(pos, strPath, @"\", CompareMethod.Text);
            }

            // Returns null on success, and hKey is left holding the open handle that the caller
            // must close.
            return resultStr;
        }
        #endregion
    }
}
