using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace dsServersFile
{
	public partial class dsServerFile
	{
		/// <summary>
		/// Refills the collection from the recordset, in its order (sorted by system name), one
		/// dsiSystem per row keyed by its system name and numbered from 1. Null fields keep the
		/// dsiSystem defaults, and an address that fails IPAddressIsValid stays empty.
		/// </summary>
		private void BuildCollection()
		{
			dsiSystem objSys;
			short iSystemID = 0;
			mCol = new Collection();
			if (mrecServersFileData.RecordCount > 0)
			{
				mrecServersFileData.MoveFirst();
			}
			while (!mrecServersFileData.EOF)
			{
				objSys = new dsiSystem();
				if (!Information.IsDBNull(mrecServersFileData.Fields[mINI_SYSTEM_NAME].Value))
				{
					objSys.SystemName = Conversions.ToString(mrecServersFileData.Fields[mINI_SYSTEM_NAME].Value);
				}
				if (!Information.IsDBNull(mrecServersFileData.Fields[mINI_AUTOCONNECT].Value))
				{
					objSys.AutoConnect = Conversions.ToBoolean(mrecServersFileData.Fields[mINI_AUTOCONNECT].Value);
				}
				if (!Information.IsDBNull(mrecServersFileData.Fields[mINI_NETWORK_NAME].Value))
				{
					objSys.NetworkName = Conversions.ToString(mrecServersFileData.Fields[mINI_NETWORK_NAME].Value);
				}
				if (!Information.IsDBNull(mrecServersFileData.Fields[mINI_REFRESH].Value))
				{
					objSys.RefreshInterval = Conversions.ToShort(mrecServersFileData.Fields[mINI_REFRESH].Value);
				}
				if (!Information.IsDBNull(mrecServersFileData.Fields["IPAddress"].Value))
				{
					objSys.TCPIPAddress = Conversions.ToString(mrecServersFileData.Fields["IPAddress"].Value);
				}
				if (!Information.IsDBNull(mrecServersFileData.Fields["UserId"].Value))
				{
					objSys.UserId = Conversions.ToString(mrecServersFileData.Fields["UserId"].Value);
				}
				if (!Information.IsDBNull(mrecServersFileData.Fields["Password"].Value))
				{
					objSys.Password = Conversions.ToString(mrecServersFileData.Fields["Password"].Value);
				}
				iSystemID = (short)(iSystemID + 1);
				objSys.SystemID = iSystemID;
				mCol.Add(objSys, objSys.SystemName, null, null);
				mrecServersFileData.MoveNext();
			}
		}

		/// <summary>
		/// Writes the system's section to the INI file from the collection: AutoConnect (True or
		/// False), NetworkName, RefreshInterval and TCPIPAddress. User id and password are not
		/// written; ReadFile hands its own to every system.
		/// </summary>
		private void SaveSystem(ref string SystemName)
		{
			dsIniFile objINI = new dsIniFile();
			dsiSystem objSys = (dsiSystem)mCol[SystemName];
			string sSection = objSys.SystemName;
			string sKey;
			string sValue;
			sKey = mINI_AUTOCONNECT;
			sValue = Conversions.ToString(objSys.AutoConnect);
			objINI.WriteStringValue(ref msINIFileName, ref sSection, ref sKey, ref sValue);
			sKey = mINI_NETWORK_NAME;
			sValue = objSys.NetworkName;
			objINI.WriteStringValue(ref msINIFileName, ref sSection, ref sKey, ref sValue);
			sKey = mINI_REFRESH;
			sValue = Conversions.ToString(objSys.RefreshInterval);
			objINI.WriteStringValue(ref msINIFileName, ref sSection, ref sKey, ref sValue);
			sKey = mINI_TCP;
			sValue = objSys.TCPIPAddress;
			objINI.WriteStringValue(ref msINIFileName, ref sSection, ref sKey, ref sValue);
			objSys = null;
			objINI = null;
		}
	}
}
