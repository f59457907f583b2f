using System;
using System.Net;
using System.Net.Sockets;
using System.Collections;
using System.Threading;
using System.Diagnostics;
using Integral.ErrorHandler;

namespace Integral.Communication
{
	public class ITTCPListener : IPortListener
	{
		private EventLogger evLog;
        /// <summary>
        /// Listens on all interfaces on this port; change it before StartListening.
        /// </summary>
        public int portNum = 10116;

        private bool EndListening = false;
        private bool ContinueReclaim = true;

        private ArrayList ClientSockets;
        private Thread ThreadReclaim;
        private Thread ThreadListen;

		public event DevicePortEventHandler PortEvent;
		public void PortEventHandler(object sender, TransportListenerEventArgs args)
		{
            if (PortEvent != null)
				// Fire Event to my subscribers, passing on the byte bundle.
				PortEvent(this, args);
		}

		// Constructor.
		public ITTCPListener()
		{
			evLog = new EventLogger(this, "TDDeviceLog");
		}

		// Make a new thread, and set it off to listen for incoming network connections	
		public void StartListening() 
		{
			// Each call starts a new Listen thread, so calling twice creates a second listener on
			// the same port.
			EndListening = false;
			ContinueReclaim = true;
			ThreadListen = new Thread(new ThreadStart(Listen));
			ThreadListen.Start();
		}			
								
        private TcpListener listener;
		private void Listen()
		{
			// Reclaim removes dead handlers every 200 ms under the SyncRoot lock shared with the
			// accept loop.
			ClientSockets = new ArrayList();
			ThreadReclaim = new Thread(new ThreadStart(Reclaim));
			ThreadReclaim.Start();

			listener = new TcpListener(IPAddress.Any, portNum);
		    
			try
			{
                // Tell the listener to start, and go into an endless loop.
				listener.Start();
				while (!EndListening)  // Check with this flag to see if we are ordered to go away.
				{
                    // This is a BLOCKING call... it will wait here until a client tries to connect.
					TcpClient ClientSocket = listener.AcceptTcpClient();
					if (ClientSocket == null) 
						break; 

					lock (ClientSockets.SyncRoot)
					{
                        // Ok, we have a new client... make a class for handling that connection.
						int i = ClientSockets.Add(new ITTCPClientHandler(ClientSocket)); 
                        // Now register that this listener subscribes to the event produced by that client handler.
						((ITTCPClientHandler)ClientSockets[i]).ITTCPEvent += new DevicePortEventHandler(PortEventHandler);
                        // Start the client handler going.
						((ITTCPClientHandler)ClientSockets[i]).Start(); 
					}
				}

                // Ok, we fell through to here because we are supposed to end listening...  Stop the listener.
                listener.Stop();
				                
                // Stop the separate socket reclaim thread.
				ContinueReclaim = false;
				ThreadReclaim.Join();
				
                // Go through and stop each of the client handlers.
				foreach (ITTCPClientHandler CS in ClientSockets)
				{
					CS.ITTCPEvent -= new DevicePortEventHandler(PortEventHandler);
					CS.Stop();
				}
			}
			catch (Exception genex)
			{
				evLog.WriteEntry(genex, "TCP Listener exception ", EventLogEntryType.Error);
			}
		}

		private void Reclaim()
		{
			while (ContinueReclaim)
			{
				lock (ClientSockets.SyncRoot)
				{
					// Iterate backwards because items are removed during the loop.
					for (int i = ClientSockets.Count - 1; i >= 0; i--)
					{
						ITTCPClientHandler CS = (ITTCPClientHandler)ClientSockets[i];
                        // A ClientHandler will notice on its own thread if the other side breaks the connection...
                        // And set its "alive" flag to false.   When we notice that has happened, remove it from the list.
                        if (CS.Alive == false)
                        {
                            CS.ITTCPEvent -= new DevicePortEventHandler(PortEventHandler);
                             ClientSockets.Remove(CS);
                        }
					}
				}
                Thread.Sleep(200);
			}
		}

        // Users of this class can call me to stop listening of network connections.
		public void StopListening()
		{
			// Stopping the listener unblocks AcceptTcpClient, and Abort ends the thread if it is
			// still running.
			EndListening = true;
			listener.Stop();
			ThreadListen.Abort();
			ThreadListen.Join(); //wait for Listen to finish
			// Reclaim must stop before the list is enumerated, otherwise it could modify the list
			// during the foreach.
			ContinueReclaim = false;
			ThreadReclaim.Join();
			foreach (ITTCPClientHandler CS in ClientSockets)  // Also stop all current client connections...
			{
				CS.ITTCPEvent -= new DevicePortEventHandler(PortEventHandler);
				CS.Stop();
			}
		}
	}

    // This is an internal class used to handle each possible incoming (Client) socket connection 
    // for the TCP Listener...
	internal class ITTCPClientHandler
	{
		private EventLogger evLog;
		public event DevicePortEventHandler ITTCPEvent;
		private TcpClient ClientSocket;
		private bool ContinueProcess;
		private Thread ClientThread;

		public ITTCPClientHandler(TcpClient ClientSocket)
		{
			this.ClientSocket = ClientSocket;
			evLog = new EventLogger(this, "TDHostLog");
		}

        // Make me a thread, and start it sampling data possibilities on the other end!
		public void Start()
		{
			ContinueProcess = true;
			ClientThread = new Thread(new ThreadStart(Process));
			ClientThread.Start();
		}

		private void Process()
		{
			if (ClientSocket != null)
			{
				byte [] cbBytes;
				NetworkStream nStream = ClientSocket.GetStream();
				while (ContinueProcess)
				{
					// A new buffer on each pass; the read size caps one event at ReceiveBufferSize
					// bytes.
					cbBytes = new byte[ClientSocket.ReceiveBufferSize];
					try
					{
						// Ok, here reading a network stream is a bit weirder...
						int iReadSize = nStream.Read(cbBytes, 0, ClientSocket.ReceiveBufferSize);
                        // A zero-byte read means the peer closed the connection gracefully.
                        if (iReadSize > 0)
                        {
                            if (ITTCPEvent != null)
                            {
                                // Makeup a small bundle the size of the actually read data and tell host
                                TransportListenerEventArgs sa = new TransportListenerEventArgs();
                                // Data read while there are no subscribers is dropped.
                                sa.bytes = new byte[iReadSize];
                                for (int ci = 0; ci < iReadSize; ci++)
                                    sa.bytes[ci] = cbBytes[ci];
                                // Fire Event to my subscribers, passing the bytes
                                ITTCPEvent(this, sa);
                            }
                        }
                        else
                        {
                            ContinueProcess = false;
                        }
					}
					catch (System.IO.IOException) //timeout
					{
						ContinueProcess = false;
					}
					catch (System.ObjectDisposedException)
					{
						ContinueProcess = false;
					}
					catch (SocketException sex)
					{
						evLog.WriteEntry(sex, "Connection is broken! ", EventLogEntryType.Error);
						// Unlike the other exceptions, this one leaves the loop immediately but
						// still closes the stream and socket below.
						break;
					}
					Thread.Sleep(0); // Nobody likes a CPU hog...
				}
				nStream.Close();
				ClientSocket.Close();
			}
		}

		public void Stop()
		{
			// Closing the socket ends any blocking Read, so Join returns without waiting on the peer.
			ContinueProcess = false;
			if (ClientSocket != null)
				ClientSocket.Close();
            if (ClientThread != null && ClientThread.IsAlive)
                ClientThread.Join(); 
		}

        public bool Alive
        {
            // Turns false once Process ends, which is how Reclaim detects closed connections.
            get { return (ClientThread != null && ClientThread.IsAlive); }
        }
	}

}
