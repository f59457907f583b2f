using System;
using System.IO;

namespace Syraro.Tasks.Setup.Settings
{
	/// <summary>
	/// Finds the administrator server backup file through the registry and parses it as an INI
	/// file.
	/// </summary>
	public class DSAdminSystemImport
	{
		#region Fields

		private string _fileName;
		private bool _fileExists;
		private IniFileParser _iniFile;

		#endregion

		#region Constructor

		public DSAdminSystemImport()
		{
			FileName = String.Empty;
			FileExists = false;
			IniFile = new IniFileParser();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the discovered file name of System.backup
		/// </summary>
		public string FileName
		{
			get { return _fileName; }
			protected set { _fileName = value; }
		}

		/// <summary>
		/// Gets the value indicating whether there is a System.backup file.
		/// </summary>
		public bool FileExists
		{
			get { return _fileExists; }
			protected set { _fileExists = value; }
		}

		/// <summary>
		/// Gets the value of the System.backup file in a convient format.
		/// </summary>
		public IniFileParser IniFile
		{
			get { return _iniFile; }
			protected set { _iniFile = value; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns false when the registry key or value is missing or the file does not exist; only
		/// then is IniFile left unread.
		/// </summary>
		public bool LoadSettings()
		{
			using (Microsoft.Win32.RegistryKey registryKey =
				Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Integral Technologies, Inc.\\DigitalSentry"))
			{
				// A missing key gives an empty name instead of throwing.
				FileName = registryKey != null
					? Convert.ToString(registryKey.GetValue("ServersFile", String.Empty))
					: String.Empty;
			}

			if (String.IsNullOrEmpty(FileName))
				return false;

			FileExists = File.Exists(FileName);

			if (!FileExists)
				return false;

			IniFile.ReadFile(FileName);

			return true;
		}

		#endregion
	}
}
