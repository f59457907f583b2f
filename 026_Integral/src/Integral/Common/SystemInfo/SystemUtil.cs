/*
 * Logs off, shuts down or restarts Windows through P/Invoke. SystemShutdown opens the current
 * process token, looks up the shutdown privilege, enables it, then calls ExitWindowsEx with the
 * flags chosen by the public method. Each step runs only if the previous one returned true. A
 * separate static flag records whether a reboot is needed; nothing here acts on it.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;


namespace Integral.Common.SystemInfo
{
	public class SystemUtil
	{
		/// <summary>
		/// Sequential layout with Pack=1 matches a TOKEN_PRIVILEGES holding exactly one
		/// LUID_AND_ATTRIBUTES entry, with the LUID stored as one 64-bit long.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack=1)]
		internal struct Token_Privileges
		{
			public int   count;
			public long  luid;
			public int   attributes;
		}

		internal const int SE_PRIVILEGE_ENABLED = 0x0002;
		internal const int TOKEN_QUERY          = 0x0008;
		internal const int TOKEN_ADJUST_PRIVILEGES = 0x0020;
		internal const String SE_SHUTDOWN_NAME  = "SeShutdownPrivilege";
		internal const int EWX_LOGOFF      = 0x00000000;
		internal const int EWX_SHUTDOWN    = 0x00000001;
		internal const int EWX_REBOOT      = 0x00000002;
		internal const int EWX_FORCE       = 0x00000004;
		internal const int EWX_POWEROFF    = 0x00000008;
		internal const int EWX_FORCEIFHUNG = 0x00000010;

		[DllImport("kernel32.dll", ExactSpelling=true )]
		internal static extern IntPtr GetCurrentProcess();

		[DllImport( "advapi32.dll", SetLastError=true, ExactSpelling=true )]
		internal static extern bool OpenProcessToken( IntPtr h, int acc, ref IntPtr phtok );

		[DllImport("advapi32.dll", SetLastError=true)]
		internal static extern bool LookupPrivilegeValue( string host, string name, ref long pluid );

		[DllImport("advapi32.dll", SetLastError=true, ExactSpelling=true)]
		internal static extern bool AdjustTokenPrivileges(IntPtr htok, bool disall, ref Token_Privileges newst, int len, IntPtr prev, IntPtr relen );

		[DllImport("user32.dll", SetLastError=true, ExactSpelling=true)]
		internal static extern bool ExitWindowsEx( int flg, int rea );

		/// <summary>
		/// The field is static, so every SystemUtil instance reads and writes the same value
		/// through RebootStatus.
		/// </summary>
		static bool mRebootNeeded = false;

		internal SystemUtil() {}

		public bool RebootStatus
		{
			get
			{
				return( mRebootNeeded );
			}
			set
			{
				mRebootNeeded = value;
			}
		}

		public bool Restart()
		{
			// The flags are OR-ed together: EWX_FORCE | EWX_REBOOT gives 0x6.
			return( SystemShutdown( EWX_FORCE | EWX_REBOOT ) );
		}

		public bool Shutdown()
		{
			return( SystemShutdown( EWX_FORCE | EWX_SHUTDOWN  ) );
		}

		public bool Logoff()
		{
			// EWX_LOGOFF is 0, so only EWX_FORCE (0x4) is actually passed.
			return( SystemShutdown( EWX_FORCE | EWX_LOGOFF  ) );
		}

		private bool SystemShutdown( int aFlag )
		{
			bool					bSuccess = true;

			try
			{
				Token_Privileges	tkp;
				IntPtr pProcess = GetCurrentProcess();
				IntPtr pToken = IntPtr.Zero;

				// Each API result is assigned to bSuccess inside its condition, so the first false
				// result stops the chain and becomes the return value.
				if ( ( bSuccess = OpenProcessToken( pProcess, TOKEN_ADJUST_PRIVILEGES | TOKEN_QUERY, ref pToken ) ) == true)
				{
					tkp.count           = 1;
					tkp.luid            = 0;
					tkp.attributes      = SE_PRIVILEGE_ENABLED;

					if ( ( bSuccess = LookupPrivilegeValue( null, SE_SHUTDOWN_NAME, ref tkp.luid ) ) == true )
					{
						// A length of 0 with null previous-state pointers requests no copy of the
						// old privilege state.
						if ( ( bSuccess = AdjustTokenPrivileges( pToken, false, ref tkp, 0, IntPtr.Zero, IntPtr.Zero ) ) == true )
						{
							// A reason code of 0 is passed, and the result of ExitWindowsEx
							// becomes the method's result.
							bSuccess = ExitWindowsEx( aFlag, 0 );
						}
					}
				}
			}
			catch ( Exception e )
			{
				// Exceptions from any of the three operations are written to debug output and
				// reported as false.
				Debug.WriteLine( "SystemUtil::Restart " + e.Message );
				bSuccess = false;
			}
			return( bSuccess );
		}
	}
}
