using System;
using System.Collections.Generic;
using System.Data;

namespace dsServers
{
	/// <summary>
	/// One recorder computer (VAU) of the system: a row of sp_GetComputers, with its video input
	/// devices and its active (analog) cameras.
	/// </summary>
	public class dsComputer
	{
		private readonly List<dsVideoInputDevice> mcolVideoInputDevices = new List<dsVideoInputDevice>();
		private readonly dsActiveCameras mcolActiveCameras = new dsActiveCameras();

		public int ComputerId { get; private set; }
		public string ComputerName { get; private set; }
		public string Location { get; private set; }

		/// <summary>
		/// The Computer.IPAddress column. Callers replace it with the address they reached the
		/// system on when the recorder sits behind NAT.
		/// </summary>
		public string TCPIPAddress { get; set; }

		/// <summary>
		/// The video server port (Computer.VideoServerPort).
		/// </summary>
		public int PortNumber { get; private set; }

		public List<dsVideoInputDevice> VideoInputDevices
		{
			get { return mcolVideoInputDevices; }
		}

		public dsActiveCameras ActiveCameras
		{
			get { return mcolActiveCameras; }
		}

		/// <summary>
		/// Maps a row of sp_GetComputers (ComputerId, ComputerName, Location, IPAddress,
		/// VideoServerPort).
		/// </summary>
		public static dsComputer FromDataRow(DataRow row)
		{
			dsComputer computer = new dsComputer();
			computer.ComputerId = dsRow.ToInt(row, "ComputerId");
			computer.ComputerName = dsRow.ToStr(row, "ComputerName");
			computer.Location = dsRow.ToStr(row, "Location");
			computer.TCPIPAddress = dsRow.ToStr(row, "IPAddress");
			computer.PortNumber = dsRow.ToInt(row, "VideoServerPort");
			return computer;
		}
	}

	public class dsComputers : List<dsComputer>
	{
		/// <summary>
		/// Names compare without case, as the database compares them. Null when none matches.
		/// </summary>
		public dsComputer GetComputerByName(string ComputerName)
		{
			return Find(c => string.Equals(c.ComputerName, ComputerName, StringComparison.OrdinalIgnoreCase));
		}

		internal dsComputer GetComputerById(int ComputerId)
		{
			return Find(c => c.ComputerId == ComputerId);
		}

		/// <summary>
		/// Builds the computers from sp_GetComputers and hands each the devices of
		/// sp_GetVideoInputDevice and the active cameras with its ComputerId.
		/// </summary>
		public static dsComputers FromDataTables(DataTable computers, DataTable videoInputDevices, IEnumerable<dsActiveCamera> activeCameras)
		{
			dsComputers result = new dsComputers();
			foreach (DataRow row in computers.Rows)
			{
				result.Add(dsComputer.FromDataRow(row));
			}

			foreach (DataRow row in videoInputDevices.Rows)
			{
				dsComputer computer = result.GetComputerById(dsRow.ToInt(row, "ComputerId"));
				if (computer != null)
				{
					computer.VideoInputDevices.Add(dsVideoInputDevice.FromDataRow(row));
				}
			}

			foreach (dsActiveCamera camera in activeCameras)
			{
				dsComputer computer = result.GetComputerById(camera.ComputerId);
				if (computer != null)
				{
					computer.ActiveCameras.Add(camera);
				}
			}
			return result;
		}
	}

	/// <summary>
	/// A capture board or IP input device of a computer (a row of sp_GetVideoInputDevice).
	/// </summary>
	public class dsVideoInputDevice
	{
		public int MaxVideoInputs { get; private set; }
		public bool UsedForCapture { get; private set; }

		public static dsVideoInputDevice FromDataRow(DataRow row)
		{
			dsVideoInputDevice device = new dsVideoInputDevice();
			device.MaxVideoInputs = dsRow.ToInt(row, "MaxVideoInputs");
			device.UsedForCapture = dsRow.ToBool(row, "UsedForCapture");
			return device;
		}
	}
}
