using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using dalteVia;

namespace dsServers
{
	/// <summary>
	/// Which settings SaveData writes. sp_Camera_update always writes the whole camera row, so
	/// every page is written.
	/// </summary>
	public enum dsCameraPage
	{
		PageAll = 0
	}

	/// <summary>
	/// An active analog camera of the system: a row of the active camera query of dsSystem
	/// (CameraAssignment joined to its input device, computer, device type and compression
	/// type; IP cameras are in dsIPCamera).
	/// </summary>
	public class dsActiveCamera
	{
		internal dsSystem mobjSystem;
		private dsCameraInput mobjDetails;
		private string msCameraName;
		private bool mbPTZTypeRead;
		private dsPTZType mobjPTZType;

		public int CameraID { get; private set; }

		/// <summary>
		/// The name stored in the database. A new name set on Details is stored, and shown here,
		/// by SaveData.
		/// </summary>
		public string CameraName
		{
			get { return msCameraName; }
		}

		public string Description { get; private set; }
		public bool PTZCamera { get; private set; }

		/// <summary>
		/// The camera's input on its computer, counted from 0 over all the computer's devices:
		/// 32 inputs per device number, as the alarm-to-camera mapping of 020 counts them.
		/// </summary>
		public int InputNumOnVAU_ZeroBased { get; private set; }

		/// <summary>
		/// The address of the camera's computer (Computer.IPAddress).
		/// </summary>
		public string TCPIPAddress { get; private set; }

		internal int ComputerId { get; private set; }
		internal string ComputerName { get; private set; }

		public dsCameraInput Details
		{
			get { return mobjDetails; }
		}

		/// <summary>
		/// The PTZ type of the camera (PTZTypeId of sp_GetCameraInputDetail among
		/// sp_GetPTZTypes), read on first use. Null when the camera has none.
		/// </summary>
		public dsPTZType PTZType
		{
			get
			{
				if (!mbPTZTypeRead)
				{
					DataTable detail = mobjSystem.GetCameraInputDetail(msCameraName);
					if (detail.Rows.Count > 0 && dsRow.Has(detail.Rows[0], "PTZTypeId"))
					{
						mobjPTZType = mobjSystem.GetPTZType(dsRow.ToInt(detail.Rows[0], "PTZTypeId"));
					}
					mbPTZTypeRead = true;
				}
				return mobjPTZType;
			}
		}

		/// <summary>
		/// The one-based input number of device number DeviceNumber (a device with no number
		/// counts as the first) and input InputNumber.
		/// </summary>
		internal static int InputNumOnVAU_OneBased(int DeviceNumber, int InputNumber)
		{
			return (Math.Max(DeviceNumber, 1) - 1) * 32 + InputNumber;
		}

		/// <summary>
		/// Maps a row of the active camera query: CameraId, CameraName, Description,
		/// VideoInputNumber, PTZCamera, FastStorageRate, ImageQualityFast, VideoInputDeviceNumber,
		/// ComputerId, ComputerName, TCPIPAddress, DeviceName, CompressionTypeId,
		/// CompressionTypeDescription.
		/// </summary>
		public static dsActiveCamera FromDataRow(DataRow row)
		{
			dsActiveCamera camera = new dsActiveCamera();
			camera.CameraID = dsRow.ToInt(row, "CameraId");
			camera.msCameraName = dsRow.ToStr(row, "CameraName");
			camera.Description = dsRow.ToStr(row, "Description");
			camera.PTZCamera = dsRow.ToBool(row, "PTZCamera");
			camera.InputNumOnVAU_ZeroBased = InputNumOnVAU_OneBased(dsRow.ToInt(row, "VideoInputDeviceNumber"), dsRow.ToInt(row, "VideoInputNumber")) - 1;
			camera.TCPIPAddress = dsRow.ToStr(row, "TCPIPAddress");
			camera.ComputerId = dsRow.ToInt(row, "ComputerId");
			camera.ComputerName = dsRow.ToStr(row, "ComputerName");
			camera.mobjDetails = dsCameraInput.FromDataRow(row);
			return camera;
		}

		/// <summary>
		/// Writes the camera back with sp_Camera_update: the stored row (sp_GetCameraInputDetail)
		/// with the name from Details, as the camera configuration page of 018 writes it.
		/// SetAsDefault makes these settings the default for new cameras.
		/// </summary>
		public void SaveData(bool SetAsDefault, dsCameraPage Page)
		{
			DataTable detail = mobjSystem.GetCameraInputDetail(msCameraName);
			if (detail.Rows.Count == 0)
			{
				throw new InvalidOperationException("Camera " + msCameraName + " is not in the database.");
			}
			DataRow settings = detail.Rows[0];

			using (clsMyConnection conn = mobjSystem.CreateConnection())
			{
				using (SqlCommand command = conn.CreateSqlCommand())
				{
					command.CommandType = CommandType.StoredProcedure;
					command.CommandText = "sp_Camera_update";
					command.CommandTimeout = 10;

					command.Parameters.Add("@CameraName", SqlDbType.NVarChar, 60).Value = mobjDetails.CameraName;
					command.Parameters.Add("@Description", SqlDbType.NVarChar, 256).Value = settings["Description"];
					command.Parameters.Add("@DisplayText", SqlDbType.NVarChar, 40).Value = settings["DisplayText"];
					command.Parameters.Add("@VideoInputNumber", SqlDbType.SmallInt).Value = settings["VideoInputNumber"];
					command.Parameters.Add("@TimeDisplayX", SqlDbType.Int).Value = settings["TimeDisplayX"];
					command.Parameters.Add("@TimeDisplayY", SqlDbType.Int).Value = settings["TimeDisplayY"];
					command.Parameters.Add("@TimeDisplayOn", SqlDbType.Bit).Value = settings["TimeDisplayOn"];
					command.Parameters.Add("@DateDisplayX", SqlDbType.Int).Value = settings["DateDisplayX"];
					command.Parameters.Add("@DateDisplayY", SqlDbType.Int).Value = settings["DateDisplayY"];
					command.Parameters.Add("@DateDisplayOn", SqlDbType.Bit).Value = settings["DateDisplayOn"];
					command.Parameters.Add("@TextDisplayX", SqlDbType.Int).Value = settings["TextDisplayX"];
					command.Parameters.Add("@TextDisplayY", SqlDbType.Int).Value = settings["TextDisplayY"];
					command.Parameters.Add("@TextDisplayOn", SqlDbType.Bit).Value = settings["TextDisplayOn"];
					command.Parameters.Add("@ImageMask", SqlDbType.Char, 416).Value = settings["ImageMask"];
					command.Parameters.Add("@MaxDiskStorageSpace", SqlDbType.Int).Value = settings["MaxDiskStorageSpace"];
					command.Parameters.Add("@NormalImageSize", SqlDbType.Int).Value = settings["NormalImageSize"];
					command.Parameters.Add("@AlarmImageSize", SqlDbType.Int).Value = settings["AlarmImageSize"];
					command.Parameters.Add("@FastStorageRate", SqlDbType.Int).Value = settings["FastStorageRate"];
					command.Parameters.Add("@MediumStorageRate", SqlDbType.Int).Value = settings["MediumStorageRate"];
					command.Parameters.Add("@SlowStorageRate", SqlDbType.Int).Value = settings["SlowStorageRate"];
					command.Parameters.Add("@MotionSensitivityChange", SqlDbType.SmallInt).Value = settings["MotionSensitivityChange"];
					command.Parameters.Add("@MotionAreaChange", SqlDbType.SmallInt).Value = settings["MotionAreaChange"];
					command.Parameters.Add("@RefCount", SqlDbType.SmallInt).Value = settings["RefCount"];
					command.Parameters.Add("@RepeatMotionFramesToAlarm", SqlDbType.SmallInt).Value = settings["RepeatMotionFramesToAlarm"];
					command.Parameters.Add("@CachedPreAlarmTime", SqlDbType.Int).Value = settings["CachedPreAlarmTime"];
					command.Parameters.Add("@ArchiveAll", SqlDbType.Bit).Value = settings["ArchiveAll"];
					command.Parameters.Add("@ArchiveAlarms", SqlDbType.Bit).Value = settings["ArchiveAlarms"];
					command.Parameters.Add("@Active", SqlDbType.Bit).Value = settings["Active"];
					command.Parameters.Add("@ChangedFlag", SqlDbType.Bit).Value = settings["ChangedFlag"];
					command.Parameters.Add("@NormalFileRetensionDays", SqlDbType.Int).Value = settings["NormalFileRetensionDays"];
					command.Parameters.Add("@AlarmFileRetensionDays", SqlDbType.Int).Value = settings["AlarmFileRetensionDays"];
					command.Parameters.Add("@Hue", SqlDbType.SmallInt).Value = settings["Hue"];
					command.Parameters.Add("@Saturation", SqlDbType.SmallInt).Value = settings["Saturation"];
					command.Parameters.Add("@Brightness", SqlDbType.SmallInt).Value = settings["Brightness"];
					command.Parameters.Add("@Contrast", SqlDbType.SmallInt).Value = settings["Contrast"];
					command.Parameters.Add("@Sharpness", SqlDbType.SmallInt).Value = settings["Sharpness"];
					command.Parameters.Add("@Compmono", SqlDbType.SmallInt).Value = settings["Compmono"];
					command.Parameters.Add("@SyncMode", SqlDbType.SmallInt).Value = settings["SyncMode"];
					command.Parameters.Add("@Gain", SqlDbType.SmallInt).Value = settings["Gain"];
					command.Parameters.Add("@RestrictedView", SqlDbType.Bit).Value = settings["RestrictedView"];
					command.Parameters.Add("@AreaId", SqlDbType.Int).Value = settings["AreaId"];
					command.Parameters.Add("@PTZCamera", SqlDbType.Bit).Value = settings["PTZCamera"];
					command.Parameters.Add("@CameraId", SqlDbType.Int).Value = settings["CameraId"];
					command.Parameters.Add("@VideoDeviceInputId", SqlDbType.Int).Value = settings["VideoDeviceInputId"];
					command.Parameters.Add("@LocationId", SqlDbType.Int).Value = settings["LocationId"];
					command.Parameters.Add("@SetAsDefault", SqlDbType.Bit).Value = SetAsDefault;
					command.Parameters.Add("@Disabled", SqlDbType.Bit).Value = settings["Disabled"];
					command.Parameters.Add("@ContinuousScale", SqlDbType.Int).Value = settings["ContinuousScale"];
					command.Parameters.Add("@PreMotion", SqlDbType.Int).Value = settings["PreMotion"];
					command.Parameters.Add("@PostMotion", SqlDbType.Int).Value = settings["PostMotion"];
					command.Parameters.Add("@RepeatMotionFramesForMotion", SqlDbType.SmallInt).Value = settings["RepeatMotionFramesForMotion"];
					command.Parameters.Add("@RepeatNonMotionFramesForNonMotion", SqlDbType.SmallInt).Value = settings["RepeatNonMotionFramesForNonMotion"];
					command.Parameters.Add("@RepeatNonMotionFramesToReset", SqlDbType.SmallInt).Value = settings["RepeatNonMotionFramesToReset"];
					command.Parameters.Add("@PTZAddress", SqlDbType.SmallInt).Value = settings["PTZAddress"];
					command.Parameters.Add("@PTZSerialInputId", SqlDbType.Int).Value = settings["PTZSerialInputDeviceId"];
					command.Parameters.Add("@UserTCPIP", SqlDbType.NVarChar, 50).Value = mobjSystem.Environment.LocalIPAddress;
					command.Parameters.Add("@UserX", SqlDbType.Int).Value = settings["UserX"];
					command.Parameters.Add("@UserY", SqlDbType.Int).Value = settings["UserY"];
					command.Parameters.Add("@UserXYON", SqlDbType.Bit).Value = settings["UserXYON"];
					command.Parameters.Add("@Progressive", SqlDbType.Bit).Value = settings["ProgressiveScan"];
					command.Parameters.Add("@ResolutionFast", SqlDbType.SmallInt).Value = settings["ResolutionHigh"];
					command.Parameters.Add("@ResolutionMedium", SqlDbType.SmallInt).Value = settings["ResolutionMedium"];
					command.Parameters.Add("@ResolutionLow", SqlDbType.SmallInt).Value = settings["ResolutionLow"];
					command.Parameters.Add("@ImageQualityFast", SqlDbType.SmallInt).Value = settings["ImageQualityFast"];
					command.Parameters.Add("@ImageQualityMedium", SqlDbType.SmallInt).Value = settings["ImageQualityMedium"];
					command.Parameters.Add("@ImageQualitySlow", SqlDbType.SmallInt).Value = settings["ImageQualitySlow"];

					if (mobjSystem.DatabaseVersionCheck("7.3.0.0"))
					{
						command.Parameters.Add("@AnalyticFramesToAlarm", SqlDbType.SmallInt).Value = settings["AnalyticFramesToAlarm"];
						command.Parameters.Add("@NonAnalyticFramesToReset", SqlDbType.SmallInt).Value = settings["NonAnalyticFramesToReset"];
						command.Parameters.Add("@AnalyticFramesForAnalytics", SqlDbType.SmallInt).Value = settings["AnalyticFramesForAnalytics"];
						command.Parameters.Add("@PreAnalytics", SqlDbType.SmallInt).Value = settings["PreAnalytics"];
						command.Parameters.Add("@PostAnalytics", SqlDbType.SmallInt).Value = settings["PostAnalytics"];
						command.Parameters.Add("@NonAnalyticFramesToNonAnalytics", SqlDbType.SmallInt).Value = settings["NonAnalyticFramesToNonAnalytics"];
					
					}

					command.Parameters.Add("@RETURN_VALUE", SqlDbType.Int, 4).Direction = ParameterDirection.Output;

					conn.ExecCommandNoReturnVal(command);
				}
			}
			msCameraName = mobjDetails.CameraName;
		}
	}

	public class dsActiveCameras : List<dsActiveCamera>
	{
		/// <summary>
		/// Names compare without case, as the database compares them. Null when none matches.
		/// </summary>
		public dsActiveCamera get_CameraByCameraName(string CameraName)
		{
			return Find(c => string.Equals(c.CameraName, CameraName, StringComparison.OrdinalIgnoreCase));
		}
	}

	/// <summary>
	/// The input settings of an active camera (the same row as dsActiveCamera).
	/// </summary>
	public class dsCameraInput
	{
		/// <summary>
		/// Set to rename the camera; dsActiveCamera.SaveData stores it.
		/// </summary>
		public string CameraName { get; set; }

		public int CompressionTypeID { get; private set; }
		public string CompressionTypeDescription { get; private set; }

		/// <summary>
		/// Images per minute at the fast rate (CameraAssignment.FastStorageRate).
		/// </summary>
		public int FastStorageRate { get; private set; }

		public int ImageQualityFast { get; private set; }

		/// <summary>
		/// No column of the database gives the fast resolution in pixels (CameraAssignment holds
		/// only the code ResolutionHigh), so these are 0.
		/// </summary>
		public int ResolutionFastWidth { get; private set; }
		public int ResolutionFastHeight { get; private set; }

		/// <summary>
		/// The device type name of the camera's input device (VideoInputDeviceType.DeviceName).
		/// </summary>
		public string VideoInputDeviceName { get; private set; }

		public static dsCameraInput FromDataRow(DataRow row)
		{
			dsCameraInput input = new dsCameraInput();
			input.CameraName = dsRow.ToStr(row, "CameraName");
			input.CompressionTypeID = dsRow.ToInt(row, "CompressionTypeId");
			input.CompressionTypeDescription = dsRow.ToStr(row, "CompressionTypeDescription");
			input.FastStorageRate = dsRow.ToInt(row, "FastStorageRate");
			input.ImageQualityFast = dsRow.ToInt(row, "ImageQualityFast");
			input.VideoInputDeviceName = dsRow.ToStr(row, "DeviceName");
			return input;
		}
	}

	/// <summary>
	/// A PTZ protocol (a row of sp_GetPTZTypes).
	/// </summary>
	public class dsPTZType
	{
		public int PTZTypeId { get; private set; }
		public int MaxPresets { get; private set; }

		public static dsPTZType FromDataRow(DataRow row)
		{
			dsPTZType type = new dsPTZType();
			type.PTZTypeId = dsRow.ToInt(row, "PTZTypeId");
			type.MaxPresets = dsRow.ToInt(row, "MaxPresets");
			return type;
		}
	}
}
