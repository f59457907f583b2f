/*
 * Loads the list of cameras that the connection's user may see from an ADO database and hands each
 * row to listeners through events. GetData and NumberOfCameras build the recordset lazily, only
 * when none is cached and the connection info passes its check. BuildCameraList asks AllCameras
 * whether the user holds the CAMERA_ALL assignment, then queries either every camera or only the
 * user's assigned ones, ordered by SortBy. The recordset stays cached until ResetCameraData drops
 * it, so a sort or user change takes effect only after a reset. GetData raises CameraData once per
 * row and CameraDataDone at the end, and the Continue flag lets a handler stop the pass early.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using ADODB;
//
//    .Net ProgID:  dsCamera_NET.dsCamera
//
namespace dalteVia
{
	[System.Runtime.InteropServices.ProgId("dsCamera_NET.dsCamera")]
	public class dsCamera
	{

		/// <summary>
		/// Sort keys are numbered from 1 so the SortBy setter can range-check them against
		/// MAX_SORT_BY.
		/// </summary>
		public enum dsCameraSortBy
		{
			dsSortCameraName = 1,
			dsSortDisplayText = 2,
			dsSortTCPIPAddress = 3
		}

		public delegate void CameraDataDoneEventHandler();
		/// <summary>
		/// GetData raises this once after the row loop ends, even when Continue stopped the loop
		/// early. It is not raised when the query returned no rows.
		/// </summary>
		public event CameraDataDoneEventHandler CameraDataDone;

		/// <summary>
		/// In the row data passed to CameraData, NULL text fields arrive as empty strings and a
		/// NULL port arrives as 0. The six coordinates come either all as stored or all as
		/// defaults.
		/// </summary>
		public delegate void CameraDataEventHandler(string CameraName, string DisplayText, string TCPIPAddress, int PortNumber, short TimeX, short TimeY, short DateX, short DateY, short DisplayTextX, short DisplayTextY);
		public event CameraDataEventHandler CameraData;

		//************************************************
		//  Local variable storage
		//************************************************
		//We want to keep this variable to 3
		private const short MAX_SORT_BY = 3;
		/// <summary>
		/// Created in the constructor and never replaced; every query here runs on this instance,
		/// and callers reach it through ConnectionInfo.
		/// </summary>
		private clsMyConnection mobjMyConnection;
		/// <summary>
		/// Starts true and only the Continue_Renamed setter changes it; GetData does not reset it,
		/// so once a handler sets it false, later passes raise no CameraData until it is set true
		/// again.
		/// </summary>
		private bool mbContinue;
		private dsCameraSortBy mSortBy;

		//As we only return our data
		//in one standard sequential
		//Recordset we will need a
		//variable to keep track
		//of whether we returned
		//records or not
		private bool mbRecordsReturned;
		/// <summary>
		/// Cached query result; null means the next GetData or NumberOfCameras call must rebuild
		/// it.
		/// </summary>
		private Recordset mrecCameraList;

		public void GetData()
		{
			//****************************************
			// Build the Recordset if it has not
			// already been built
			//****************************************
			if ((mrecCameraList == null) && ConnectionInfoValid())
			{
				BuildCameraList();
			}

			// When mbRecordsReturned is false the query found no rows, and neither event fires.
			if ((mrecCameraList != null) && mbRecordsReturned)
			{
				short TimeX = 0;
				short TimeY = 0;
				short DateX = 0;
				short DateY = 0;
				short TextX = 0;
				short TextY = 0;
				int PortNumber;

				string CameraName;
				string CameraDisplayText;
				string CameraAddress;

				// Rewinds so that every GetData call replays the cached list from its first row,
				// even after an earlier pass reached EOF.
				mrecCameraList.MoveFirst();

				// Stops at end of data or once Continue_Renamed is false. The flag is read before
				// each row, so a handler that clears it lets the current row finish first.
				while (!(mrecCameraList.EOF || !mbContinue))
				{
					//Camera Name
					if (Convert.IsDBNull(RuntimeHelpers.GetObjectValue(mrecCameraList.Fields["CameraName"].Value)))
					{
						CameraName = Strings.Trim("");
					}
					else
					{
						CameraName = Strings.Trim(Conversions.ToString(mrecCameraList.Fields["CameraName"].Value));
					}

					//Camera Display Text
					if (Convert.IsDBNull(RuntimeHelpers.GetObjectValue(mrecCameraList.Fields["DisplayText"].Value)))
					{
						CameraDisplayText = Strings.Trim("");
					}
					else
					{
						CameraDisplayText = Strings.Trim(Conversions.ToString(mrecCameraList.Fields["DisplayText"].Value));
					}

					//IPAddress
					if (Convert.IsDBNull(RuntimeHelpers.GetObjectValue(mrecCameraList.Fields["TCPIPAddress"].Value)))
					{
						CameraAddress = Strings.Trim("");
					}
					else
					{
						CameraAddress = Strings.Trim(Conversions.ToString(mrecCameraList.Fields["TCPIPAddress"].Value));
					}

					//PortNumber
					if (Convert.IsDBNull(RuntimeHelpers.GetObjectValue(mrecCameraList.Fields["PortNumber"].Value)))
					{
						PortNumber = 0;
					}
					else
					{
						PortNumber = Conversions.ToInteger(mrecCameraList.Fields["PortNumber"].Value);
					}

					if (Convert.IsDBNull(RuntimeHelpers.GetObjectValue(mrecCameraList.Fields["TimeDisplayX"].Value)) || Convert.IsDBNull(RuntimeHelpers.GetObjectValue(mrecCameraList.Fields["TimeDisplayY"].Value)) || Convert.IsDBNull(RuntimeHelpers.GetObjectValue(mrecCameraList.Fields["DateDisplayX"].Value)) || Convert.IsDBNull(RuntimeHelpers.GetObjectValue(mrecCameraList.Fields["DateDisplayY"].Value)) || Convert.IsDBNull(RuntimeHelpers.GetObjectValue(mrecCameraList.Fields["TextDisplayX"].Value)) || Convert.IsDBNull(RuntimeHelpers.GetObjectValue(mrecCameraList.Fields["TextDisplayY"].Value)))
					{
						//ERROR CONDITION:
						//  If any of the fields are NULL then
						//  set all of the fields to default coordinates of 10,0 (Time)
						//                                                   5,0  (Date)
						//                                                   0,0  (Text)
						TimeX = 10;
						TimeY = 0;
						DateX = 5;
						DateY = 0;
						TextX = 0;
						TextY = 0;
					}
					else
					{
						// The stored values are converted with Conversions.ToShort, so a value
						// outside the short range throws here.
						TimeX = Conversions.ToShort(mrecCameraList.Fields["TimeDisplayX"].Value);
						TimeY = Conversions.ToShort(mrecCameraList.Fields["TimeDisplayY"].Value);
						DateX = Conversions.ToShort(mrecCameraList.Fields["DateDisplayX"].Value);
						DateY = Conversions.ToShort(mrecCameraList.Fields["DateDisplayY"].Value);
						TextX = Conversions.ToShort(mrecCameraList.Fields["TextDisplayX"].Value);
						TextY = Conversions.ToShort(mrecCameraList.Fields["TextDisplayY"].Value);
					}

					// Handlers run synchronously, once per row, before the cursor moves on.
					if (this.CameraData != null)
						this.CameraData(CameraName, CameraDisplayText, CameraAddress, PortNumber, TimeX, TimeY, DateX, DateY, TextX, TextY);

					mrecCameraList.MoveNext();
				}

				if (this.CameraDataDone != null)
					this.CameraDataDone();
			}
		}

		/// <summary>
		/// Drops the cached list so the next GetData or NumberOfCameras queries again with the
		/// current SortBy and user.
		/// </summary>
		public void ResetCameraData()
		{
			if (mrecCameraList != null)
			{
				mrecCameraList = null;
			}
		}

		//Returns or sets flag
		//for continuance.  Solely
		//for user interface.
		public bool Continue_Renamed
		{
			get
			{
				return mbContinue;
			}
			set
			{
				mbContinue = value;
			}
		}

		public dsCameraSortBy SortBy
		{
			get
			{
				return mSortBy;
			}
			set
			{
				// Values outside 1..3 are ignored without error and the previous sort stays. For
				// example, setting (dsCameraSortBy)4 leaves DisplayText ordering, the default, in
				// place.
				if (((int)value >= 1) & ((int)value <= MAX_SORT_BY))
				{
					mSortBy = value;
				}
			}
		}

		/// <summary>
		/// Returns the connection object created by the constructor; changes made through it apply
		/// to the next list build.
		/// </summary>
		public clsMyConnection ConnectionInfo
		{
			get
			{
				return mobjMyConnection;
			}
		}

		public int NumberOfCameras()
		{
			int result;

			if ((mrecCameraList == null) && ConnectionInfoValid())
			{
				BuildCameraList();
			}

			// Relies on mbRecordsReturned from the latest build; with no rows the count is 0 and
			// the recordset is not touched.
			if (mbRecordsReturned)
			{
				// Moving to the last record and back reaches every row before RecordCount is read,
				// and leaves the cursor on the first row for GetData.
				mrecCameraList.MoveLast();
				mrecCameraList.MoveFirst();
				result = mrecCameraList.RecordCount;
			}
			else
			{
				result = 0;
			}

			return result;
		}

		private bool AllCameras()
		{
			bool result;
			string sSql;
			Recordset recTemp;
			bool bReturnValue;

			// Counts this user's CAMERA_ALL assignment rows. Single quotes in the user name are
			// doubled, so ab'c is sent as 'ab''c'.
			sSql = "select COUNT(*) a from usercameraassignment where username = '" + Strings.Replace(mobjMyConnection.UserName, "'", "''") + "' and cameraname = 'CAMERA_ALL'";
			bReturnValue = false;

			recTemp = mobjMyConnection.GetRecordsetFromSQL(ref sSql);
			recTemp.MoveFirst();

			// COUNT(*) yields one row, so the loop runs once; the result is true when that count
			// is above zero.
			while (!recTemp.EOF)
			{
				bReturnValue = Conversions.ToShort(recTemp.Fields["a"].Value) > 0;
				recTemp.MoveNext();
			}
			recTemp = null;

			result = bReturnValue;

			return result;
		}

		private bool BuildCameraList()
		{
			bool result = false;

			string sSql;

			// Cleared first so that a query with no rows leaves the flag false rather than keeping
			// the value from a previous build.
			mbRecordsReturned = false;

			if (mrecCameraList != null)
			{
				mrecCameraList = null;
			}

			if (AllCameras())
			{
				// Users with CAMERA_ALL see every camera assignment, joined to its device and
				// computer, with no per-user filter.
				sSql = "Select CameraAssignment.CameraName," + "DisplayText, " + "Computer.IPAddress TCPIPAddress, " + "Computer.VideoServerPort PortNumber, " + "TimeDisplayX," + "TimeDisplayY, " + "DateDisplayX, " + "DateDisplayY, " + "TextDisplayX, " + "TextDisplayY " + "From " + "CameraAssignment, " + "VideoInputDevice, " + "Computer " + "Where " + "CameraAssignment.VideoDeviceInputId = VideoInputDevice.VideoInputDeviceId " + "and VideoInputDevice.ComputerId = Computer.ComputerId";
			}
			else
			{
				// Other users see only the cameras listed for them in UserCameraAssignment. The
				// column list is the same, so GetData reads either result alike.
				sSql = "Select CameraAssignment.CameraName," + "DisplayText, " + "Computer.IPAddress TCPIPAddress, " + "Computer.VideoServerPort PortNumber, " + "TimeDisplayX," + "TimeDisplayY, " + "DateDisplayX, " + "DateDisplayY, " + "TextDisplayX, " + "TextDisplayY " + "From " + "CameraAssignment, " + "VideoInputDevice, " + "Computer, " + "UserCameraAssignment " + "Where " + "CameraAssignment.VideoDeviceInputId = VideoInputDevice.VideoInputDeviceId " + "and VideoInputDevice.ComputerId = Computer.ComputerId " + "and UserCameraAssignment.CameraName = CameraAssignment.CameraName " + "and UserCameraAssignment.username = '" + Strings.Replace(mobjMyConnection.UserName, "'", "''") + "'";
			}

			// Appends ORDER BY from mSortBy; IP sorting uses the qualified Computer.IPAddress
			// column rather than the TCPIPAddress alias.
			switch (mSortBy)
			{
                case dsCameraSortBy.dsSortCameraName:
					sSql += " order by CameraName";
					break;
				case dsCameraSortBy.dsSortDisplayText:
					sSql += " order by DisplayText";
					break;
				case dsCameraSortBy.dsSortTCPIPAddress:
					sSql += " order by Computer.IPAddress";
					break;
			}

			mrecCameraList = mobjMyConnection.GetRecordsetFromSQL(ref sSql);
			// Acts as a single test: the body runs at most once and only records whether the first
			// fetch found a row.
			while (!mrecCameraList.EOF)
			{
				mbRecordsReturned = true;
				break;
			}
            
			if (mbRecordsReturned)
			{
				mrecCameraList.MoveFirst();
			}

			return result;
		}

		//  Connection Validation
		private bool ConnectionInfoValid()
		{
			bool result;

			if (mobjMyConnection == null)
				result = false;
			else
				result = mobjMyConnection.ConnectionInfoValid();

			return result;
		}

		private void Class_Initialize_Renamed()
		{
			mobjMyConnection = new clsMyConnection();
			mbContinue = true;
			mbRecordsReturned = false;

			// New instances sort by display text until SortBy is set.
			mSortBy = dsCameraSortBy.dsSortDisplayText;
		}
		public dsCamera()
		{
			Class_Initialize_Renamed();
		}
	}
}
