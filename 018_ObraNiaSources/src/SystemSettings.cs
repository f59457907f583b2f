/*
 * Holds connection settings for one subsystem and follows the connection status of the endpoint it
 * is attached to, raising its own event only when that status really changes.
 */
using System;

namespace ObraNia.Sources
{
	public class SystemSettings
	{
		private SubsystemTypes _Type;
		private string _Password;

		public string Username;

		public int Port;
		public ConnectionState ConnectionStatus;
		public bool AttemptConnection;

		public SystemSettings(SubsystemTypes type, string username, string password, int port, bool attemptConnection)
		{
			_Type = type;
			Username = username;
			_Password = password;
			Port = port;
			AttemptConnection = attemptConnection;
		}

        public SubsystemTypes Type { get { return _Type; } }

		/// <summary>
		/// Callers outside the assembly can set the password but cannot read it back.
		/// </summary>
		public string Password { internal get { return _Password; } set { _Password = value; } }

		/// <summary>
		/// Meant to be attached to an endpoint's status event. Senders that are not
		/// INetworkEndpoint, and repeats of the current status, are ignored, so listeners hear only
		/// real transitions.
		/// </summary>
		internal void NetworkEndpoint_ConnectionStatusChanged(object sender, EventArgs e)
		{
			INetworkEndpoint endpoint = sender as INetworkEndpoint;
			if (endpoint != null && this.ConnectionStatus != endpoint.ConnectionStatus)
			{
				this.ConnectionStatus = endpoint.ConnectionStatus;
				OnConnectionStatusChanged(e);
			}
		}

		public event EventHandler ConnectionStatusChanged;

		protected virtual void OnConnectionStatusChanged(EventArgs e)
		{
			if (ConnectionStatusChanged != null)
				ConnectionStatusChanged(this, e);
		}
	}
}
