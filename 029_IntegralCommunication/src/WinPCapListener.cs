/*
 * Captures network packets through a COM capture object and passes each one to PortEvent
 * subscribers. StartListening starts a background thread that opens capture and loops on
 * NextPacket, cloning every non-empty result into a new event argument, so handlers run on that
 * thread. StopListening sets the stop flag and ends communication so the blocked call returns,
 * then waits for the thread. The filter and timeout properties forward straight to the COM object,
 * and Dispose releases it.
 */
using System;
using System.Threading;
using System.Diagnostics;
using System.Runtime;
using IntegralWinPCap;
using Integral.ErrorHandler;


namespace Integral.Communication
{
	public class WinPCapListener : IPortListener, IDisposable
	{
		public event DevicePortEventHandler PortEvent;
		private void OnPortEvent(TransportListenerEventArgs args)
		{
            if (PortEvent != null)
                PortEvent(this, args);
		}

		public WinPCapListener()
		{
			m_WinPCap = new CWinPCapClass();
			m_EvLog = new EventLogger(this, "TDDeviceLog");

		}

        [MTAThread]
		private void PacketSniff()
		{
			Array RetVal = null;
            try
            {
                m_WinPCap.StartCommunication();
                // The flag is checked only between NextPacket calls, which is why StopListening
                // must also end communication.
                while (!m_bStopCapture)
                {
                    m_WinPCap.NextPacket(m_NumberPacketsToGet, ref RetVal, 1);
                    // A result counts only when the array exists, is non-empty and its first
                    // element is set.
                    if ((RetVal != null) && (RetVal.Length > 0) && (RetVal.GetValue(0) != null))
                    {
                        TransportListenerEventArgs sa = new TransportListenerEventArgs();
                        // Clone gives the event its own copy, and the cast requires the COM call
                        // to have returned a byte array.
                        sa.bytes = (byte[])RetVal.Clone();
                        OnPortEvent(sa);
                    }
                    // Cleared so that a later call which fills nothing is not taken for the
                    // previous packet.
                    RetVal = null;
                }
            }
            catch (Exception e)
            {
                m_EvLog.WriteEntry(e, "WinCap Listener exception ", EventLogEntryType.Error);
            }
		}

		public void StartListening()
		{
            // While a thread exists, repeated calls do nothing; StopListening clears the field so
            // capture can be restarted.
            if (m_PacketSniffer != null)
                return;

            m_bStopCapture = false;
            m_PacketSniffer = new Thread(new ThreadStart(PacketSniff));
            m_PacketSniffer.Start();
		}

		public void StopListening()
		{
            if (m_PacketSniffer == null)
                return;

            m_bStopCapture = true;
            m_WinPCap.EndCommunication(); // Forces thread out of NextPacket call
            // Waits at most 5 seconds, and the field is cleared even if the thread has not
            // finished by then.
            m_PacketSniffer.Join(5000);
            m_PacketSniffer = null;
		}

		public void Dispose()
		{
			if (m_WinPCap != null)
			{
				// Releases the runtime wrapper's reference to the COM object; nulling the field
				// keeps a second Dispose from releasing it again.
				System.Runtime.InteropServices.Marshal.ReleaseComObject(m_WinPCap);
				m_WinPCap = null;
			}
		}

        public string SourceHost
        {
            get { return m_WinPCap.SourceHost; }
            set { m_WinPCap.SourceHost = value; }
        }

        public string DestinationHost
        {
            get { return m_WinPCap.DestinationHost; }
            set { m_WinPCap.DestinationHost = value; }
        }

        public int SourcePort
        {
            get { return m_WinPCap.SourceHostPort; }
            set { m_WinPCap.SourceHostPort = value; }
        }

        public int DestinationPort
        {
            get { return m_WinPCap.DestinationHostPort; }
            set { m_WinPCap.DestinationHostPort = value; }
        }

        public int PacketReadTimeout
        {
            get { return m_WinPCap.PacketReadTimeout; }
            set { m_WinPCap.PacketReadTimeout = value; }
        }

        public Array AvailableNetworkDevices 
        {
            get { Array RetVal = null; m_WinPCap.AvailableNetworkDevices(ref RetVal); return RetVal; }
        }

        public int IsValidDevice(string sDeviceName)
        {
            return m_WinPCap.get_IsValidDevice(sDeviceName);
        }

        public int FullDuplex
        {
            get { return m_WinPCap.FullDuplex; }
            set { m_WinPCap.FullDuplex = value; }
        }

		private CWinPCap m_WinPCap;
		private bool m_bStopCapture = false;
        private Thread m_PacketSniffer = null;
		private EventLogger m_EvLog;
		/// <summary>
		/// Number of packets requested from each NextPacket call.
		/// </summary>
		private int m_NumberPacketsToGet = 1;
	}
}
