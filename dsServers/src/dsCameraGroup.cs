using System;
using System.Collections.Generic;
using System.Data;

namespace dsServers
{
	/// <summary>
	/// Where a camera of a group is recorded: its computer and its input there.
	/// </summary>
	public class dsZoneCameraData
	{
		public dsZoneCameraData(string ComputerName, int InputNumberZeroBased)
		{
			this.ComputerName = ComputerName;
			this.InputNumberZeroBased = InputNumberZeroBased;
		}

		public string ComputerName { get; private set; }
		public int InputNumberZeroBased { get; private set; }
	}

	/// <summary>
	/// An audio channel of a group (a row of sp_GetCameraGroupAudio). Two entries for the same
	/// server and channel are equal, so a group lists each channel once.
	/// </summary>
	public class dsAudioChannelInGroup
	{
		public string AudioServerIP { get; private set; }
		public int ChannelNumber { get; private set; }

		public static dsAudioChannelInGroup FromDataRow(DataRow row)
		{
			dsAudioChannelInGroup channel = new dsAudioChannelInGroup();
			channel.AudioServerIP = dsRow.ToStr(row, "TCPIPAddress");
			channel.ChannelNumber = dsRow.ToInt(row, "ChannelNumber");
			return channel;
		}

		public override bool Equals(object obj)
		{
			dsAudioChannelInGroup other = obj as dsAudioChannelInGroup;
			return other != null && other.ChannelNumber == ChannelNumber && string.Equals(other.AudioServerIP, AudioServerIP, StringComparison.OrdinalIgnoreCase);
		}

		public override int GetHashCode()
		{
			return ChannelNumber ^ StringComparer.OrdinalIgnoreCase.GetHashCode(AudioServerIP ?? "");
		}
	}

	/// <summary>
	/// A named group of cameras and audio channels (CameraGroupMain and its cameras and audio).
	/// </summary>
	public class dsCameraGroup
	{
		private readonly List<dsZoneCameraData> mcolCameras = new List<dsZoneCameraData>();
		private readonly List<dsAudioChannelInGroup> mcolAudioChannels = new List<dsAudioChannelInGroup>();

		public int CameraGroupId { get; private set; }
		public string GroupName { get; private set; }

		/// <summary>
		/// The group's cameras, analog and IP, in their order in the group.
		/// </summary>
		public List<dsZoneCameraData> MyCamerasWithIP()
		{
			return mcolCameras;
		}

		public List<dsAudioChannelInGroup> AudioChannels()
		{
			return mcolAudioChannels;
		}

		/// <summary>
		/// Builds the groups from sp_GetCameraGroups (one row per camera: CameraGroupId,
		/// CameraGroupName, CameraId, CameraOrder) and sp_GetCameraGroupAudio (CameraGroupId,
		/// TCPIPAddress, ChannelNumber). Cameras is where each camera id is recorded; a camera
		/// not in it (not active, or not known) is left out of its group.
		/// </summary>
		public static List<dsCameraGroup> FromDataTables(DataTable groups, DataTable audio, IDictionary<int, dsZoneCameraData> cameras)
		{
			List<dsCameraGroup> result = new List<dsCameraGroup>();
			Dictionary<int, dsCameraGroup> byId = new Dictionary<int, dsCameraGroup>();
			Dictionary<dsZoneCameraData, int> order = new Dictionary<dsZoneCameraData, int>();

			foreach (DataRow row in groups.Rows)
			{
				int groupId = dsRow.ToInt(row, "CameraGroupId");
				dsCameraGroup group;
				if (!byId.TryGetValue(groupId, out group))
				{
					group = new dsCameraGroup();
					group.CameraGroupId = groupId;
					group.GroupName = dsRow.ToStr(row, "CameraGroupName");
					byId.Add(groupId, group);
					result.Add(group);
				}

				dsZoneCameraData camera;
				if (dsRow.Has(row, "CameraId") && cameras.TryGetValue(dsRow.ToInt(row, "CameraId"), out camera))
				{
					dsZoneCameraData entry = new dsZoneCameraData(camera.ComputerName, camera.InputNumberZeroBased);
					order.Add(entry, dsRow.ToInt(row, "CameraOrder"));
					group.mcolCameras.Add(entry);
				}
			}

			foreach (dsCameraGroup group in result)
			{
				// A stable sort, so cameras with the same order keep the order of the rows.
				List<dsZoneCameraData> sorted = new List<dsZoneCameraData>(group.mcolCameras);
				group.mcolCameras.Clear();
				group.mcolCameras.AddRange(System.Linq.Enumerable.OrderBy(sorted, c => order[c]));
			}

			foreach (DataRow row in audio.Rows)
			{
				dsCameraGroup group;
				if (byId.TryGetValue(dsRow.ToInt(row, "CameraGroupId"), out group))
				{
					group.mcolAudioChannels.Add(dsAudioChannelInGroup.FromDataRow(row));
				}
			}
			return result;
		}
	}
}
