/*
 * Keeps user rights, login details and database version state for several systems. Each system is
 * stored under its id, as a string key, in parallel Visual Basic collections. Add must run first
 * for an id: it creates a dsUserRight with starting flags, a clsMyConnection holding the given
 * credentials, and a clsDBVER; Remove drops all three. ReadSecurity and DefineSecurity copy that
 * system's credentials into the right object's own connection before loading or saving roles.
 * UserRightsSummary merges the flags of every system into one object. Several methods catch
 * exceptions and clear them through ProjectData, so failures there show up only as unchanged
 * flags, false, or a returned message.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using ADODB;
//
//   .Net ProgID: dsUserRights_NET.dsUserRights
//
namespace dalteVia
{
	[System.Runtime.InteropServices.ProgId("dsUserRights_NET.dsUserRights")]
	public partial class dsUserRights : System.Collections.IEnumerable
	{
		//local variable to hold collection
		Microsoft.VisualBasic.Collection mobjMyUserRights = null;
		//local variable to hold connection collection
		Microsoft.VisualBasic.Collection mobjMyConnections = null;
		/// <summary>
		/// Holds one clsDBVER per system id, so DBVersion can store a fetched version and compare
		/// it again on later calls.
		/// </summary>
		Microsoft.VisualBasic.Collection mcolDBVersion = null;
		//Error handling
		string sExtendedErrorString;
		int sExtendedErrorNumber;
		string mDBVersion;
		//dimension collection variables
		Microsoft.VisualBasic.Collection mCol;
		bool isFirstDBCallConnected = false;

		public int ExtendedErrorNumber
		{
			get
			{
				return sExtendedErrorNumber;
			}
		}

		public string ExtendedErrorString
		{
			get
			{
				return sExtendedErrorString;
			}
		}

		//****************************************************
		// This indexed property returns the connection
		// info (username,password,server) maintained for
		// each SYSTEM so as to avoid excessive logins
		//
		//****************************************************
        [System.Runtime.CompilerServices.IndexerName("ConnectionInfo")]
		public clsMyConnection this[int SystemId]
		{
			get
			{
				// The id is turned into a string so the Collection looks it up as a key; an id
				// that was never added throws instead of returning null.
				return (clsMyConnection)mobjMyConnections[Conversions.ToString(SystemId)];
			}
		}

		public dsUserRight get_Item(object vntIndexKey)
		{
			// A numeric index is read as a 1-based position and a string as a system key. So
			// get_Item(2) is the second system added, while get_Item("2") is system 2.
			return (dsUserRight)mCol[RuntimeHelpers.GetObjectValue(vntIndexKey)];
        }

		public int Count
		{
			get
			{
				// Counts systems added through Add, since each one gets exactly one entry in mCol.
				return mCol.Count;
			}
		}

        public bool IsFirstTimeSqlLogin
        {
            get
            {
                return isFirstDBCallConnected;
            }
        }

		public System.Collections.IEnumerator GetEnumerator()
		{
			// Enumerates only the dsUserRight objects, in the order their systems were added.
			return mCol.GetEnumerator();
		}

		//****************************************************
		// Returns the role string held for the given system
		//****************************************************
		public string get_UserRoles(int SystemId)
		{
            // Reads RoleString late-bound from the system's dsUserRight, so a missing id throws
            // here rather than returning an empty string.
            return Conversions.ToString(NewLateBinding.LateGet(mCol[Conversions.ToString(SystemId)], null, "RoleString", new object[]{}, null, null, null));
        }

		/// <summary>
		/// Clears the user rights held for the given system
		/// </summary>
		/// <param name="SystemId"></param>
		public void SetToFalse(int SystemId)
		{
            Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();

			try
			{
                // An unknown id throws here and the catch swallows it, leaving every object
                // untouched.
                dsUserRight objUserRight= (dsUserRight)mCol[Conversions.ToString(SystemId)];

                // Clears every flag, including ChangePassword and the two Disable monitor flags
                // that Add starts as true.
                objUserRight.AudioDefaultOn = false;
                objUserRight.AudioMonitor = false;
                objUserRight.AnalogOutputUser = false;
                objUserRight.ChangeColors = false;
                objUserRight.ReportsInClient = false;
                objUserRight.PTZUser = false;
                objUserRight.ZoneAdmin = false;
                objUserRight.AlarmActivity = false;
                objUserRight.AlarmClearer = false;
                objUserRight.ApplicationExit = false;
                objUserRight.ChangePassword = false;
                objUserRight.ConfigManager = false;
                objUserRight.ConfigViewer = false;
                objUserRight.DatabaseAdmin = false;
                objUserRight.DeleteComputer = false;
                objUserRight.DisableErrorMonitor = false;
                objUserRight.DisableEventMonitor = false;
                objUserRight.ErrorViewer = false;
                objUserRight.EventViewer = false;
                objUserRight.ExportUser = false;
                objUserRight.InformationalMessage = false;
                objUserRight.LiveVideo = false;
                objUserRight.ManualRecord = false;
                objUserRight.NoConfig = false;
                objUserRight.PointStatus = false;
                objUserRight.PointStatusViewer = false;
                objUserRight.PrintUser = false;
                objUserRight.RecordedVideoViewer = false;
                objUserRight.TapeInfo = false;
                objUserRight.TapeRequest = false;
                objUserRight.UserAdmin = false;
                objUserRight.WarningMessage = false;
                objUserRight.CriticalMessage = false;
            }
			catch (System.Exception ex)
			{
                // The error is recorded and at once cleared, so callers cannot tell that the reset
                // failed.
                Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
                Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			}
		}


        //****************************************************

		public void Add(int SystemId, string UserName, string Password, string ServerIP)
		{
			clsMyConnection obcNew;
			dsUserRight objTemp = new dsUserRight();
			clsDBVER obcVer;

			obcNew = new clsMyConnection();
			//-------------------------------------------------
			//   Set the Connection String Information
			//   that all objects in this collection will share
			//-------------------------------------------------
			{
                clsMyConnection withBlock = obcNew;
                // These credentials become the system's entry in mobjMyConnections and are copied
                // into the right object on each read or save.
                withBlock.UserName = UserName;
                withBlock.Password = Password;
                withBlock.ServerIP = ServerIP;
			}
            //-----------------------------------------------------
            // The User Rights are initialized to false except
            //     ChangePassword
            //     Disable Event Monitor
            //     Disable Error Monitor
            //-----------------------------------------------------
			{
                dsUserRight withBlock = objTemp;

				// Flags not assigned in this block, such as ZoneAdmin or ErrorViewer, keep
				// whatever dsUserRight starts them with.
				withBlock.AnalogOutputUser = false;
				withBlock.AudioDefaultOn = false;
				withBlock.AudioMonitor = false;
				withBlock.ChangeColors = false;
				withBlock.ReportsInClient = false;
				withBlock.UserAdmin = false;
				withBlock.RecordedVideoViewer = false;
				withBlock.PrintUser = false;
				withBlock.PointStatusViewer = false;
				withBlock.PointStatus = false;
				withBlock.NoConfig = false;
				withBlock.LiveVideo = false;
				withBlock.ExportUser = false;
				withBlock.EventViewer = false;
				withBlock.ConfigViewer = false;
				withBlock.ConfigManager = false;
				withBlock.AlarmClearer = false;
				withBlock.AlarmActivity = false;
				withBlock.ManualRecord = false;
				withBlock.ChangePassword = true;
				withBlock.DisableErrorMonitor = true;
				withBlock.DisableEventMonitor = true;
				withBlock.TapeInfo = false;
				withBlock.TapeRequest = false;
				withBlock.DatabaseAdmin = false;
				withBlock.DeleteComputer = false;
				withBlock.PTZUser = false;
			}
			// Adding a key that already exists throws. Because mCol is filled first, a repeated id
			// fails before the connection and version entries are added.
			mCol.Add(objTemp, Conversions.ToString(SystemId), null, null);
			mobjMyConnections.Add(obcNew, Conversions.ToString(SystemId), null, null);
            // Initializing the new dsVersion Object with the SystemId.
			obcVer = new clsDBVER();
			obcVer.SystemId = SystemId;
			mcolDBVersion.Add(obcVer, Conversions.ToString(SystemId), null, null);
			obcVer = null;
			objTemp = null;
			obcNew = null;
		}

        // Remove an item from the Collection
        public void Remove(ref object vntIndexKey)
        {
            if (this.mCol != null)
            {
                // The key is tested as text and removal is late-bound with the same text, so
                // a numeric key removes by system id.
                if (this.mCol.Contains(Conversions.ToString(vntIndexKey)))
                {
                    object[] paramArray = new object[] { Conversions.ToString(vntIndexKey) };
                    bool[] copyBack = new bool[] { true };
                    // Calls Collection.Remove late-bound with the key as text. copyBack writes
                    // that text back through the ref parameter, so the caller's variable can come
                    // back as a string.
                    NewLateBinding.LateCall(this.mCol, null, "Remove", paramArray, null, null, copyBack, true);
                    if (copyBack[0])
                    {
                        vntIndexKey = RuntimeHelpers.GetObjectValue(paramArray[0]);
                    }
                }
            }
            // The version entry added in Add is removed from mcolDBVersion too, so Add can be
            // called again with the same id after Remove.
            if (this.mcolDBVersion != null && this.mcolDBVersion.Contains(Conversions.ToString(vntIndexKey)))
            {
                this.mcolDBVersion.Remove(Conversions.ToString(vntIndexKey));
            }
            // Each collection is checked for the key separately: a key missing from one is still
            // removed from the others, and an unknown key does nothing.
            if (this.mobjMyConnections != null)
            {
                if (this.mobjMyConnections.Contains(Conversions.ToString(vntIndexKey)))
                {
                    object[] paramArray = new object[] { Conversions.ToString(vntIndexKey) };
                    bool[] copyBack = new bool[] { true };
                    NewLateBinding.LateCall(this.mobjMyConnections, null, "Remove", paramArray, null, null, copyBack, true);
                    if (copyBack[0])
                    {
                        vntIndexKey = RuntimeHelpers.GetObjectValue(paramArray[0]);
                    }
                }
            }
        }

		public dsUserRights()
		{
			// All collections start empty; Add fills them one system at a time.
			mCol = new Microsoft.VisualBasic.Collection();
			mobjMyConnections = new Microsoft.VisualBasic.Collection();
			mobjMyUserRights = new Microsoft.VisualBasic.Collection();
			mcolDBVersion = new Microsoft.VisualBasic.Collection();
		}


		//**********************************************************
		//  Define Security for a particular database
		//**********************************************************
		public string DefineSecurity(int SystemId, string ForUserName, string UserRoles)
		{
			// An empty result means success; it also comes back empty when the connection info is
			// not valid, so an empty string does not prove the save happened. An exception returns
			// its message.
			string result = "";

			dsUserRight objTemp;

			// Resets the Visual Basic error state on entry so that an earlier error does not carry
			// into this call.
			Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();

			try
			{
				result = "";

				string sSystemKey = Conversions.ToString(SystemId);
				// Proceeds only when the system's stored connection passes its own check. An
				// unknown id throws here, and its message is returned.
				if (Conversions.ToBoolean(NewLateBinding.LateGet(mobjMyConnections[sSystemKey], null, "ConnectionInfoValid", new object[]{}, null, null, null)))
				{
					objTemp = (dsUserRight)mCol[sSystemKey];
                    // Credentials are copied fresh on every call, so changes made through the
                    // ConnectionInfo indexer apply to the next save.
                    objTemp.ConnectionInfo.UserName = Conversions.ToString(NewLateBinding.LateGet(mobjMyConnections[sSystemKey], null, "UserName", new object[]{}, null, null, null));
					objTemp.ConnectionInfo.Password = Conversions.ToString(NewLateBinding.LateGet(mobjMyConnections[sSystemKey], null, "Password", new object[]{}, null, null, null));
					objTemp.ConnectionInfo.ServerIP = Conversions.ToString(NewLateBinding.LateGet(mobjMyConnections[sSystemKey], null, "ServerIP", new object[]{}, null, null, null));
					objTemp.UserName = ForUserName;
					// RoleString carries the roles to save, and SaveRoles works on this object
					// with the connection just copied in.
					objTemp.RoleString = UserRoles;
					if (objTemp.SaveRoles())
					{
						result = "";
					}
					else
					{
						// On failure the role message wins; the extended error text is used only
						// when the role message is empty.
						if (Operators.CompareString(objTemp.RoleMsgString, "", false) == 0)
						{
							result = objTemp.ErrorExtendedString;
						}
						else
						{
							result = objTemp.RoleMsgString;
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
				// The exception's message becomes the result, so callers see a failure description
				// instead of the empty success string.
				result = ex.Message;
				Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			}

			return result;
		}

		public void ReadSecurity(int SystemId, string ForUserName)
		{
			Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();

			try
			{
				dsUserRight objTemp;

				string sSystemKey = Conversions.ToString(SystemId);
				// Nothing is read when the connection check fails, and the dsUserRight keeps its
				// previous flags.
				if (Conversions.ToBoolean(NewLateBinding.LateGet(mobjMyConnections[sSystemKey], null, "ConnectionInfoValid", new object[]{}, null, null, null)))
				{
					objTemp = (dsUserRight)mCol[sSystemKey];
					{
					    var withBlock = objTemp;
					    withBlock.ConnectionInfo.UserName = Conversions.ToString(NewLateBinding.LateGet(mobjMyConnections[sSystemKey], null, "UserName", new object[]{}, null, null, null));
					    withBlock.ConnectionInfo.Password = Conversions.ToString(NewLateBinding.LateGet(mobjMyConnections[sSystemKey], null, "Password", new object[]{}, null, null, null));
					    withBlock.ConnectionInfo.ServerIP = Conversions.ToString(NewLateBinding.LateGet(mobjMyConnections[sSystemKey], null, "ServerIP", new object[]{}, null, null, null));
					    withBlock.UserName = ForUserName;
					    // Locks on this collection object so that two ReadSecurity calls on it do
					    // not load roles at the same time; the other methods here take no lock.
					    lock (this)
					    {
					        withBlock.GetMyRoles();
					    }
					}
				}
			}
			catch (System.Exception ex)
			{
				// Failures are cleared silently, so callers must inspect the rights afterwards to
				// judge what was loaded.
				Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
				Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			}
		}

		public string AllRightsTextAsString()
		{
			string result;

			// Uses a new dsUserRight that is not tied to any system, so the text does not depend
			// on what was added.
			dsUserRight objUserRight = new dsUserRight();
			string strMyRoles = objUserRight.AllRolesTextAsString();

			objUserRight = null;

			result = strMyRoles;

			return result;
		}

		//*****************************************************
		// This function returns a dsUserRight object holding
		// every right granted on any of the systems
		//*****************************************************
		public dsUserRight UserRightsSummary()
		{
			dsUserRight result;

			dsUserRight objUserRight;

			// Like Add, the baseline sets ChangePassword and both Disable monitor flags to true,
			// so those three are true in every summary.
			objUserRight = new dsUserRight();
			{
			    var withBlock = objUserRight;
			    withBlock.AudioDefaultOn = false;
			    withBlock.AudioMonitor = false;
			    withBlock.AnalogOutputUser = false;
			    withBlock.ChangeColors = false;
			    withBlock.ReportsInClient = false;
			    withBlock.ZoneAdmin = false;
			    withBlock.AlarmActivity = false;
			    withBlock.AlarmClearer = false;
			    withBlock.ApplicationExit = false;
			    withBlock.ApplicationExit = false;
			    withBlock.ConfigManager = false;
			    withBlock.ConfigViewer = false;
			    withBlock.EventViewer = false;
			    withBlock.ExportUser = false;
			    withBlock.LiveVideo = false;
			    withBlock.NoConfig = false;
			    withBlock.PointStatus = false;
			    withBlock.PointStatusViewer = false;
			    withBlock.PrintUser = false;
			    withBlock.RecordedVideoViewer = false;
			    withBlock.UserAdmin = false;
			    withBlock.ErrorViewer = false;
			    withBlock.ChangePassword = true;
			    withBlock.DisableErrorMonitor = true;
			    withBlock.DisableEventMonitor = true;
			    withBlock.DatabaseAdmin = false;
			    withBlock.DeleteComputer = false;
			    withBlock.InformationalMessage = false;
			    withBlock.WarningMessage = false;
			    withBlock.CriticalMessage = false;
			    withBlock.PTZUser = false;
			}

			// Merges by logical OR: a right granted on any system is granted in the summary. For
			// example, LiveVideo true on system 1 and false on system 2 gives true. With no
			// systems added, the baseline is returned as is.
			foreach (dsUserRight objSystemRight in mCol)
			{
			    //----------------------------
			    // Match up the User Rights
			    //----------------------------

			    if (objSystemRight.AudioDefaultOn) objUserRight.AudioDefaultOn = true;
			    if (objSystemRight.AudioMonitor) objUserRight.AudioMonitor = true;
			    if (objSystemRight.AnalogOutputUser) objUserRight.AnalogOutputUser = true;
			    if (objSystemRight.ChangeColors) objUserRight.ChangeColors = true;
			    if (objSystemRight.ReportsInClient) objUserRight.ReportsInClient = true;
			    if (objSystemRight.PTZUser) objUserRight.PTZUser = true;
			    if (objSystemRight.ZoneAdmin) objUserRight.ZoneAdmin = true;
			    if (objSystemRight.InformationalMessage) objUserRight.InformationalMessage = true;
			    if (objSystemRight.WarningMessage) objUserRight.WarningMessage = true;
			    if (objSystemRight.CriticalMessage) objUserRight.CriticalMessage = true;
			    if (objSystemRight.DeleteComputer) objUserRight.DeleteComputer = true;
			    if (objSystemRight.DatabaseAdmin) objUserRight.DatabaseAdmin = true;
			    if (objSystemRight.ErrorViewer) objUserRight.ErrorViewer = true;
			    if (objSystemRight.AlarmActivity) objUserRight.AlarmActivity = true;
			    if (objSystemRight.AlarmClearer) objUserRight.AlarmClearer = true;
			    if (objSystemRight.ApplicationExit) objUserRight.ApplicationExit = true;
			    if (objSystemRight.ConfigManager) objUserRight.ConfigManager = true;
			    if (objSystemRight.ConfigViewer) objUserRight.ConfigViewer = true;
			    if (objSystemRight.EventViewer) objUserRight.EventViewer = true;
			    if (objSystemRight.ExportUser) objUserRight.ExportUser = true;
			    if (objSystemRight.LiveVideo) objUserRight.LiveVideo = true;
			    if (objSystemRight.NoConfig) objUserRight.NoConfig = true;
			    if (objSystemRight.PointStatus) objUserRight.PointStatus = true;
			    if (objSystemRight.PointStatusViewer) objUserRight.PointStatusViewer = true;
			    if (objSystemRight.PrintUser) objUserRight.PrintUser = true;
			    if (objSystemRight.RecordedVideoViewer) objUserRight.RecordedVideoViewer = true;
			    if (objSystemRight.UserAdmin) objUserRight.UserAdmin = true;
			    // ManualRecord, TapeInfo and TapeRequest are not set in the baseline, so they keep
			    // dsUserRight's starting values unless some system grants them.
			    if (objSystemRight.ManualRecord) objUserRight.ManualRecord = true;
			    if (objSystemRight.ChangePassword) objUserRight.ChangePassword = true;
			    if (objSystemRight.DisableErrorMonitor) objUserRight.DisableErrorMonitor = true;
			    if (objSystemRight.DisableEventMonitor) objUserRight.DisableEventMonitor = true;
			    if (objSystemRight.TapeInfo) objUserRight.TapeInfo = true;
			    if (objSystemRight.TapeRequest) objUserRight.TapeRequest = true;
			}

			result = objUserRight;

			return result;
		}

		public bool AddUserWithEncryptedPassword(int SystemId, string UserName, object EncryptedPassword, int PasswordSize)
		{
			bool result;

			bool ReturnAddUserEx;

			// Passes an empty plain password and marks the password as already encrypted, with the
			// given size.
			ReturnAddUserEx = this.AddUserEx(SystemId, UserName, "", true, RuntimeHelpers.GetObjectValue(EncryptedPassword), PasswordSize);
			result = ReturnAddUserEx;
			
			return result;
		}

		public bool AddUser(int SystemId, string UserName, string Password)
		{
			bool result;

			object EncryptedPassword = new object();

			bool ReturnAddUserEx;

			// Passes an empty object and size 0 as the encrypted-password arguments, with the
			// encrypted flag false alongside the plain Password.
			ReturnAddUserEx = this.AddUserEx(SystemId, UserName, Password, false, RuntimeHelpers.GetObjectValue(EncryptedPassword), 0);
			result = ReturnAddUserEx;
			
			return result;
		}

		//*****************************************************
		//    Verify the DB Version Number
		//    IS equal to, or greater than
		//    CheckVersion dependent upon the Boolean flag
		//    returned.
		//*****************************************************
		private bool DBVersion(string CheckVersion, int SystemId)
		{
		    Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();	
		    bool result;
			
			clsDBVER objVersion = null;
			bool bReturn;

			try
			{
				bReturn = false;
				// Looking up an id that was never added throws, and the catch turns that into
				// false.
				objVersion = (clsDBVER) this.mcolDBVersion[Conversions.ToString(SystemId)];

				if (objVersion != null)
				{
					// A stored version is compared directly. Otherwise it is fetched through
					// GetDBVersion and stored on the entry, then VersionSet is tested again; a
					// fetch that leaves it unset yields false, and the next call fetches again.
					if (objVersion.VersionSet)
						bReturn = modMain.DBVersionCheck(objVersion.DBVersion, CheckVersion);
					else
					{
						objVersion.DBVersion = this.GetDBVersion(SystemId);

						if (objVersion.VersionSet)
							bReturn = modMain.DBVersionCheck(objVersion.DBVersion, CheckVersion);
					}
					objVersion = null;
				}

				result = bReturn;
			}
			catch(System.Exception ex)
			{
                Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
                
                if (objVersion != null)
					objVersion = null;
				
				// Any failure, including a missing id, reports the version check as not met.
				result = false;

				Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			}
			
			return result;
		}

    }
}
