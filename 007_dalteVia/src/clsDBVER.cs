/*
 * Holds a system id and a database version string. The version starts empty, and VersionSet is
 * true only when it is non-empty; VB string comparison treats a null version as empty, so null
 * counts as unset.
 */
using System.Runtime.InteropServices;
using Microsoft.VisualBasic.CompilerServices;

namespace dalteVia
{
	[ProgId("clsDBVER_NET.clsDBVER" )]
	public class clsDBVER
	{
		private int mlSystemId;
		private string msVersion;
		
		public bool VersionSet
		{
			get
			{
				return Operators.CompareString(msVersion, "", TextCompare:false) != 0;
			}
		}
		
		public int SystemId
		{
			get
			{
				return mlSystemId;
			}
			set
			{
				mlSystemId = value;
			}
		}
		
		public string DBVersion
		{
			get
			{
				return msVersion;
			}
			set
			{
				msVersion = value;
			}
		}
		
		private void Class_Initialize()
		{
			msVersion = "";
		}
		
		public clsDBVER()
		{
			Class_Initialize();
		}
	}
}
