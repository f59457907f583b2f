using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Dranetia.UniversalKeyboard.Win32
{
	/// <summary>
	/// Win32 helpers: synthetic key strokes and top-level window lookup. HIDDevice derives from it,
	/// so the devices see its constants.
	/// </summary>
	public class Platform
	{
		public const int WM_KEYDOWN = 0x0100;
		private const uint KEYEVENTF_KEYUP = 0x0002;

		/// <summary>
		/// Sends one press and release of the key to the window that has the keyboard focus.
		/// </summary>
		public static void SendKeyEvent(Keys key)
		{
			keybd_event((byte)key, 0, 0, UIntPtr.Zero);
			keybd_event((byte)key, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
		}

		/// <summary>
		/// Returns the top-level window with this title, or IntPtr.Zero when there is none.
		/// </summary>
		public static IntPtr FindWindow(string windowName)
		{
			return FindWindow(null, windowName);
		}

		public static bool SetForegroundWnd(IntPtr hWnd)
		{
			return SetForegroundWindow(hWnd);
		}

		[DllImport("user32.dll")]
		private static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, UIntPtr dwExtraInfo);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

		[DllImport("user32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool SetForegroundWindow(IntPtr hWnd);
	}
}
