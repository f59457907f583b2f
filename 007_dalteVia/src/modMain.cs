using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;

namespace dalteVia
{
	internal static partial class modMain
	{

		// I am leaving this alone since we should not encounter any versions with 16535
		public static bool DBVersionCheck(string CurrentVersion, string CheckVersion)
		{
			Information.Err().Clear();

			bool returnValue;

			try
			{
				if (Operators.CompareString(Strings.Trim(CurrentVersion), "", false) == 0 | Operators.CompareString(Strings.Trim(CheckVersion), "", false) == 0)
				{
					returnValue = false;
				}
				else
				{
					// The versions are compared part by part, so 8.0.2 is older than 10.1.
					// Returns true when the current version is equal to or newer than the required
					// one; an empty or non-numeric argument yields false or a zero value.
					returnValue = CompareVersionParts(CurrentVersion, CheckVersion) >= 0;

				}
			}
			catch (Exception)
			{
				Information.Err().Clear();
				returnValue = false;
			}

			return returnValue;
		}


		private static int CompareVersionParts(string CurrentVersion, string CheckVersion)
		{
			string[] CurrentParts = CurrentVersion.Split('.');
			string[] CheckParts = CheckVersion.Split('.');
			for (int k = 0; k < Math.Max(CurrentParts.Length, CheckParts.Length); k++)
			{
				long CurrentPart = k < CurrentParts.Length ? VersionPartValue(CurrentParts[k]) : 0;
				long CheckPart = k < CheckParts.Length ? VersionPartValue(CheckParts[k]) : 0;
				if (CurrentPart != CheckPart)
				{
					return CurrentPart.CompareTo(CheckPart);
				}
			}
			return 0;
		}

		private static long VersionPartValue(string Part)
		{
			string Digits = "";
			foreach (char c in Part)
			{
				if (c >= '0' && c <= '9')
				{
					Digits = Digits + c;
				}
			}
			return Digits.Length == 0 ? 0 : Conversions.ToLong(Digits);
		}

		public static string FixQuotes(string StringToFix)
		{
			string returnValue;

			short i = 0;
			string CleanedString = "";

			// Each single quote is doubled so the text can sit inside a quoted SQL literal; for
			// example O'Neil becomes O''Neil.
			if (Strings.InStr(StringToFix, "'", Microsoft.VisualBasic.CompareMethod.Binary) > 0)
			{
				// The index is an unchecked short, so text longer than 32767 characters wraps to a
				// negative index.
				for (i = 1; i <= Strings.Len(StringToFix); i = (short) (i + 1))
				{
					if (Operators.CompareString(Strings.Mid(StringToFix, i, 1), "'", false) == 0)
					{
						CleanedString = CleanedString + "''";
					}
					else
					{
						CleanedString = CleanedString + Strings.Mid(StringToFix, i, 1);
					}
				}
			}
			else
			{
				CleanedString = StringToFix;
			}

			returnValue = CleanedString;

			return returnValue;
		}

	}
}
