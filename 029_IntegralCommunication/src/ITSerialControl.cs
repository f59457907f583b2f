/*
 * Wraps a System.IO.Ports serial port as an IPortListener. OpenPort builds the port from the
 * settings held in fields. The DataReceived handler copies whatever bytes are available into a new
 * array and raises PortEvent, and Write sends bytes or text back out. StartListening and
 * StopListening only open and close the port, and ClosePort nulls it so later Write calls do
 * nothing. Failures in opening, closing, reading or writing are written to the event log rather
 * than thrown.
 */
using System;
using System.Diagnostics;
using System.Runtime;
using System.IO.Ports;
using Integral.ErrorHandler;

namespace Integral.Communication
{
    public class ITSerialControl : IPortListener
    {
        private EventLogger evLog;
        /// <summary>
        /// With these defaults OpenPort opens COM1 at 9600 baud with 8 data bits, parity 0 cast to
        /// Parity.None and stop bits 1 cast to StopBits.One.
        /// </summary>
        private int m_Port = 1;
        private int m_Baud = 9600;
        private int m_Bytesize = 8;
        private int m_Parity = 0;
        private int m_Stopbits = 1;
        /// <summary>
        /// Number of buffered bytes that makes SerialPort raise DataReceived, 10 by default.
        /// </summary>
        private int m_Doread = 10;
        private bool m_ExclusiveAccess = true;
        private SerialPort m_SerialPort;
        /// <summary>
        /// Reused by every read, so at most 1024 bytes reach one PortEvent; subscribers get a copy,
        /// never this array.
        /// </summary>
        private byte[] IncomingBuffer = new Byte[1024];

        public event DevicePortEventHandler PortEvent;
        protected virtual void OnPortEvent(TransportListenerEventArgs e)
        {
            if (PortEvent != null)
                PortEvent(this, e);
        }

        public ITSerialControl()
        {
            evLog = new EventLogger(this, "TDDeviceLog");
        }

        public ITSerialControl(int port, int baud, int bytesize,
            int parity, int stopbits, int doread, bool exclusivecontrol)
        {
            this.m_Port = port;
            this.m_Baud = baud;
            this.m_Bytesize = bytesize;
            this.m_Parity = parity;
            this.m_Stopbits = stopbits;
            this.m_Doread = doread;
            this.m_ExclusiveAccess = exclusivecontrol;
            evLog = new EventLogger(this, "TDHostLog");
        }

        public void StartListening()
        {
            m_ExclusiveAccess = true;
            OpenPort();
        }

        public void StopListening()
        {
            m_ExclusiveAccess = false;
            ClosePort();
        }

        public void OpenPort()
        {
            try
            {
                // The port name is built from the number, so m_Port 3 opens "COM3"; the int fields
                // are cast straight to the library enums.
                m_SerialPort = new System.IO.Ports.SerialPort("COM" + m_Port.ToString(),
                    m_Baud, (System.IO.Ports.Parity)m_Parity, m_Bytesize, (System.IO.Ports.StopBits)m_Stopbits);
                m_SerialPort.ReceivedBytesThreshold = m_Doread;
                m_SerialPort.DataReceived += new SerialDataReceivedEventHandler(m_SerialPort_DataReceived);
                m_SerialPort.ErrorReceived += new SerialErrorReceivedEventHandler(m_SerialPort_ErrorReceived); ;
                // If Open throws, the error is logged and not rethrown, so callers cannot tell
                // from OpenPort alone whether the port opened.
                m_SerialPort.Open();
            }
            catch (Exception ex)
            {
                evLog.WriteEntry(ex, "Exception in OpenPort: ", EventLogEntryType.Error);
            }
        }

        public void ClosePort()
        {
            try
            {
                if (m_SerialPort != null)
                {
                    m_SerialPort.Close();
                    // Removal works with a new delegate instance because delegates compare equal
                    // by target and method.
                    m_SerialPort.DataReceived -= new SerialDataReceivedEventHandler(m_SerialPort_DataReceived);
                    m_SerialPort.ErrorReceived -= new SerialErrorReceivedEventHandler(m_SerialPort_ErrorReceived);
                    // Nulling the field makes both Write overloads do nothing until OpenPort runs
                    // again.
                    m_SerialPort = null;
                }
            }
            catch (Exception ex)
            {
                evLog.WriteEntry(ex, "Exception ClosePort: ", EventLogEntryType.Error);
            }
        }

        private void m_SerialPort_ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {
            evLog.WriteEntry("ITSerialControl, SerialPort Error: " + e.EventType);
        }

        /// <summary>
        /// SerialPort raises this on a secondary thread, so PortEvent subscribers run there and not
        /// on the thread that opened the port.
        /// </summary>
        private void m_SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                // Read takes what is already buffered, up to 1024 bytes, so one event may carry
                // more or fewer bytes than the threshold.
                int iReadSize = m_SerialPort.Read(IncomingBuffer, 0, IncomingBuffer.Length);
                if (iReadSize > 0)
                {
                    TransportListenerEventArgs sa = new TransportListenerEventArgs();
                    sa.bytes = new byte[iReadSize];
                    // Copying exactly iReadSize bytes into a fresh array keeps the event data
                    // stable when the next read reuses IncomingBuffer.
                    System.Array.Copy(IncomingBuffer, sa.bytes, iReadSize);
                    OnPortEvent(sa);
                }
            }
            catch (Exception ex)
            {
                evLog.WriteEntry(ex, "Exception in OnReceivedData: ", EventLogEntryType.Error);
            }
        }

        public void Write(byte[] data, int length)
        {
            try
            {
                if (m_SerialPort != null)
                    m_SerialPort.Write(data, 0, length);
            }
            catch (Exception ex)
            {
                evLog.WriteEntry(ex, "Exception SendPortData: ", EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Text is converted with the port's Encoding, which is ASCII unless it has been changed.
        /// </summary>
        public void Write(string data)
        {
            try
            {
                if (m_SerialPort != null)
                    m_SerialPort.Write(data);
            }
            catch (Exception ex)
            {
                evLog.WriteEntry(ex, "Exception SendPortData: ", EventLogEntryType.Error);
            }
        }
    }
}
