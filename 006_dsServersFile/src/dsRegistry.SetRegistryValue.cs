using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace dsServersFile
{
    internal partial class dsRegistry
    {
        /// <summary>
        /// Writes one registry value, creating the key when it is missing. Root is a hive name
        /// such as HKEY_LOCAL_MACHINE, Key the sub key path under it and Value the value name.
        /// Type "string" (case ignored) stores Data as REG_SZ; any other type stores it as a
        /// REG_DWORD number. Data gets back what was stored. Returns false when the hive name is
        /// unknown or a registry call fails.
        /// </summary>
        public bool SetRegistryValue(ref string Root, ref string Key, ref string Value, ref object Data, ref string Type)
        {
            int hRoot;
            switch (Strings.UCase(Root))
            {
                case "HKEY_CLASSES_ROOT":
                    hRoot = HKEY_CLASSES_ROOT;
                    break;
                case "HKEY_CURRENT_USER":
                    hRoot = HKEY_CURRENT_USER;
                    break;
                case "HKEY_LOCAL_MACHINE":
                    hRoot = HKEY_LOCAL_MACHINE;
                    break;
                case "HKEY_USERS":
                    hRoot = HKEY_USERS;
                    break;
                case "HKEY_CURRENT_CONFIG":
                    hRoot = HKEY_CURRENT_CONFIG;
                    break;
                case "HKEY_DYN_DATA":
                    hRoot = HKEY_DYN_DATA;
                    break;
                default:
                    return false;
            }

            int hKey = default;
            int iDisposition = default;
            string sClass = "";
            int iReturn = TSB_API_RegCreateKeyEx(hRoot, ref Key, 0, ref sClass, 0, modGlobals.KEY_SET_VALUE | modGlobals.KEY_CREATE_SUB_KEY, 0, ref hKey, ref iDisposition);
            if (iReturn != 0)
            {
                return false;
            }
            if (Operators.CompareString(Strings.LCase(Type), "string", false) == 0)
            {
                string sData = Conversions.ToString(Data);
                // The size counts the terminating null of the ANSI string.
                iReturn = TSB_API_RegSetValueExString(hKey, ref Value, 0, REG_SZ, ref sData, checked(Strings.Len(sData) + 1));
                Data = sData;
            }
            else
            {
                int iData = Conversions.ToInteger(Data);
                iReturn = TSB_API_RegSetValueExLong(hKey, ref Value, 0, REG_DWORD, ref iData, 4);
                Data = iData;
            }
            _ = TSB_API_RegCloseKey(hKey);
            return iReturn == 0;
        }
    }
}
