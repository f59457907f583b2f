using System.Collections.Generic;
using System.Data;

namespace dsServers
{
	/// <summary>
	/// One on-screen overlay of a camera (a row of sp_GetCameraOSDSettings; CameraOSDSetting).
	/// </summary>
	public class dsCameraOSDSettingsNew
	{
		public int CameraId { get; set; }
		public int VideoOverlayItem { get; set; }
		public int PositionX { get; set; }
		public int PositionY { get; set; }
		public int PositionFormat { get; set; }
		public int ColorText { get; set; }
		public int ColorBackground { get; set; }
		public int ColorShadow { get; set; }
		public string FontName { get; set; }
		public int FontHeight { get; set; }
		public bool VisibleText { get; private set; }
		public bool VisibleBackground { get; private set; }
		public bool VisibleShadow { get; private set; }
		public bool Enabled { get; set; }

		public void SetVisible(bool Text, bool Background, bool Shadow)
		{
			VisibleText = Text;
			VisibleBackground = Background;
			VisibleShadow = Shadow;
		}

		/// <summary>
		/// The database keeps the flags as ints; any value but 0 is set.
		/// </summary>
		public static dsCameraOSDSettingsNew FromDataRow(DataRow row)
		{
			dsCameraOSDSettingsNew setting = new dsCameraOSDSettingsNew();
			setting.CameraId = dsRow.ToInt(row, "CameraId");
			setting.VideoOverlayItem = dsRow.ToInt(row, "OverlayItem");
			setting.PositionX = dsRow.ToInt(row, "X");
			setting.PositionY = dsRow.ToInt(row, "Y");
			setting.PositionFormat = dsRow.ToInt(row, "PositionFormat");
			setting.ColorText = dsRow.ToInt(row, "ColorText");
			setting.ColorBackground = dsRow.ToInt(row, "ColorBackground");
			setting.ColorShadow = dsRow.ToInt(row, "ColorShadow");
			setting.FontName = dsRow.ToStr(row, "FontName");
			setting.FontHeight = dsRow.ToInt(row, "FontHeight");
			setting.SetVisible(dsRow.ToInt(row, "VisibleText") != 0, dsRow.ToInt(row, "VisibleBackground") != 0, dsRow.ToInt(row, "VisibleShadow") != 0);
			setting.Enabled = dsRow.ToInt(row, "Enabled") != 0;
			return setting;
		}
	}

	/// <summary>
	/// The overlays of a camera. A database with sp_GetCameraOSDSettings gives the list of
	/// overlays; an older one gives only the time, date and text positions of CameraAssignment.
	/// </summary>
	public class dsCameraOSDSettings : List<dsCameraOSDSettingsNew>
	{
		/// <summary>
		/// True once the settings were read from the database.
		/// </summary>
		public bool DataSetFromDatabase { get; internal set; }

		/// <summary>
		/// True when they came from sp_GetCameraOSDSettings (the list), false when from the older
		/// CameraAssignment columns.
		/// </summary>
		public bool sp_GetCameraOSDSettingsExists { get; internal set; }

		public int TimeDisplayX { get; private set; }
		public int TimeDisplayY { get; private set; }
		public bool TimeDisplayOn { get; private set; }
		public int DateDisplayX { get; private set; }
		public int DateDisplayY { get; private set; }
		public bool DateDisplayOn { get; private set; }
		public int TextDisplayX { get; private set; }
		public int TextDisplayY { get; private set; }
		public bool TextDisplayOn { get; private set; }

		public void AddNewOSDSettings(dsCameraOSDSettingsNew Setting)
		{
			Add(Setting);
		}

		/// <summary>
		/// The overlays of the rows of sp_GetCameraOSDSettings.
		/// </summary>
		public static dsCameraOSDSettings FromDataTable(DataTable table)
		{
			dsCameraOSDSettings settings = new dsCameraOSDSettings();
			foreach (DataRow row in table.Rows)
			{
				settings.Add(dsCameraOSDSettingsNew.FromDataRow(row));
			}
			settings.DataSetFromDatabase = true;
			settings.sp_GetCameraOSDSettingsExists = true;
			return settings;
		}

		/// <summary>
		/// The time, date and text positions of a CameraAssignment row (TimeDisplayX ...
		/// TextDisplayOn).
		/// </summary>
		public static dsCameraOSDSettings FromCameraAssignmentRow(DataRow row)
		{
			dsCameraOSDSettings settings = new dsCameraOSDSettings();
			settings.TimeDisplayX = dsRow.ToInt(row, "TimeDisplayX");
			settings.TimeDisplayY = dsRow.ToInt(row, "TimeDisplayY");
			settings.TimeDisplayOn = dsRow.ToBool(row, "TimeDisplayOn");
			settings.DateDisplayX = dsRow.ToInt(row, "DateDisplayX");
			settings.DateDisplayY = dsRow.ToInt(row, "DateDisplayY");
			settings.DateDisplayOn = dsRow.ToBool(row, "DateDisplayOn");
			settings.TextDisplayX = dsRow.ToInt(row, "TextDisplayX");
			settings.TextDisplayY = dsRow.ToInt(row, "TextDisplayY");
			settings.TextDisplayOn = dsRow.ToBool(row, "TextDisplayOn");
			settings.DataSetFromDatabase = true;
			settings.sp_GetCameraOSDSettingsExists = false;
			return settings;
		}
	}
}
