/*
 * Wraps one DX4600System session to a recorder, holding the host, port and credentials used to log
 * in. Open closes any earlier session, copies the settings onto the session, connects, and on
 * success reads the user level, user group, time-zone offset and server type; GetCameras and
 * GetRecorderLocalTimeBias then work from that session and state. Every status change goes through
 * the ConnectionStatus setter, which raises ConnectionStatusChanged with the owning source as
 * sender when one is set. Open, Close and GetCameras lock the same object, and after Dispose the
 * property setters, Open and GetCameras throw ObjectDisposedException.
 */
namespace ObraNia.Sources
{
	using System;
	using System.Threading;
	using System.Collections.Generic;
	using System.Diagnostics;

	using DXSharp;
	using DXSharp.DX4600;

	internal sealed class Dranetia4600Connection : INetworkEndpoint, IDisposable
	{
		
		string _address;
		int _port;
		string _username;
		string _password;
		/// <summary>
		/// Starts as Uninitialized; each Open or Close leaves it LoggedIn or Disconnected.
		/// </summary>
		ConnectionState _connectionStatus = ConnectionState.Uninitialized;
		Dranetia4600Source _source;
		readonly object SyncRoot = new object();

		internal Dranetia4600Connection()
		{
			this.Connection = new DXSharp.DX4600.DX4600System();
		}

		internal Dranetia4600Connection(string ipaddress, int port, string username, string password) : this()
		{
			
			_address = ipaddress;
			_port = port;
			_username = username;
			_password = password;
		}

		/// <summary>
		/// Copies the last connect and login codes from the session, e.g. for
		/// Dranetia4600ErrorCode.AuthDecode.
		/// </summary>
		internal void LastError(ref int conResult, ref int loginResult)
		{
			conResult = this.Connection.ConnectResult;
			loginResult = this.Connection.LoginResult;
		}

		public string IPAddress
		{
			get{ return _address; }
			set { this.ThrowExceptionIfNeccessary();  _address = value; }
		}

		public int Port
		{
			get{ return _port; }
			set { this.ThrowExceptionIfNeccessary();  _port = value; }
		}

		public string Username 
		{
			get{ return _username; }
			set { this.ThrowExceptionIfNeccessary();  _username = value; }
		}

		public string Password 
		{
			get{ return _password; }
			set { this.ThrowExceptionIfNeccessary(); _password = value; }
		}

		public bool IsConnected
		{
			get { return this._connectionStatus == ConnectionState.LoggedIn; }
		}

		public void Open()
		{
			lock (SyncRoot)
			{
				ThrowExceptionIfNeccessary();

				// Close runs inside the same lock, but Monitor locks are reentrant, so the nested
				// lock in Close does not block, and any earlier session is torn down before
				// reconnecting. Progress is reported as 0, 10, 50 and 100.
				try
				{
					// start
					OnConnectionProgressChanged(0);

					// close it ...
					this.Close();

					OnConnectionProgressChanged(10);
					this.ConnectionStatus = ConnectionState.Connecting;

					this.Connection.Username = this.Username;
					this.Connection.Password = this.Password;
					this.Connection.Hostname = this.IPAddress;
					// The port is narrowed to ushort, so it must lie within 0 to 65535.
					this.Connection.Port     = (ushort)this.Port;

					OnConnectionProgressChanged(50);

					this.Connection.Connect();
					// Only a successful connect reads the session details; a failed one leaves
					// UserLevel, UserGroupInfo, ServerType and TimezoneOffset at their earlier
					// values.
					if (this.Connection.IsConnected)
					{
						this.ConnectionStatus = ConnectionState.LoggedIn;
						
						// Detaching first keeps repeated Opens from stacking handlers; the
						// session's status changes are then mirrored into ConnectionStatus until
						// the next Close detaches it.
						this.Connection.ConnectionStatusChanged -= new EventHandler(Connection_ConnectionStatusChanged);
						this.Connection.ConnectionStatusChanged += new EventHandler(Connection_ConnectionStatusChanged);

						// LoginResult is read as the user type; GetCameras uses the same value to
						// decide PTZ access.
						this.UserLevel = (DXSharp.DX4600.UserType)this.Connection.LoginResult;
						this.UserGroupInfo = this.Connection.GetUserGroupInfo();
						
						this.TimezoneOffset = this.Connection.GetTimezoneOffset();

						// The server type is read by calling DVR_GetSystemInfo on the session's
						// native handle.
						this.Connection.DirectCall(
							(IntPtr handle) =>
							{
								DXSharp.DX4600.SystemInfo info= new DXSharp.DX4600.SystemInfo();
								DXSharp.DX4600.DX4600Invoke.DVR_GetSystemInfo(handle, ref info);
								this.ServerType =  info.ServerType;
							}
						);
					}
					else
					{
						this.ConnectionStatus = ConnectionState.Disconnected;
					}

					// Done
					OnConnectionProgressChanged(100);
				}
				catch (Exception ex)
				{
					// Failures are traced and logged, not rethrown; the caller sees only
					// IsConnected as false and the Disconnected status left by Close.
					Trace.WriteLine (string.Format("Error connecting to dranetia box [{0}:{1}]: {2}", this.IPAddress, this.Port, ex));
					Integral.ErrorHandler.EventLogger.DefaultLogger.WriteEntry(ex, "Error connecting to DX4600 ({0}:{1}).", this.IPAddress, this.Port);
					// cleanup before we leave
					Close();
				}
			}
		}

		public void Open(bool preloadData)
		{
			Open();
		}

		void Connection_ConnectionStatusChanged(object sender, System.EventArgs e)
		{
			if (this.Connection.IsConnected)
			{
				this.ConnectionStatus = ConnectionState.LoggedIn;
			}
			else
			{
				this.ConnectionStatus = ConnectionState.Disconnected;
			}
		}

		public void Close()
		{
			lock (SyncRoot)
			{
				// The setter raises an event per change, so closing a logged-in session fires
				// ConnectionStatusChanged twice, for Disconnecting and then Disconnected.
				this.ConnectionStatus = ConnectionState.Disconnecting;

				try
				{
					this.Connection.ConnectionStatusChanged -= new EventHandler(Connection_ConnectionStatusChanged);
					this.Connection.Disconnect();
				}
				catch (Exception e)
				{
					Trace.WriteLine (string.Format("Error disconnecting from dranetia box [{0}:{1}]: {2}", this.IPAddress, this.Port, e));
				}
				finally
				{
					// Runs even when Disconnect throws, so Close always ends in Disconnected.
					this.ConnectionStatus = ConnectionState.Disconnected;
				}
			}
		}

		public ConnectionState ConnectionStatus
		{
			get {
				return _connectionStatus;
			}
			private set {

				// Assigning the current value raises nothing.
				if (ConnectionStatus != value)
				{
					_connectionStatus = value;
					OnConnectionStatusChanged();
				}
			}
		}

		public event EventHandler ConnectionStatusChanged;
		public event System.ComponentModel.ProgressChangedEventHandler ConnectionProgressChanged;

		void OnConnectionStatusChanged()
		{
			// Copying the delegate to a local keeps a handler removed on another thread from
			// leaving a null between the check and the call.
			EventHandler connectionStatusChanged = this.ConnectionStatusChanged;
			if (connectionStatusChanged != null)
			{
				if (this.Source != null)
				{
					connectionStatusChanged(this.Source, EventArgs.Empty);
				}
				else
				{
					connectionStatusChanged(this, EventArgs.Empty);
				}
			}
		}

		void OnConnectionProgressChanged(int progress)
		{
			System.ComponentModel.ProgressChangedEventHandler connectionProgressChanged = this.ConnectionProgressChanged;
			if (connectionProgressChanged != null)
			{
				connectionProgressChanged(this, new System.ComponentModel.ProgressChangedEventArgs(progress, null));
			}
		}

		void ConnectionHelper_OnConnectionStatusChanged(int bConnected)
		{
			if (bConnected == 0)
			{
				ConnectionStatus = ConnectionState.Disconnected;
			}
			else
			{
				ConnectionStatus = ConnectionState.LoggedIn;
			}
		}

		internal Dranetia4600Source Source 
		{
			get { return this._source; }
			set { this.ThrowExceptionIfNeccessary();  this._source = value; }
		}

		public UserType UserLevel
		{
			get; private set;
		}

		internal UserGroupInfo UserGroupInfo
		{
			get; private set;
		}

		internal DXSharp.DX4600.DX4600System Connection
		{
			get; private set;
		}

		internal DXSharp.DX4600.ServerType ServerType { get; private set; }
		internal TimeSpan TimezoneOffset { get; private set; }

		public void Dispose()
		{
			// Exchange returns the previous flag, so only the first Dispose call closes the
			// session; later calls, from any thread, return at once.
			int disposing = Interlocked.Exchange(ref _disposed, 1);
			if (disposing > 0)
			{
				return;
			}

			this.Close();
		}

		public bool IsDisposed
		{
			get { return _disposed != 0; }
		}

		int _disposed;

		internal CameraCollection GetCameras()
		{
			CameraCollection collection = null;
			
			lock (SyncRoot)
			{
				ThrowExceptionIfNeccessary();
				
				collection = new CameraCollection();

				IList<IChannel> channels = this.Connection.GetChannels();
				foreach (IChannel channel in channels)
				{
					if (!channel.IsDisabled)
					{
						// Only administrator, power and normal users keep each channel's PTZ flag;
						// any other login result, such as guest, gets cameras without PTZ.
						// Disabled channels are skipped entirely.
						switch ((DXSharp.DX4600.UserType)this.Connection.LoginResult)
						{
							case UserType.ADMINISTRATOR:
							case UserType.POWER_USER:
							case UserType.NORMAL_USER:
								collection.Add(new Dranetia4600Camera(this.Source, channel, channel.Name, channel.ChannelNumber, channel.IsPtz));
								break;
							default:
								collection.Add(new Dranetia4600Camera(this.Source, channel, channel.Name, channel.ChannelNumber, false));
								break;
						}
					}
				}
			}

			return collection;
		}

		internal int GetRecorderLocalTimeBias()
		{
			try
			{
				// Converts the offset read at Open to whole minutes, e.g. nine hours gives 540;
				// before a successful Open it is zero.
				return (int)TimezoneOffset.TotalMinutes;
			}
			catch (Exception)
			{
				Trace.WriteLine (string.Format("Failed to GetRecorderLocalTimeBias from [{0}]", this.IPAddress)); 
				return 0;
			}
		}

		internal int SendPTZCameraCommand(int cameraNumber, string ptzCommand, int nPreset)
		{
			return -1;
		}

		private void ThrowExceptionIfNeccessary()
		{
			// The address serves as the object name in the exception.
			if (this.IsDisposed)
				throw new ObjectDisposedException(this.IPAddress);
		}
	}
}
