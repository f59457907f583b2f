using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using dalteVia;

namespace dsServers
{
	/// <summary>
	/// Compression of a camera's video (CompressionTypeId). The database's CompressionType ids
	/// are not in the tree; the values follow 018's CaptureHardwareCompression, which the
	/// callers map these onto name by name.
	/// </summary>
	public enum dsCompressionTypeEnum
	{
		DS_COMPTYPE_WAVELET = 2,
		DS_COMPTYPE_IVEX = 3,
		DS_COMPTYPE_MJPEG = 4,
		DS_COMPTYPE_MPEG4 = 5
	}

	/// <summary>
	/// A row of spGetCompressionTypes.
	/// </summary>
	public class dsCompressionType
	{
		public int CompressionTypeId { get; private set; }
		public string Description { get; private set; }

		public static dsCompressionType FromDataRow(DataRow row)
		{
			dsCompressionType type = new dsCompressionType();
			type.CompressionTypeId = dsRow.ToInt(row, "CompressionTypeId");
			type.Description = dsRow.ToStr(row, "Description");
			return type;
		}
	}

	/// <summary>
	/// An IP camera of the system: a row of sp_GetIPCameras, with its compression, PTZ and
	/// camera type looked up and the address of its computer.
	/// </summary>
	public class dsIPCamera
	{
		/// <summary>
		/// The sp_GetIPCameras row, written back by dsIPCameras.SaveIPCamera.
		/// </summary>
		internal DataRow mrowIPCamera;

		public int CameraID { get; private set; }

		/// <summary>
		/// Set to rename the camera; dsIPCameras.SaveIPCamera stores it.
		/// </summary>
		public string CameraName { get; set; }

		public string Description { get; private set; }
		public bool Active { get; private set; }
		public string IPAddress { get; private set; }
		public int Width { get; private set; }
		public int Height { get; private set; }

		/// <summary>
		/// Images per minute, as CameraAssignment.FastStorageRate.
		/// </summary>
		public int FrameRate { get; private set; }

		public int Quality { get; private set; }
		public int StreamNumber { get; private set; }
		public int CompressionTypeId { get; private set; }
		public bool MotionDetectionDoneByIPCamera { get; private set; }

		/// <summary>
		/// The input on the camera's computer: the camera's input number (the second
		/// InputNumber column, CameraAssignment's) on its board, 32 inputs per board number.
		/// </summary>
		public int InputNumOnVAU_OneBased { get; private set; }

		public int InputNumOnVAU_ZeroBased
		{
			get { return InputNumOnVAU_OneBased - 1; }
		}

		internal int ComputerId { get; private set; }
		internal int IPType { get; private set; }
		internal int PTZTypeId { get; private set; }

		/// <summary>
		/// From CameraAssignment.PTZCamera, or true when the camera has a PTZ type.
		/// </summary>
		public bool PTZCamera { get; internal set; }

		/// <summary>
		/// The address of the camera's computer.
		/// </summary>
		public string VAUIPAddress { get; internal set; }

		public dsCompressionType CompressionTypeObject { get; internal set; }

		/// <summary>
		/// Null when the camera has no PTZ type or one the database does not list.
		/// </summary>
		public dsPTZType PTZTypeObject { get; internal set; }

		/// <summary>
		/// The camera model (IPCameraDescription of its IPType).
		/// </summary>
		public string IPCameraTypeDescription { get; internal set; }

		/// <summary>
		/// Maps a row of sp_GetIPCameras. The result holds InputNumber and EventPortNumber twice;
		/// the second of each comes as InputNumber1 and EventPortNumber1. Active is an int: any
		/// value but 0 and NULL is active.
		/// </summary>
		public static dsIPCamera FromDataRow(DataRow row)
		{
			dsIPCamera camera = new dsIPCamera();
			camera.mrowIPCamera = row;
			camera.CameraID = dsRow.ToInt(row, "CameraID");
			camera.CameraName = dsRow.ToStr(row, "CameraName");
			camera.Description = dsRow.ToStr(row, "Description");
			camera.Active = dsRow.ToInt(row, "Active") != 0;
			camera.IPAddress = dsRow.ToStr(row, "IPAddress");
			camera.Width = dsRow.ToInt(row, "Width");
			camera.Height = dsRow.ToInt(row, "Height");
			camera.FrameRate = dsRow.ToInt(row, "FrameRate");
			camera.Quality = dsRow.ToInt(row, "Quality");
			camera.StreamNumber = dsRow.ToInt(row, "StreamNumber");
			camera.CompressionTypeId = dsRow.ToInt(row, "CompressionTypeId");
			camera.MotionDetectionDoneByIPCamera = dsRow.ToBool(row, "MotionDetectionDoneInCamera");
			camera.InputNumOnVAU_OneBased = dsActiveCamera.InputNumOnVAU_OneBased(dsRow.ToInt(row, "BoardNumber"), dsRow.ToInt(row, "InputNumber1"));
			camera.ComputerId = dsRow.ToInt(row, "ComputerId");
			camera.IPType = dsRow.ToInt(row, "IPType");
			camera.PTZTypeId = dsRow.ToInt(row, "PTZTypeId");
			camera.PTZCamera = dsRow.Has(row, "PTZTypeId");
			return camera;
		}
	}

	public class dsIPCameras : List<dsIPCamera>
	{
		internal dsSystem mobjSystem;

		/// <summary>
		/// Names compare without case, as the database compares them.
		/// </summary>
		public bool CameraNameExists(string CameraName)
		{
			return GetIPCameraByCameraName(CameraName) != null;
		}

		public dsIPCamera GetIPCameraByCameraName(string CameraName)
		{
			return Find(c => string.Equals(c.CameraName, CameraName, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Writes the camera back with sp_UpdateIPCamera, from its sp_GetIPCameras row with the
		/// name it now has, as the camera configuration page of 018 writes it.
		/// </summary>
		public void SaveIPCamera(int CameraID)
		{
			dsIPCamera camera = Find(c => c.CameraID == CameraID);
			if (camera == null)
			{
				throw new ArgumentOutOfRangeException("CameraID", CameraID, "No IP camera has this id.");
			}
			DataRow ipInfo = camera.mrowIPCamera;

			using (clsMyConnection conn = mobjSystem.CreateConnection())
			{
				using (SqlCommand command = conn.CreateSqlCommand())
				{
					bool dbIsMinVer730 = mobjSystem.DatabaseVersionCheck("7.3.0.0");

					command.CommandType = CommandType.StoredProcedure;
					command.CommandText = "sp_UpdateIPCamera";
					command.CommandTimeout = 10;

					command.Parameters.Add("@InputNumber", SqlDbType.SmallInt).Value = ipInfo["InputNumber1"];
					command.Parameters.Add("@VideoInputDeviceID", SqlDbType.Int).Value = ipInfo["VideoInputDeviceID"];
					command.Parameters.Add("@ComputerID", SqlDbType.Int).Value = ipInfo["ComputerID"];
					command.Parameters.Add("@IPTypeID", SqlDbType.Int).Value = ipInfo["IPType"];
					command.Parameters.Add("@IPAddress", SqlDbType.Char, 15).Value = ipInfo["IPAddress"];
					command.Parameters.Add("@PortNumber", SqlDbType.Int).Value = ipInfo["PortNumber"];
					command.Parameters.Add("@CameraName", SqlDbType.NVarChar, 64).Value = camera.CameraName;
					command.Parameters.Add("@OriginalIPAddress", SqlDbType.Char, 15).Value = ipInfo["IPAddress"];
					command.Parameters.Add("@OriginalCameraID", SqlDbType.Int).Value = ipInfo["CameraID"];
					command.Parameters.Add("@EventPortNumber", SqlDbType.Int).Value = ipInfo["EventPortNumber"];
					command.Parameters.Add("@UserName", SqlDbType.NVarChar, 30).Value = ipInfo["UserName"];
					command.Parameters.Add("@Password", SqlDbType.NVarChar, 30).Value = ipInfo["Password"];
					command.Parameters.Add("@Width", SqlDbType.Int).Value = ipInfo["Width"];
					command.Parameters.Add("@Height", SqlDbType.Int).Value = ipInfo["Height"];
					command.Parameters.Add("@FrameRate", SqlDbType.Int).Value = ipInfo["FrameRate"];
					command.Parameters.Add("@Active", SqlDbType.Bit).Value = ipInfo["Active"];
					command.Parameters.Add("@IPInputNumber", SqlDbType.Int).Value = ipInfo["InputNumber"];
					command.Parameters.Add("@Quality", SqlDbType.SmallInt).Value = ipInfo["Quality"];
					command.Parameters.Add("@UserIP", SqlDbType.NVarChar, 50).Value = mobjSystem.Environment.LocalIPAddress;
					command.Parameters.Add("@MotionDetectionDoneInCamera", SqlDbType.Bit).Value = ipInfo["MotionDetectionDoneInCamera"];

					if (dbIsMinVer730)
					{
						command.Parameters.Add("@AnalyticDetectionDoneInCamera", SqlDbType.Bit).Value = ipInfo["AnalyticDetectionDoneInCamera"];
					}

					command.Parameters.Add("@CompressionTypeId", SqlDbType.Int).Value = ipInfo["CompressionTypeId"];
					command.Parameters.Add("@RTSPTunneling", SqlDbType.Int).Value = ipInfo["RTSPTunneling"];
					command.Parameters.Add("@StreamNumber", SqlDbType.Int).Value = ipInfo["StreamNumber"];
					command.Parameters.Add("@CustomUrl", SqlDbType.NVarChar, 512).Value = ipInfo["CustomUrl"];
					command.Parameters.Add("@RecordAudio", SqlDbType.Bit).Value = ipInfo["RecordAudio"];
					command.Parameters.Add("@AudioPort", SqlDbType.Int).Value = ipInfo["AudioPort"];

					if(dbIsMinVer730)
					{
						command.Parameters.Add("@MotionDetectionDoneOnServer", SqlDbType.Int).Value = ipInfo["MotionDetectionDoneOnServer"];
					}

					conn.ExecCommandNoReturnVal(command);
				}
			}
		}
	}
}
