using System;
using System.Collections.Generic;

using System.IO;
using System.Security;
using System.Windows.Forms;

using Microsoft.Win32;
using System.Security.Permissions;

namespace ObraNia.Sources
{
	/// <summary>
	/// Summary description for ClientCapabilities.
	/// </summary>
	public static class ClientCapabilities
	{
		#region IMEDIA
		private static String _IMediaPath = null;
		/// <summary>
		/// The path is looked up once and cached; a null result is not cached, so each read retries
		/// the full search.
		/// </summary>
		public static String IMediaPath
		{
			get
			{
				if (_IMediaPath == null)
				{
					_IMediaPath = GetIMediaPath();
				}
				return _IMediaPath;
			}
		}
	
		/// <summary>
		/// Search order: the common files folder beside the startup folder, then a relative debug
		/// build location, then the registry; the first hit wins.
		/// </summary>
		internal static String GetIMediaPath()
		{
			String filePath = null;

			String dir;
			String file;

			// Relative path: Check debug build in IMedia
			dir = Application.StartupPath;
			file = Path.Combine(dir, "..\\Common Files\\IMedia.exe");

			if (System.IO.File.Exists(file))
			{
				return file;
			}
	
			file = Path.Combine(dir, "..\\..\\..\\..\\IMedia\\Debug\\IMedia.exe");

			if (System.IO.File.Exists(file))
			{
				return file;
			}

			// Check in registry!
			filePath = null;
			// Any failure in the registry step, including a denied permission demand or a missing
			// value, yields null instead of an exception.
			try
			{
				String regKey = @"HKLM\Software\Zenvito\MasterControl";
				RegistryPermission regPerm = new RegistryPermission(RegistryPermissionAccess.Read, regKey);
				// The demand runs before the key is opened, so a caller lacking registry read
				// permission ends in the catch block.
				regPerm.Demand();

				// Remove the Registry to Registry API prefix
				regKey = regKey.Remove(0, 5);

				RegistryKey key = Registry.LocalMachine.OpenSubKey(regKey);
				if (key != null)
				{
					// The registry holds the folder; the executable name is appended to it, as in
					// the two file checks above.
					filePath = Path.Combine(key.GetValue("CommonDir").ToString(), "IMedia.exe");
				}
			}
			catch (Exception)
			{
				filePath = null;
			}

			return filePath;
		}
		#endregion

		#region PLAYBACK
		/// <summary>
		/// Retrieves the supported export formats.
		/// </summary>
		/// <param name="ExportFormats">The export formats.</param>
		/// <param name="ExportFormatStrings">The export format strings.</param>
		/// <param name="NumVideo">The number video.</param>
		/// <param name="NumAudio">The number audio.</param>
		/// <param name="NumData">The number data.</param>
		public static void GetSupportedExportFormats(out Array ExportFormats, out Array ExportFormatStrings, out Array NumVideo, out Array NumAudio, out Array NumData)
		{
			// A player is created only to query export capabilities and is disposed as soon as the
			// three counts are read.
			using (StreamPlayer player = new StreamPlayer())
			{
				ExportVideoFormat[] fmts;
				String[] strs;
				player.Export.GetSupportedExportFormats(out fmts, out strs);

				ExportFormats = fmts;
				ExportFormatStrings = strs;

				NumVideo = new int[ExportFormats.Length];
				NumAudio = new int[ExportFormats.Length];
				NumData = new int[ExportFormats.Length];

				int SupportedStreams = 0;
				int idx = 0;
				// The three count arrays share indexes with the format array, so entry idx in each
				// describes the same format.
				foreach (ExportVideoFormat format in ExportFormats)
				{
					// Get Video
					SupportedStreams = player.Export.GetMaxExportStreamsSupported(format, StreamType.Video);
					NumVideo.SetValue(SupportedStreams, idx);

					// Get Audio
					SupportedStreams = player.Export.GetMaxExportStreamsSupported(format, StreamType.Audio);
					NumAudio.SetValue(SupportedStreams, idx);

					// Get Data
					SupportedStreams = player.Export.GetMaxExportStreamsSupported(format, StreamType.Data);
					NumData.SetValue(SupportedStreams, idx);

					idx++;
				}
			}
		}

		/// <summary>
		/// Gets the max export streams.
		/// </summary>
		/// <param name="ExportFormat">The export format.</param>
		/// <param name="NumVideo">The number video.</param>
		/// <param name="NumAudio">The number audio.</param>
		/// <param name="NumData">The number data.</param>
		public static void GetMaxExportStreams(ExportVideoFormat ExportFormat, out int NumVideo, out int NumAudio, out int NumData)
		{
			Array formats, strs, videos, audios, datas;
			// Every call builds a new player and queries all formats; an unknown format leaves all
			// three counts at zero.
			GetSupportedExportFormats(out formats, out strs, out videos, out audios, out datas);

			NumVideo = 0;
			NumAudio = 0;
			NumData = 0;
			for (int idx = 0; idx < formats.Length; idx++)
			{
				ExportVideoFormat fmt = (ExportVideoFormat)formats.GetValue(idx);
				if (fmt == ExportFormat)
				{
					NumVideo = (int)videos.GetValue(idx);
					NumAudio = (int)audios.GetValue(idx);
					NumData = (int)datas.GetValue(idx);
					return;
				}
			}
		}
		#endregion
	}
}
