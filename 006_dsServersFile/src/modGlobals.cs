/*
 * Shared module of constants, Win32 import declarations and interop structures used across the
 * application, plus one string helper. The DllImport declarations all use CharSet.Ansi and 32-bit
 * int handles. Most string parameters marshal as VBByRefStr, so native code can write into a
 * caller-supplied buffer whose changes are copied back. Static fields such as the message-box area
 * and the log settings are process-wide state shared by every caller. FixQuotes doubles single
 * quotes in a string so it can sit inside a single-quoted literal.
 */
using System;
using System.Drawing;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace dsServersFile
{
    [OptionText]
    [StandardModule]
    sealed partial class modGlobals
    {
        // This module contains structures and declarations 
        // used and inherited by all applications.

        private const string OBJ_MODULE_NAME = "Fabrikam Function Library:zmFabrikamGlobals";

        // Misc constants
        public const bool asiDEBUG = true;
        /// <summary>
        /// Both debug flags are compile-time constants set to true, so code branching on them
        /// always takes the debug path.
        /// </summary>
        public const bool ASI_DEBUG = true;


        // glb Message Dlg Communication Area
        public static string g_MsgBoxTitle;
        /// <summary>
        /// These static fields are shared by the whole process, so values set by one caller stay
        /// visible to every other caller until overwritten.
        /// </summary>
        public static string g_MsgBoxMessage;
        public static short g_MsgBoxButton;
        public static short g_MsgBoxIcon;
        public static short g_MsgBoxReturn;

        // Debug/Error logging parameters
        public static typ_Log g_Log;

        // ADVAPI.BAS - Declarations for the ADVAPI32.DLL library functions

        // General constants
        public const int READ_CONTROL = 0x20000;
        /// <summary>
        /// Process access right that allows waiting on a handle; WaitForAppTermination requests
        /// only this right from OpenProcess.
        /// </summary>
        public const int SYNCHRONIZE = 0x100000;

        /// <summary>
        /// The read and write standard rights both reduce to READ_CONTROL, 0x20000.
        /// </summary>
        public const int STANDARD_RIGHTS_READ = (READ_CONTROL);
        public const int STANDARD_RIGHTS_WRITE = (READ_CONTROL);
        public const int STANDARD_RIGHTS_ALL = 0x1F0000;

        /// <summary>
        /// Bit 29, 0x20000000, is the Win32 flag for application-defined error codes; OR it into a
        /// code to keep it apart from system error numbers.
        /// </summary>
        public const int APPLICATION_ERROR_MASK = 0x20000000;
        public const int ERROR_SEVERITY_SUCCESS = 0x0;

        // Registry constants
        public const int HKEY_CLASSES_ROOT = (-2147483647 - 1);
        /// <summary>
        /// Predefined root key handles are written as signed ints: -2147483647 - 1 is int.MinValue,
        /// 0x80000000 (HKEY_CLASSES_ROOT), and -2147483647 is 0x80000001.
        /// </summary>
        public const int HKEY_CURRENT_USER = unchecked(-2147483647);
        /// <summary>
        /// Adding 2, 3, 5 and 6 to int.MinValue gives 0x80000002, 0x80000003, 0x80000005 and
        /// 0x80000006; 0x80000004 has no constant here.
        /// </summary>
        public const int HKEY_LOCAL_MACHINE = (-2147483647 - 1 + 2);
        public const int HKEY_USERS = (-2147483647 - 1 + 3);
        public const int HKEY_CURRENT_CONFIG = (-2147483647 - 1 + 5);
        public const int HKEY_DYN_DATA = (-2147483647 - 1 + 6);
 
        /// <summary>
        /// Registry access-mask bits combine with bitwise OR for the samDesired argument of
        /// asi_apiRegOpenKeyEx; for example, KEY_QUERY_VALUE | KEY_ENUMERATE_SUB_KEYS is 0x9.
        /// </summary>
        public const int KEY_QUERY_VALUE = 0x1;
        public const int KEY_SET_VALUE = 0x2;
        public const int KEY_CREATE_SUB_KEY = 0x4;
        public const int KEY_ENUMERATE_SUB_KEYS = 0x8;
        public const int KEY_NOTIFY = 0x10;
        public const int KEY_CREATE_LINK = 0x20;

        public const bool KEY_READ = true;

        /// <summary>
        /// Registry value type codes as passed in dwType or returned in lpdwType; REG_DWORD and
        /// REG_DWORD_LITTLE_ENDIAN share 4.
        /// </summary>
        public const short REG_NONE = 0;
        public const short REG_SZ = 1;
        public const short REG_EXPAND_SZ = 2;
        public const short REG_BINARY = 3;
        public const short REG_DWORD = 4;
        public const short REG_DWORD_LITTLE_ENDIAN = 4;
        public const short REG_DWORD_BIG_ENDIAN = 5;
        public const short REG_LINK = 6;
        public const short REG_MULTI_SZ = 7;
        public const short REG_RESOURCE_LIST = 8;
        public const short REG_FULL_RESOURCE_DESCRIPTOR = 9;
        public const short REG_RESOURCE_REQUIREMENTS_LIST = 10;

        public const short BORDER_STYLE_NONE = 0;
        public const string asiSHORT_DATE = "mm/dd/yyyy";
        public const string asi12HOUR_TIME = "HH:MM AM/PM";
        public const string asi24HOUR_TIME = "HH:MM";
        /// <summary>
        /// asiQUOTE is the single quote that FixQuotes doubles; asiQUOTE_DOUBLEX2 holds one
        /// double-quote character.
        /// </summary>
        public const string asiQUOTE = "'";
        public const string asiQUOTE_DOUBLEX2 = "\"";
        public const string asiPOUND = "#";
        public const string asiMISSING_DATE = "12:00:00 AM";

        public const string asiAmp = "&";

        // System Menu constants for 3D Border
        public const short asiABOUT = 100;
        public const short asiSPLASH = 101;

        // general constants for string manipulation functions
        public const string asiSEP_COMMA = ",";
        public const string asiSEP_HYPHEN = "-";
        public const string asiSEP_PIPE = "|";

        // ADVAPI32.DLL 
        [System.Runtime.InteropServices.DllImport("ADVAPI32", EntryPoint = "RegCloseKey", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern int asi_apiRegCloseKey(int hKey);
        /// <summary>
        /// RegOpenKeyEx returns 0 on success and stores the opened key in phkResult, which must
        /// later be passed to a RegCloseKey import.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ADVAPI32", EntryPoint = "RegOpenKeyExA", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern int asi_apiRegOpenKeyEx(int hKey, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VBByRefStr)] ref string lpszSubKey, int dwReserved, int samDesired, ref int phkResult);
        /// <summary>
        /// lpcbData is in/out: the caller passes the buffer size in bytes and gets back the byte
        /// count written, with the value type in lpdwType.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ADVAPI32", EntryPoint = "RegQueryValueExA", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern int asi_apiRegQueryValueEx(int hKey, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VBByRefStr)] ref string lpszValueName, int lpdwReserved, ref int lpdwType, ref object lpbData, ref int lpcbData);
        /// <summary>
        /// RegSetValueExA is declared twice, once taking a string and once an int by ref, so the
        /// same entry point writes REG_SZ or REG_DWORD data; cbData gives the byte length, 4 for a
        /// DWORD.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "RegSetValueExA", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern int TSB_API_RegSetValueExString(int lngHKey, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VBByRefStr)] ref string lpValueName, int Reserved, int dwType, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VBByRefStr)] ref string lpValue, int cbData);
        [System.Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "RegSetValueExA", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern int TSB_API_RegSetValueExLong(int lngHKey, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VBByRefStr)] ref string lpValueName, int Reserved, int dwType, ref int lpValue, int cbData);
        // CHANGED THIS FROM ByRef TO ByVal LPSZSUBKEY
        [System.Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "RegCreateKeyExA", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern int TSB_API_RegCreateKeyEx(int lngHKey, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VBByRefStr)] ref string lpSubKey, int Reserved, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VBByRefStr)] ref string lpClass, int dwOptions, int samDesired, int lpSecurityAttributes, ref int phkResult, ref int lpdwDisposition);
        /// <summary>
        /// A second RegCloseKey import; either one closes a handle opened by the open or create
        /// calls.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("advapi32.dll", EntryPoint = "RegCloseKey", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern int TSB_API_RegCloseKey(int lngHKey);

        // USER32.DLL 
        [System.Runtime.InteropServices.DllImport("user32", EntryPoint = "SendMessageA", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern int SendMessage(int hwnd, int wMsg, int wParam, ref object lParam);
        /// <summary>
        /// SendMessageA is declared with three lParam types (object, ANSI BSTR string, and int by
        /// ref), so one entry point serves messages that need different pointer data.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32", EntryPoint = "SendMessageA", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern int SendMessageBystring(int hwnd, int wMsg, int wParam, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.AnsiBStr)] ref string lParam);
        [System.Runtime.InteropServices.DllImport("user32", EntryPoint = "SendMessageA", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern int SendMessageBynum(int hwnd, int wMsg, int wParam, ref int lParam);
        /// <summary>
        /// GetClassName copies the class name into the buffer, up to nMaxCount characters, and
        /// returns its length, so the string must be pre-filled to that size.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32", EntryPoint = "GetClassNameA", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern int GetClassName(int hwnd, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VBByRefStr)] ref string lpClassName, int nMaxCount);
        /// <summary>
        /// Used with GWL_STYLE (-16) to read and replace a window's style bits, for example to OR
        /// in ES_NUMBER.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32", EntryPoint = "GetWindowLongA", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern int GetWindowLong(int hwnd, int nIndex);
        [System.Runtime.InteropServices.DllImport("user32", EntryPoint = "SetWindowLongA", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern int SetWindowLong(int hwnd, int nIndex, int dwNewLong);
        /// <summary>
        /// IsWindow returns 0 for a handle that is not a window, matching NOT_A_WINDOW.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32", EntryPoint = "IsWindow", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern int IsWindow(int hwnd);

        // KERNEL32.DLL 
        [System.Runtime.InteropServices.DllImport("KERNEL32", EntryPoint = "GetVersionExA", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern int GetVersionEx(ref OSVERSIONINFO lpVersionInformation);
        [System.Runtime.InteropServices.DllImport("KERNEL32", EntryPoint = "RtlMoveMemory", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern void CopyMemory(ref object Destination, ref object Source, int Length); 
        /// <summary>
        /// OpenProcess returns 0 on failure; any nonzero handle it returns must be closed with
        /// CloseHandle.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("KERNEL32", EntryPoint = "OpenProcess", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern int OpenProcess(int dwDesiredAccess, int bInheritHandle, int dwProcessId);
        [System.Runtime.InteropServices.DllImport("KERNEL32", EntryPoint = "CloseHandle", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern int CloseHandle(int hObject);
        /// <summary>
        /// WaitForSingleObject returns one of the WAIT_ codes below; a dwMilliseconds of 0 tests
        /// the state without waiting, and INFINITE waits with no limit.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("KERNEL32", EntryPoint = "WaitForSingleObject", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern int WaitForSingleObject(int hHandle, int dwMilliseconds);

        /// <summary>
        /// INFINITE is -1, the signed form of 0xFFFFFFFF.
        /// </summary>
        public const int INFINITE = -1;
        /// <summary>
        /// Process creation flags for dwCreationFlags, combinable with OR; CREATE_NO_WINDOW is an
        /// int because 0x8000000 exceeds the short range.
        /// </summary>
        public const short DEBUG_PROCESS = 0x1;
        public const short DEBUG_ONLY_THIS_PROCESS = 0x2;
        public const short CREATE_SUSPENDED = 0x4;
        public const short DETACHED_PROCESS = 0x8;
        public const short CREATE_NEW_CONSOLE = 0x10;
        public const short NORMAL_PRIORITY_CLASS = 0x20;
        public const short IDLE_PRIORITY_CLASS = 0x40;
        public const short HIGH_PRIORITY_CLASS = 0x80;
        public const short REALTIME_PRIORITY_CLASS = 0x100;
        public const short CREATE_NEW_PROCESS_GROUP = 0x200;
        public const int CREATE_NO_WINDOW = 0x8000000;

        /// <summary>
        /// WAIT_OBJECT_0 (0) means signaled, WAIT_TIMEOUT (0x102, 258) means the time ran out,
        /// WAIT_ABANDONED (0x80) applies to a mutex whose owner exited, and WAIT_FAILED (-1) is an
        /// error.
        /// </summary>
        public const short WAIT_FAILED = -1;
        public const short WAIT_OBJECT_0 = 0;
        public const int WAIT_ABANDONED = 0x80;
        public const int WAIT_ABANDONED_0 = 0x80;
        public const int WAIT_TIMEOUT = 0x102;
        /// <summary>
        /// CreateProcessA returns nonzero on success and fills lpProcessInformation with process
        /// and thread handles, both of which the caller must close; STARTUPINFO.cb must be set
        /// before the call.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("KERNEL32", EntryPoint = "CreateProcessA", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern int CreateProcessBynum([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VBByRefStr)] ref string lpApplicationName, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VBByRefStr)] ref string lpCommandLine, int lpProcessAttributes, int lpThreadAttributes, int bInheritHandles, int dwCreationFlags, ref object lpEnvironment, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VBByRefStr)] ref string lpCurrentDirectory, ref STARTUPINFO lpStartupInfo, ref PROCESS_INFORMATION lpProcessInformation);
        
        // USER32.DLL
        [System.Runtime.InteropServices.DllImport("user32", EntryPoint = "WaitForInputIdle", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern int WaitForInputIdle(int hProcess, int dwMilliseconds);

        /// <summary>
        /// Show-window command 5 for ShellExecute's nShowCmd; ShellExecute reports success with a
        /// return value above 32.
        /// </summary>
        public const short SW_SHOW = 5;
        // SHELL32.DLL
        [System.Runtime.InteropServices.DllImport("shell32.dll", EntryPoint = "ShellExecuteA", CharSet =System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern int ShellExecute(int hwnd, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VBByRefStr)] ref string lpOperation, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VBByRefStr)] ref string lpFile, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VBByRefStr)] ref string lpParameters, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VBByRefStr)] ref string lpDirectory, int nShowCmd);


        // for treeview/combo box/list/pop up list control flags
        public const int asiGRAY = -2147483633;

        // for lstCombo messages
        public const short CB_ERR = -1;
        /// <summary>
        /// ComboBox message ids for SendMessage; CB_FINDSTRING and CB_SELECTSTRING return CB_ERR
        /// (-1) when no item matches.
        /// </summary>
        public const short CB_FINDSTRING = 0x14C;
        public const short CB_SELECTSTRING = 0x14D;
        public const short CB_SETCURSEL = 0x14E;
        public const short CB_GETDROPPEDWIDTH = 0x15F;
        public const short CB_SETDROPPEDWIDTH = 0x160;
        // for list box
        public const short LB_FINDSTRING = 399;
        /// <summary>
        /// List-box message ids are written in decimal: 396 is 0x18C and 399 is 0x18F.
        /// </summary>
        public const short LB_SELECTSTRING = 396;
        public const short LB_SETCURSEL = 390;
        public const short LB_SETTABSTOPS = 402;
        public const short LB_SETTOPINDEX = 407;
        // text box style Number
        public const int ES_NUMBER = 0x2000;
        /// <summary>
        /// GWL_STYLE is the -16 index passed to GetWindowLong and SetWindowLong; setting ES_NUMBER,
        /// 0x2000, in an edit control's style limits typing to digits.
        /// </summary>
        public const short GWL_STYLE = -(16);

        // VisualBasic Type controls
        public const short asiCTL_UNKNOWN_TYPE = 0;
        /// <summary>
        /// Control-type codes start at 1000, leaving 0 for asiCTL_UNKNOWN_TYPE.
        /// </summary>
        public const short asiCTL_CHECKBOX = 1000;
        public const short asiCTL_COMBOBOX = 1001;
        public const short asiCTL_COMMAND_BUTTON = 1002;
        public const short asiCTL_DIR_LISTBOX = 1003;
        public const short asiCTL_DRIVE_LISTBOX = 1004;
        public const short asiCTL_FILE_LISTBOX = 1005;
        public const short asiCTL_FORM = 1006;
        public const short asiCTL_FRAME = 1007;
        public const short asiCTL_LABEL = 1008;
        public const short asiCTL_LISTBOX = 1009;
        public const short asiCTL_MDIFORM = 1010;
        public const short asiCTL_OPTION = 1011;
        public const short asiCTL_PICTUREBOX = 1012;
        public const short asiCTL_SCROLLBAR = 1013;
        public const short asiCTL_STATUSBAR = 1014;
        public const short asiCTL_TEXTBOX = 1015;
        public const short asiCTL_TIMER = 1016;
        public const short asiCTL_TOOLBAR = 1017;

        // error messages type
        public const short EM_Normal = 1;
        /// <summary>
        /// EM_Normal and ASI_ERROR_VALIDATION share the value 1, so a stored 1 does not show which
        /// set it came from.
        /// </summary>
        public const short EM_FATAL = 2;
        public const short ASI_ERROR_VALIDATION = 1;
        public const short ASI_ERROR_SEVERE = 3;

        // HWND error and constants
        public const short NOT_A_WINDOW = 0;

        // Platform Constants
        public const int OSVERSION_WIN32_NT = 2;
        /// <summary>
        /// Values of OSVERSIONINFO.dwPlatformId after GetVersionEx: 2 for the NT family and 1 for
        /// the Windows 9x family.
        /// </summary>
        public const int OSVERSION_WIN32_WINDOWS = 1;


        // GLOBAL MODULE FUNCTIONS *******************************************************************************************************

        // Solves quote problem in strings.  Many objects may not include acceptance of a single quote (') in character
        // string variables.  This function will check for the original delimiter and replce it with a double quote delimiter ''.

        public static string FixQuotes(ref string StringToFix)
        {
            // Resets the VB Err object before any work, so an error left from an earlier call is
            // not mistaken for one from here.
            Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();

            string functionReturnValue = null;
            try
            {
                checked
                {
                    string strOutputString = "";
                    // Text-compare InStr returns 0 when no quote is present, and also for a null
                    // string, so the input comes back unchanged, null included.
                    if (Strings.InStr(StringToFix, asiQUOTE, CompareMethod.Text) > 0)
                    {
                        int intStart = 1;
                        // Inside checked, a string longer than 32,767 characters overflows the
                        // short cast and goes to the catch block.
                        short intLength = (short)Strings.Len(StringToFix);
                        // Mid is 1-based, so the loop runs from 1 to the length, and each quote
                        // becomes two; for example, O'Brien (7 characters) becomes O''Brien (8).
                        for (short i = (short)intStart; i <= intLength; i++)
                        {
                            if (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(Strings.Mid(StringToFix, (int)i, 1), asiQUOTE, true) == 0)
                            {
                                strOutputString += "''";
                            }
                            else
                            {
                                strOutputString += Strings.Mid(StringToFix, (int)i, 1);
                            }
                        }
                    }
                    else
                    {
                        strOutputString = StringToFix;
                    }
                    functionReturnValue = strOutputString;
                }
            }
            catch (Exception ex)
            {
                Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
                // Err.Raise throws error 100 to the caller, appending ->FixQuotes to the source
                // and the failing input to the description.
                Information.Err().Raise(100, Information.Err().Source + "->FixQuotes", Information.Err().Description + "\r\nError trying to handle: " + StringToFix, null, null);
                functionReturnValue = "";
                Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
            }
            return functionReturnValue;
        }

        /// <summary>
        /// Matches the layout GetVersionEx fills; dwOSVersionInfoSize must hold the structure's
        /// size before the call, and szCSDVersion is an inline 128-character array marshaled by
        /// value.
        /// </summary>
        public struct OSVERSIONINFO
        {
            public int dwOSVersionInfoSize;
            public int dwMajorVersion;
            public int dwMinorVersion;
            public int dwBuildNumber;
            public int dwPlatformId;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 128)]
            [VBFixedString(128)] public char[] szCSDVersion;
        }

        /// <summary>
        /// Layout of the Win32 MEMORYSTATUS record; its fields are int, so byte counts above
        /// 2,147,483,647 cannot be represented.
        /// </summary>
        public struct MemoryStatus
        {
            public int dwLength;
            public int dwMemoryLoad;
            public int dwTotalPhys;
            public int dwAvailPhys;
            public int dwTotalPageFile;
            public int dwAvailPageFile;
            public int dwTotalVirtual;
            public int dwAvailVirtual;
        }

        /// <summary>
        /// Layout of the Win32 SYSTEM_INFO record, with addresses and the processor mask held as
        /// 32-bit ints.
        /// </summary>
        public struct SystemInfo
        {
            public int dwOemId;
            public int dwPageSize;
            public int lpMinimumApplicationAddress;
            public int lpMaximumApplicationAddress;
            public int dwActiveProcessorMask;
            public int dwNumberOfProcessors;
            public int dwProcessorType;
            public int dwAllocationGranularity;
            public int dwReserved;
        }

        /// <summary>
        /// Filled by CreateProcessBynum; both handles belong to the caller and must each be closed,
        /// as WaitForTerm does.
        /// </summary>
        public struct PROCESS_INFORMATION
        {
            public int hProcess;
            public int hThread;
            public int dwProcessId;
            public int dwThreadId;
        }

        /// <summary>
        /// Security attributes record; nLength carries the structure size.
        /// </summary>
        public struct SECURITY_ATTRIBUTES
        {
            public int nLength;
            public int lpSecurityDescriptor;
            public short bInheritHandle;
        }

        /// <summary>
        /// A FILETIME is one 64-bit count of 100-nanosecond intervals, split into low and high
        /// 32-bit halves.
        /// </summary>
        public struct FILETIME
        {
            public int dwLowDateTime;
            public int dwHightDateTime;
        }

        /// <summary>
        /// Startup record passed to CreateProcessBynum; only members whose STARTF_ flag is set in
        /// dwFlags are read, and LaunchAppAndWait leaves dwFlags at 0.
        /// </summary>
        public struct STARTUPINFO
        {
            public int cb;
            public string lpReserved;
            public string lpDesktop;
            public string lpTitle;
            public int dwX;
            public int dwY;
            public int dwXSize;
            public int dwYSize;
            public int dwXCountChars;
            public int dwYCountChars;
            public int dwFillAttribute;
            public int dwFlags;
            public short wShowWindow;
            public short cbReserved2;
            public int lpReserved2;
            public int hStdInput;
            public int hStdOutput;
            public int hStdError;
        }

        public struct VALENTA
        {
            public int ve_valuename;
            public int ve_valuelen;
            public int ve_valueprtr;
            public int ve_type;
        }

        /// <summary>
        /// Color cannot be declared const, so this is a static field, and it can be reassigned at
        /// run time.
        /// </summary>
        public static Color asiWHITE = Color.White;

        // user defined type -- DBParms
        public struct typ_DBParms
        {
            /// <summary>
            /// Data source name and location, plus login and query timeouts held as short, so each
            /// timeout is capped at 32,767.
            /// </summary>
            public string sDataSrcName;
            public string sDataSrcLoc;
            public short iLoginTimeOut;
            public short iQueryTimeOut;
        }


        // user defined type -- LOG
        public struct typ_Log
        {
            /// <summary>
            /// Path, file name and level for logging; the static g_Log field holds the one copy
            /// shared process-wide.
            /// </summary>
            public string sPathName;
            public string sFileName;
            public short iLevel;
        }


    }
}
