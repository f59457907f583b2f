/*
 * Keeps a list of server systems in two in-memory forms, an ADO recordset with no database
 * connection and a Collection of dsiSystem objects, backed by an INI file on disk. ReadFile finds
 * the file path from its argument, the registry, or prompts to the user. It then fills both forms
 * from an INI file, or from a saved .dss recordset that is converted into a new INI file.
 * AddSystem, UpdateRecordSet and DeleteSystem change the recordset first, then call
 * BuildCollection and SaveSystem so the collection and the file follow. CreateRecSet runs only
 * from the read paths, so ReadFile must succeed before any edit touches mrecServersFileData.
 */
using ADODB;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
namespace dsServersFile
{
	[ProgId("dsServerFile_NET.dsServerFile")]
	public partial class dsServerFile : IEnumerable
	{
		/// <summary>
		/// Written as INIFileVersion in the INIGlobal section of every file that CreateNewFile
		/// starts.
		/// </summary>
		private const string mSERVER_FILE_VERSION = "1.0.0";
		/// <summary>
		/// Passed to GetSysParm as the location of the ServersFile value when ReadFile gets no file
		/// name.
		/// </summary>
		private const string mDIGITALSENTRY_REGISTRY_PATH = "\\HKEY_LOCAL_MACHINE\\SOFTWARE\\BririFen, Inc.\\DigitalSENTRY\\";
		private const string mHKLM_SUB_KEY = "SOFTWARE\\BririFen, Inc.\\DigitalSENTRY\\";

		/// <summary>
		/// Section that holds the file header keys; ReadINIFile skips it, so a section of this name
		/// is never loaded as a system.
		/// </summary>
		private const string mINI_GLOBAL = "INIGlobal";
		private const string mINI_CREATE_DATE = "FileCreated";
		private const string mINI_FILE_VERSION = "INIFileVersion";
		private const string mINI_MY_VERSION = "dsServersVersion";
		private const string mINI_SYSTEM_NAME = "SystemName";
		private const string mINI_NETWORK_NAME = "NetworkName";
		private const string mINI_AUTOCONNECT = "AutoConnect";
		/// <summary>
		/// INI key for the address; in the recordset the same value is stored in the column named
		/// IPAddress.
		/// </summary>
		private const string mINI_TCP = "TCPIPAddress";
		private const string mINI_REFRESH = "RefreshInterval";

		/// <summary>
		/// Supplies the application directory, used as the default path for the file, and the
		/// version numbers written into new file headers.
		/// </summary>
		private readonly Microsoft.VisualBasic.ApplicationServices.ApplicationBase mApplication = new Microsoft.VisualBasic.ApplicationServices.ApplicationBase();

		/// <summary>
		/// Resource string source, created on first use by GetMyString.
		/// </summary>
		private Integral.DigitalSENTRY.DSVBResources mobjSTR;

		/// <summary>
		/// Working table of systems, built by CreateRecSet; it stays null until a read path has
		/// run.
		/// </summary>
		private Recordset mrecServersFileData;
		/// <summary>
		/// System objects reached through Count, the indexer and enumeration; the constructor
		/// starts it as an empty Collection.
		/// </summary>
		private Collection mCol;
		/// <summary>
		/// Path of the INI file that edits are written back to; ReadFile clears it before it picks
		/// a new path.
		/// </summary>
		private string msINIFileName;

		/// <summary>
		/// Path of a .dss source file; set only when the chosen file name ends in dss.
		/// </summary>
		private string msDSSName;
		//Miscellaneous Variables
		private string msDateFileCreated;
		private string msServersFileVersion;

		public void DeleteSystem(ref string SystemName)
		{
			// The INI file is rebuilt rather than edited: it is deleted, recreated with only its
			// header, and every remaining system is saved again.
			ZalnoLin.cFileUtil objFile;
			dsiSystem objSys;
			string sTemp;

			if (SystemExists(ref SystemName))
			{
				// Find searches forward from the current row, so the cursor is moved to the first
				// row so that the whole table is searched.
				mrecServersFileData.MoveFirst();
				mrecServersFileData.Find("SystemName='" + modGlobals.FixQuotes(ref SystemName) + "'", 0, SearchDirectionEnum.adSearchForward, Type.Missing);
				// The value is compared again after Find, so a row is deleted only when its
				// SystemName matches exactly.
				if (Operators.ConditionalCompareObjectEqual(mrecServersFileData.Fields[mINI_SYSTEM_NAME].Value, SystemName, false))
				{
					mrecServersFileData.Delete(AffectEnum.adAffectCurrent);
					mrecServersFileData.UpdateBatch(AffectEnum.adAffectAll);
					// BuildCollection runs before the file is rebuilt, so the foreach below walks
					// the systems that are left, without the deleted one.
					BuildCollection();
					objFile = new ZalnoLin.cFileUtil();
					objFile.KillFile(ref msINIFileName);
					objFile = null;
					sTemp = "";
					// Because msINIFileName is not empty here, CreateNewFile shows no dialog; it
					// deletes the file if it exists and writes the header at the same path.
					msINIFileName = CreateNewFile(ref msINIFileName, ref sTemp);
					foreach (dsiSystem tempLoopVar_objSys in mCol)
					{
						objSys = tempLoopVar_objSys;
						sTemp = objSys.SystemName;
						SaveSystem(ref sTemp);
					}
					objSys = null;
				}
			}
		}

		private void UpdateRecordSet(ref string SystemName)
		{
			// The indexer on mCol takes SystemName as a Collection key, so the system must already
			// be in the collection under that key.
			dsiSystem objSys = (dsiSystem) mCol[SystemName];
			mrecServersFileData.MoveFirst();
			mrecServersFileData.Find("SystemName='" + modGlobals.FixQuotes(ref SystemName) + "'", 0, SearchDirectionEnum.adSearchForward, Type.Missing);
			// Copies the collection object's current properties onto the matching row. When no row
			// matches, the recordset is left as it was, but SaveSystem still runs.
			if (Operators.ConditionalCompareObjectEqual(mrecServersFileData.Fields[mINI_SYSTEM_NAME].Value, SystemName, false))
			{
				mrecServersFileData.Fields[mINI_AUTOCONNECT].Value = objSys.AutoConnect;
				mrecServersFileData.Fields[mINI_NETWORK_NAME].Value = objSys.NetworkName;
				mrecServersFileData.Fields["Password"].Value = objSys.Password;
				mrecServersFileData.Fields[mINI_REFRESH].Value = objSys.RefreshInterval;
				mrecServersFileData.Fields["IPAddress"].Value = objSys.TCPIPAddress;
				mrecServersFileData.Fields["UserID"].Value = objSys.UserId;
				mrecServersFileData.Update(Type.Missing, Type.Missing);
			}
			SaveSystem(ref SystemName);
			objSys = null;
		}

		/// <summary>
		/// Shows an open-file dialog that starts in FilePath with DSServers.INI filled in, and
		/// returns the chosen path, or an empty string if the user did not confirm.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		private string LocateFile(ref string FilePath)
		{
			string result;
			bool bFirstTry;
			ZalnoLin.cFileUtil objFile = new ZalnoLin.cFileUtil();
			dsCommonDialog objCommonDialog;
			OpenFileDialog OpenFile123;
			objCommonDialog = new dsCommonDialog();
			OpenFile123 = new OpenFileDialog();
			Integral.DigitalSENTRY.DSVBResources objStrings = new Integral.DigitalSENTRY.DSVBResources();
			bFirstTry = true;
			DialogResult Button;
			string sFileName = "";
			OpenFile123.DefaultExt = "*.ini";
			OpenFile123.Title = objStrings.GetString("Locate Server List File.");
			OpenFile123.InitialDirectory = FilePath;
			OpenFile123.FileName = "DSServers.INI";
			Button = OpenFile123.ShowDialog();
			sFileName = OpenFile123.FileName;
			// Both OK and Yes count as confirmation; any other result returns an empty string,
			// which ReadFile treats as a cancel.
			if (!(Button == DialogResult.OK | Button == DialogResult.Yes))
			{
				result = "";
			}
			else
			{
				OpenFile123 = null;
				objStrings = null;
				objCommonDialog = null;
				objFile = null;
				result = sFileName;
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		private string CreateNewFile(ref string INIFileName, [Optional, DefaultParameterValue("")] ref string sPath)
		{
			string result;
			bool bFirstTry;
			string sFileName = null;
			dsCommonDialog objCommonDialog;
			ZalnoLin.cFileUtil objFile = new ZalnoLin.cFileUtil();
			objCommonDialog = new dsCommonDialog();
			dsIniFile objINI = new dsIniFile();
			// An empty name is what turns on the dialog loop below; a caller that passes a path
			// never sees a dialog.
			if (Operators.CompareString(INIFileName, "", false) == 0)
			{
				bFirstTry = true;
			}
			else
			{
				bFirstTry = false;
				if (objFile.FileExists(INIFileName))
				{
					objFile.KillFile(ref INIFileName);
				}
				sFileName = INIFileName;
			}
			string sMessage = "";
			string strFileDate;
			string strFileVersion;
			string strDsVersion;
			string sSection;
			string sKey;
			string sKeyValue;

			Information.Err().Clear();
			try
			{
				// Repeats the save dialog until the user picks a file that does not exist or
				// agrees to overwrite one that does; an agreed overwrite deletes the old file
				// first.
				while (bFirstTry)
				{
					{
						objCommonDialog.CancelError = true;
						sKey = "Save Servers File.";
						sKeyValue = "Save Servers File.";
						objCommonDialog.DialogTitle = GetMyString(ref sKey, ref sKeyValue);
						objCommonDialog.Filter_Renamed = "DigitalSENTRY Servers INI (*.ini)|*.ini|All Files (*.*)|*.*";
						if (Operators.CompareString(sPath, "", false) != 0)
						{
							objCommonDialog.FileName = sPath + "\\" + "DSServers";
						}
						else
						{
							objCommonDialog.FileName = mApplication.Info.DirectoryPath + "\\" + "DSServers";
						}
						objCommonDialog.DefaultExt = "INI";
						objCommonDialog.ShowSave();
						sFileName = objCommonDialog.FileName;
					}
					if (objFile.FileExists(sFileName))
					{
						sKey = "File already exists. Do you want to overwrite?";
						sKeyValue = "File already exists. Do you want to overwrite?";
						sMessage = GetMyString(ref sKey, ref sKeyValue);
						sKey = "Overwrite existing file?";
						sKeyValue = "Overwrite existing file?";
						if (Interaction.MsgBox(sMessage, Constants.vbYesNo | Constants.vbQuestion, GetMyString(ref sKey, ref sKeyValue)) == Constants.vbYes)
						{
							bFirstTry = false;
							objFile.KillFile(ref sFileName);
						}
					}
					else
					{
						bFirstTry = false;
					}
				}
				// VB6-style format pattern: month/day/year, then hours, minutes and seconds, taken
				// from the local clock.
				strFileDate = Microsoft.VisualBasic.Compatibility.VB6.Support.Format(DateAndTime.Now, "mm/dd/yyyy hh:mm:ss", FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
				strFileVersion = mSERVER_FILE_VERSION;
				strDsVersion = Conversions.ToString(mApplication.Info.Version.Major) + "." + Conversions.ToString(mApplication.Info.Version.Minor) + "." + Conversions.ToString(mApplication.Info.Version.Revision);
				sSection = mINI_GLOBAL;
				sKey = mINI_CREATE_DATE;
				// Each of the three header writes adds a line to sMessage when WriteStringValue
				// returns true; the text stays in this method.
				if (objINI.WriteStringValue(ref sFileName, ref sSection, ref sKey, ref strFileDate))
				{
					sMessage = "Error writing " + sKey + " to " + sFileName;
				}
				sSection = mINI_GLOBAL;
				sKey = mINI_FILE_VERSION;
				if (objINI.WriteStringValue(ref sFileName, ref sSection, ref sKey, ref strFileVersion))
				{
					if (Operators.CompareString(sMessage, "", false) != 0)
					{
						sMessage += "\r\n";
					}
					sMessage = sMessage + "Error writing " + sKey + " to " + sFileName;
				}
				sSection = mINI_GLOBAL;
				sKey = mINI_MY_VERSION;
				if (objINI.WriteStringValue(ref sFileName, ref sSection, ref sKey, ref strDsVersion))
				{
					if (Operators.CompareString(sMessage, "", false) != 0)
					{
						sMessage += "\r\n";
					}
					sMessage = sMessage + "Error writing " + sKey + " to " + sFileName;
				}
				result = sFileName;
				objCommonDialog = null;
				objFile = null;
				objINI = null;
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				result = "";
				objCommonDialog = null;
				objFile = null;
				objINI = null;
				// Any exception raised during the dialog or the writes is passed on to the caller
				// through Err.Raise, with its number, source and description.
				Information.Err().Raise(Information.Err().Number, Information.Err().Source, Information.Err().Description);
				ProjectData.ClearProjectError();
			}
			return result;
		}

		public void AddSystem(string SystemName, bool AutoConnect, string NetworkName, short RefreshInterval, string TCPIPAddress, string UserId, string Password)
		{
			if (SystemExists(ref SystemName))
			{
				return;
			}
			if (modGlobals.IPAddressIsValid(ref TCPIPAddress))
			{
				mrecServersFileData.AddNew(Type.Missing, Type.Missing);
				mrecServersFileData.Fields[mINI_SYSTEM_NAME].Value = SystemName;
				mrecServersFileData.Fields[mINI_AUTOCONNECT].Value = AutoConnect;
				mrecServersFileData.Fields[mINI_NETWORK_NAME].Value = NetworkName;
				mrecServersFileData.Fields[mINI_REFRESH].Value = RefreshInterval;
				mrecServersFileData.Fields["IPAddress"].Value = TCPIPAddress;
				mrecServersFileData.Fields["UserId"].Value = UserId;
				mrecServersFileData.Fields["Password"].Value = Password;
				mrecServersFileData.Update(Type.Missing, Type.Missing);
				BuildCollection();
				SaveSystem(ref SystemName);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public void ReadFile(string ServersFileName, bool PromptUser, string UserId, string Password, string PromptPath)
		{
			dsRegistry objReg = default;
			dsSharedBase objServersFile = default;
			bool bGetFileName;
			short DialogReturn;
			Integral.DigitalSENTRY.DSVBResources objStrings = default;
			ZalnoLin.cFileUtil objFile = new ZalnoLin.cFileUtil();
			ServersFileName = Strings.Trim(ServersFileName);
			bool bConnected = false;
			if (Operators.CompareString(ServersFileName, "", false) == 0)
			{
				objServersFile = new dsSharedBase();
				string sRegPath = mDIGITALSENTRY_REGISTRY_PATH;
				string sParm = "ServersFile";
				object vDefault = mApplication.Info.DirectoryPath;
				ServersFileName = Conversions.ToString(objServersFile.GetSysParm(ref sRegPath, ref sParm, ref vDefault));
				// GetSysParm returns the default, the application directory, when no path is
				// stored, so either a match with that default or a blank result counts as having
				// no file.
				if ((Operators.CompareString(ServersFileName, mApplication.Info.DirectoryPath, false) == 0) | (Operators.CompareString(Strings.Trim(ServersFileName), "", false) == 0))
				{
					bGetFileName = PromptUser;
				}
				else if (!objFile.FileExists(ServersFileName))
				{
					bGetFileName = PromptUser;
				}
				else
				{
					bGetFileName = false;
				}
			}
			else
			{
				if (!objFile.FileExists(ServersFileName))
				{
					bGetFileName = PromptUser;
				}
				else
				{
					bGetFileName = false;
				}
			}
			msDSSName = "";
			msINIFileName = "";
			if (bGetFileName)
			{
				// Set only when the user was prompted, so the registry is written only for a file
				// the user located or created.
				bConnected = true;
				string sMessage;
				if (objStrings == null)
				{
					objStrings = new Integral.DigitalSENTRY.DSVBResources();
				}
				sMessage = objStrings.GetString("The Servers List file could not be found.") + "\r\n";
				sMessage = sMessage + objStrings.GetString("Would you like to locate the file?") + "\r\n";
				// If the resource has no text for this hint, the English text is used without
				// translation.
				if (Operators.CompareString(Strings.Trim(objStrings.GetString("Clicking No will create a new file")), "", false) == 0)
				{
					sMessage += "(Clicking No will create a new file)\r\n";
				}
				else
				{
					sMessage = sMessage + "(" + objStrings.GetString("Clicking No will create a new file") + ")\r\n";
				}
				DialogReturn = (short) Interaction.MsgBox(sMessage, Constants.vbQuestion | Constants.vbYesNo, objStrings.GetString("File Not Found."));
				if (DialogReturn == (short) MsgBoxResult.Yes)
				{
					string sTemp = "";
					sTemp = LocateFile(ref PromptPath);
					if (Operators.CompareString(sTemp, "", false) == 0)
					{
						sMessage = objStrings.GetString("The Servers List file could not be found.") + "\r\nCanceled by the user";
						Interaction.MsgBox(sMessage, Constants.vbExclamation, "Canceled");
						// On cancel both file names stay empty, so nothing is loaded and mCol
						// keeps whatever it held before.
						return;
					}
					ServersFileName = sTemp;
				}
				else if (DialogReturn == (short) MsgBoxResult.No)
				{
					string sNewFile = "";
					string sPath = Strings.Trim(PromptPath);
					// An empty name makes CreateNewFile show its save dialog, starting in the
					// trimmed PromptPath.
					ServersFileName = CreateNewFile(ref sNewFile, ref sPath);
				}
			}
			if (Operators.CompareString(Strings.LCase(Strings.Right(ServersFileName, 3)), "ini", false) == 0)
			{
				msINIFileName = ServersFileName;
			}
			else if (Operators.CompareString(Strings.LCase(Strings.Right(ServersFileName, 3)), "dss", false) == 0)
			{
				msDSSName = ServersFileName;
			}
			if (bConnected)
			{
				objReg = new dsRegistry();
				string Root;
				string Key;
				string Value;
				object Data;
				string Type;
				if (Operators.CompareString(msINIFileName, "", false) != 0)
				{
					Root = "HKEY_LOCAL_MACHINE";
					Key = "SOFTWARE\\BririFen, Inc.\\DigitalSENTRY\\";
					Value = "ServersFile";
					Data = msINIFileName;
					Type = "string";
					objReg.SetRegistryValue(ref Root, ref Key, ref Value, ref Data, ref Type);
					// Data is passed by reference, so the field takes back whatever value
					// SetRegistryValue leaves in it.
					msINIFileName = Conversions.ToString(Data);
				}
				else if (Operators.CompareString(msDSSName, "", false) != 0)
				{
					Root = "HKEY_LOCAL_MACHINE";
					Key = "SOFTWARE\\BririFen, Inc.\\DigitalSENTRY\\";
					Value = "ServersFile";
					Data = msDSSName;
					Type = "string";
					objReg.SetRegistryValue(ref Root, ref Key, ref Value, ref Data, ref Type);
					msDSSName = Conversions.ToString(Data);
				}
				objReg = null;
			}
			if (Operators.CompareString(msINIFileName, "", false) != 0)
			{
				ReadINIFile(ref UserId, ref Password);
			}
			else if (Operators.CompareString(msDSSName, "", false) != 0)
			{
				ReadDSSFile(ref UserId, ref Password);
			}
			objStrings = null;
			objServersFile = null;
			objReg = null;
			objFile = null;
		}

		/// <summary>
		/// Rebuilds mCol and the recordset from the INI file. Each section other than INIGlobal
		/// becomes one system row, and the UserId and Password passed in are applied to every row.
		/// </summary>
		private void ReadINIFile(ref string UserId, ref string Password)
		{
			bool blnAdded;
			dsIniFile objServers = new dsIniFile();

			blnAdded = false;

			mCol = new Collection();
			CreateRecSet();
			string sSections = "";
			string sSystemName;
			string sKey;
			if (objServers.GetSectionNames(ref msINIFileName))
			{
				sSections = objServers.AllSections;
			}
			string sKeyValue;
			if (Operators.CompareString(sSections, "", false) != 0)
			{
				// GetSectionNames returns the section names in one string, separated by null
				// characters, so splitting on null gives one name per element.
				string[] aSystemNames = Strings.Split(sSections, "\0", -1, CompareMethod.Binary);
				short K = (short) Information.LBound(aSystemNames, 1);
				short M = (short) Information.UBound(aSystemNames, 1);
				var loopTo = M;
				for (; K <= loopTo; K = (short) (K + 1))
				{
					if (Operators.ConditionalCompareObjectNotEqual(aSystemNames[K], mINI_GLOBAL, false))
					{
						sSystemName = Conversions.ToString(aSystemNames[K]);
						blnAdded = true;
						mrecServersFileData.AddNew(Type.Missing, Type.Missing);
						mrecServersFileData.Fields[mINI_SYSTEM_NAME].Value = sSystemName;
						sKey = mINI_AUTOCONNECT;
						sKeyValue = objServers.GetStringValue(ref msINIFileName, ref sSystemName, ref sKey);
						// A numeric value is read as a Boolean, so 0 gives false and any other
						// number, such as 1 or -1, gives true.
						if (Versioned.IsNumeric(sKeyValue))
						{
							mrecServersFileData.Fields[mINI_AUTOCONNECT].Value = Conversions.ToBoolean(sKeyValue);
						}
						else if ((Operators.CompareString(Strings.LCase(Strings.Trim(sKeyValue)), "true", false) == 0) | (Operators.CompareString(Strings.LCase(Strings.Trim(sKeyValue)), "false", false) == 0))
						{
							mrecServersFileData.Fields[mINI_AUTOCONNECT].Value = Conversions.ToBoolean(sKeyValue);
						}
						else
						{
							mrecServersFileData.Fields[mINI_AUTOCONNECT].Value = false;
						}
						sKey = mINI_NETWORK_NAME;
						mrecServersFileData.Fields[mINI_NETWORK_NAME].Value = objServers.GetStringValue(ref msINIFileName, ref sSystemName, ref sKey);
						sKey = mINI_REFRESH;
						sKeyValue = objServers.GetStringValue(ref msINIFileName, ref sSystemName, ref sKey);
						// A numeric value is converted to a 16-bit integer; a number outside
						// -32768 to 32767 makes Conversions.ToShort throw. A value that is not
						// numeric falls back to 20.
						if (Versioned.IsNumeric(sKeyValue))
						{
							mrecServersFileData.Fields[mINI_REFRESH].Value = Conversions.ToShort(sKeyValue);
						}
						else
						{
							mrecServersFileData.Fields[mINI_REFRESH].Value = 20;
						}
						sKey = mINI_TCP;
						sKeyValue = objServers.GetStringValue(ref msINIFileName, ref sSystemName, ref sKey);
						mrecServersFileData.Fields["IPAddress"].Value = sKeyValue;
						mrecServersFileData.Fields["UserId"].Value = UserId;
						mrecServersFileData.Fields["Password"].Value = Password;
						mrecServersFileData.Update(Type.Missing, Type.Missing);
					}
				}
				// BuildCollection runs only if at least one system section was found; otherwise
				// mCol stays as the empty Collection created above.
				if (blnAdded)
				{
					BuildCollection();
				}
			}
			objServers = null;
			return;
		}

		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		private void ReadDSSFile(ref string UserId, ref string Password)
		{
			dsRegistry objReg;
			ADODB.Recordset recReader;
			dsiSystem objSys;
			string sNewFileName;
			string sTemp;
			recReader = new Recordset();
			mCol = new Collection();
			recReader.CursorLocation = CursorLocationEnum.adUseClient;
			recReader.LockType = LockTypeEnum.adLockOptimistic;
			// The .dss path is passed as the recordset source, which opens the file as a saved
			// recordset.
			recReader.Open(msDSSName, Type.Missing, CursorTypeEnum.adOpenUnspecified, LockTypeEnum.adLockUnspecified, -1);
			if (!Information.IsNothing(mrecServersFileData))
			{
				mrecServersFileData = null;
			}
			CreateRecSet();
			while (!recReader.EOF)
			{
				mrecServersFileData.AddNew(Type.Missing, Type.Missing);
				mrecServersFileData.Fields[mINI_AUTOCONNECT].Value = recReader.Fields[mINI_AUTOCONNECT].Value;
				mrecServersFileData.Fields[mINI_NETWORK_NAME].Value = recReader.Fields[mINI_NETWORK_NAME].Value;
				mrecServersFileData.Fields[mINI_SYSTEM_NAME].Value = recReader.Fields[mINI_SYSTEM_NAME].Value;
				mrecServersFileData.Fields["IPAddress"].Value = recReader.Fields["IPAddress"].Value;
				// The .dss rows supply no refresh interval here, so each one gets the value 20,
				// and the credentials come from the caller rather than the file.
				mrecServersFileData.Fields[mINI_REFRESH].Value = 20;
				mrecServersFileData.Fields["UserId"].Value = UserId;
				mrecServersFileData.Fields["Password"].Value = Password;
				mrecServersFileData.Update(Type.Missing, Type.Missing);
				recReader.MoveNext();
			}
			// MoveLast followed by MoveFirst leaves the cursor on the first row before the
			// collection is built. With an empty set, both calls are skipped.
			if (!(mrecServersFileData.BOF && mrecServersFileData.EOF))
			{
				mrecServersFileData.MoveLast();
				mrecServersFileData.MoveFirst();
			}

			BuildCollection();
			if (!Information.IsNothing(recReader))
			{
				recReader.Close();
				recReader = null;
			}
			// Drops the last four characters, the .dss extension, so C:\Data\Servers.dss becomes
			// C:\Data\Servers.ini.
			sNewFileName = Strings.Mid(msDSSName, 1, Strings.Len(msDSSName) - 4);
			sNewFileName += ".ini";
			sTemp = "";
			// A non-empty name means no dialog: any existing INI file at that path is deleted,
			// then the header is written before the systems are saved.
			msINIFileName = CreateNewFile(ref sNewFileName, ref sTemp);
			foreach (dsiSystem tempLoopVar_objSys in mCol)
			{
				objSys = tempLoopVar_objSys;
				sTemp = objSys.SystemName;
				SaveSystem(ref sTemp);
			}
			objSys = null;
			objReg = new dsRegistry();
			string Root;
			string Key;
			string Value;
			object Data;
			string sType;
			Root = "HKEY_LOCAL_MACHINE";
			Key = "SOFTWARE\\BririFen, Inc.\\DigitalSENTRY\\";
			Value = "ServersFile";
			Data = msINIFileName;
			sType = "string";
			objReg.SetRegistryValue(ref Root, ref Key, ref Value, ref Data, ref sType);
			msINIFileName = Conversions.ToString(Data);
			objReg = null;
			return;
		}

		/// <summary>
		/// Number of systems in mCol; this is 0 after construction and before any read.
		/// </summary>
		public int Count
		{
			get
			{
				return mCol.Count;
			}
		}

		/// <summary>
		/// Passes the index or key to the Collection indexer; for a VB Collection, numeric indexes
		/// start at 1.
		/// </summary>
		public dsiSystem this[object vntIndexKey]
		{
			get
			{
				return (dsiSystem) mCol[vntIndexKey];
			}
		}

		public IEnumerator GetEnumerator()
		{
			return mCol.GetEnumerator();
		}

		/// <summary>
		/// A string is used as the key; any other value is converted to an integer position. Only
		/// mCol changes, while the recordset and the INI file stay as they are.
		/// </summary>
		public void Remove(ref object vntIndexKey)
		{
			if (vntIndexKey is string)
			{
				mCol.Remove((string) vntIndexKey);
			}
			else
			{
				mCol.Remove(Conversions.ToInteger(vntIndexKey));
			}
		}

		/// <summary>
		/// Compares the names in mCol case-sensitively first. If that finds nothing, it falls back
		/// to a Collection key lookup, which ignores case, so Alpha can match a key stored as
		/// ALPHA. Any exception gives false.
		/// </summary>
		public bool SystemExists(ref string SystemName)
		{
			bool result;
			bool blnExists;
			dsiSystem objSystem;
			try
			{
				blnExists = false;
				if (mCol.Count > 0)
				{
					foreach (dsiSystem tempLoopVar_objSystem in mCol)
					{
						objSystem = tempLoopVar_objSystem;
						if (Operators.CompareString(objSystem.SystemName, SystemName, false) == 0)
						{
							blnExists = true;
							break;
						}
					}
					objSystem = null;
				}
				if (!blnExists)
				{
					blnExists = CheckSystemExists(ref SystemName);
				}
				result = blnExists;
			}
			catch (Exception)
			{
				result = false;
			}
			return result;
		}

		private bool CheckSystemExists(ref string SystemName)
		{
			bool result;
			try
			{
				result = mCol.Contains(SystemName);
			}
			catch (Exception)
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Builds the recordset on the client with no connection, using seven appended columns.
		/// IPAddress holds 15 characters, just enough for 255.255.255.255. Rows are kept sorted by
		/// SystemName. Any exception is swallowed, and the field may then hold a recordset that is
		/// only partly set up.
		/// </summary>
		private void CreateRecSet()
		{
			try
			{
				mrecServersFileData = new Recordset();
				mrecServersFileData.ActiveConnection = null;
				mrecServersFileData.CursorLocation = CursorLocationEnum.adUseClient;
				mrecServersFileData.LockType = LockTypeEnum.adLockOptimistic;
				mrecServersFileData.Fields.Append(mINI_SYSTEM_NAME, DataTypeEnum.adVarChar, 128, FieldAttributeEnum.adFldUnspecified, Type.Missing);
				mrecServersFileData.Fields.Append("IPAddress", DataTypeEnum.adVarChar, 15, FieldAttributeEnum.adFldUnspecified, Type.Missing);
				mrecServersFileData.Fields.Append(mINI_AUTOCONNECT, DataTypeEnum.adBoolean, 0, FieldAttributeEnum.adFldUnspecified, Type.Missing);
				mrecServersFileData.Fields.Append(mINI_REFRESH, DataTypeEnum.adSmallInt, 0, FieldAttributeEnum.adFldUnspecified, Type.Missing);
				mrecServersFileData.Fields.Append(mINI_NETWORK_NAME, DataTypeEnum.adVarChar, 128, FieldAttributeEnum.adFldUnspecified, Type.Missing);
				mrecServersFileData.Fields.Append("UserId", DataTypeEnum.adVarChar, 128, FieldAttributeEnum.adFldUnspecified, Type.Missing);
				mrecServersFileData.Fields.Append("Password", DataTypeEnum.adVarChar, 128, FieldAttributeEnum.adFldUnspecified, Type.Missing);
				mrecServersFileData.Open(Type.Missing, Type.Missing, CursorTypeEnum.adOpenUnspecified, LockTypeEnum.adLockUnspecified, -1);
				mrecServersFileData.Sort = mINI_SYSTEM_NAME;
			}
			catch (Exception)
			{
			}
		}

		private void Class_Initialize_Renamed()
		{
			mCol = new Collection();
		}

		/// <summary>
		/// The constructor gives mCol an empty Collection, so Count, enumeration and SystemExists
		/// work before any file is read.
		/// </summary>
		public dsServerFile() : base()
		{
			Class_Initialize_Renamed();
		}

		private void Class_Terminate_Renamed()
		{
			// Releases the recordset, resource and collection references.
			if (!Information.IsNothing(mrecServersFileData))
			{
				mrecServersFileData = null;
			}
			mobjSTR = null;
			mCol = null;
		}

		/// <summary>
		/// Looks up sKey in the resources and returns sDefault when the result is empty or only
		/// spaces; sKey and sDefault are not changed.
		/// </summary>
		private string GetMyString(ref string sKey, ref string sDefault)
		{
			if (mobjSTR == null)
			{
				mobjSTR = new Integral.DigitalSENTRY.DSVBResources();
			}
			string sMessage = mobjSTR.GetString(sKey);
			if (Operators.CompareString(Strings.Trim(sMessage), "", false) == 0)
			{
				sMessage = sDefault;
			}
			return sMessage;
		}
	}
}
