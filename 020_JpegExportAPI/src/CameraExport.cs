using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using JpegExportAPI.Tcp;

namespace JpegExportAPI
{
    /// <summary>
    /// The client end of one export of the jpeg export service that runs on the DigitalSENTRY server.
    /// Every call is one request on its own connection to the server's port Utils.JPEG_SOCKET: the number of the
    /// Invokeable.Functions value, the serialized ExtractionInfo and, for text messages, the text, joined with
    /// Utils.JPEG_TCP_PARAMS_DELIMIT and sent as UTF-8; closing the connection ends the request.
    /// Requests are sent off the caller's thread, one at a time in the order they were made, and each one
    /// raises ConnInfoAvailTcp with whether it reached the service.
    /// </summary>
    public class CameraExport
    {
        #region Events

        public event InfoReceivedHandler ConnInfoAvailTcp;

        #endregion

        #region Private Variables

        private readonly Queue<string> _requests = new Queue<string>();
        private bool _sending;

        #endregion

        #region Properties

        public ExtractionInfo TcpExInfo { get; private set; }

        #endregion

        public CameraExport(ExtractionInfo tcpExInfo)
        {
            TcpExInfo = tcpExInfo;
        }

        #region Methods

        /// <summary>
        /// Asks the service to start exporting live images for this camera
        /// </summary>
        public void StartJpegExportTcp()
        {
            Send(Invokeable.Functions.START_JPEG_EXPORT);
        }

        /// <summary>
        /// Asks the service to stop the live export of this camera
        /// </summary>
        public void StopJpegExportLive()
        {
            Send(Invokeable.Functions.STOP_JPEG_EXPORT_LIVE);
        }

        /// <summary>
        /// Sends a note from the user to a running export
        /// </summary>
        /// <param name="message"></param>
        public void AddTextMessage(string message)
        {
            Send(Invokeable.Functions.ADD_TEXT_MESSAGE, message);
        }

        /// <summary>
        /// Sends the first text message of an alarm, marked as a real or a false alarm
        /// </summary>
        /// <param name="isRealAlarm"></param>
        /// <param name="message"></param>
        public void AddTextMessage(bool isRealAlarm, string message)
        {
            Send(isRealAlarm ? Invokeable.Functions.REAL_ALARM_TEXT_MESSAGE : Invokeable.Functions.FALSE_ALARM_TEXT_MESSAGE, message);
        }

        private void Send(Invokeable.Functions function, params string[] parameters)
        {
            List<string> fields = new List<string>();
            fields.Add(((int)function).ToString());
            fields.Add(Utils.SerializeExtractionInfo(TcpExInfo));
            fields.AddRange(parameters);

            lock (_requests)
            {
                _requests.Enqueue(string.Join(Utils.JPEG_TCP_PARAMS_DELIMIT[0], fields.ToArray()));

                // A worker already running sends this one after the ones before it
                if (_sending)
                    return;

                _sending = true;
            }

            ThreadPool.QueueUserWorkItem(SendQueued);
        }

        private void SendQueued(object state)
        {
            while (true)
            {
                string request;

                lock (_requests)
                {
                    if (_requests.Count == 0)
                    {
                        _sending = false;
                        return;
                    }

                    request = _requests.Dequeue();
                }

                bool success = false;
                string info = string.Empty;

                try
                {
                    using (TcpClient client = new TcpClient())
                    {
                        client.Connect(TcpExInfo.IpAddress, Utils.JPEG_SOCKET);

                        byte[] bytes = Encoding.UTF8.GetBytes(request);
                        client.GetStream().Write(bytes, 0, bytes.Length);
                        client.Client.Shutdown(SocketShutdown.Send);
                    }

                    success = true;
                }
                catch (Exception ex)
                {
                    info = ex.Message;
                }

                InfoReceivedHandler handler = ConnInfoAvailTcp;
                if (handler != null)
                    handler(this, success, info);
            }
        }

        #endregion
    }
}
