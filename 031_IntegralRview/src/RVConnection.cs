/*
 * Manages a single native connection identified by an integer handle, where zero means not
 * connected. The static constructor initialises the native library once, before the class is first
 * used. Connect creates the connection, logs in and announces the client, then keeps the handle.
 * The configuration setters and RunCommand refuse to run without a handle and pass it to the
 * native calls. Close and Dispose release the handle and reset it to zero.
 */
using System;
using System.Text;
using Integral.Common;
using Marshal = System.Runtime.InteropServices.Marshal;
using GC = System.GC;

namespace Integral.Rview
{
    using RV = RViewInvoke;

    public class RVConnection : IDisposable
    {
        /// <summary>
        /// Native connection handle; zero means no connection, and IsConnected and EnsureConnected
        /// test this value.
        /// </summary>
        private int _hConnection;

        static RVConnection()
        {
            RV.RV_Init(0);
        }

        public bool Connect(string ip, int port, string user, string password)
        {
            // Refusing here keeps a live handle from being overwritten and lost without being
            // closed.
            if(_hConnection != 0) {
                throw new InvalidOperationException("Already connected.");
            }
            // These properties are recorded even when the connection or login later fails.
            IpAddress = ip;
            Port = port;
            Username = user;
            uint channels = 0, objectsNoAccess = 0, accessLevel = 0;
            var result = RV.RV_CreateConnectionEx(ref _hConnection, ip, 0, port);
            if (result == RV.RetValue.RET_SUCCESS)
            {
                result = RV.RV_Login(_hConnection, user, Encoding.ASCII.GetBytes(password), 
                    ref channels, ref objectsNoAccess, ref accessLevel);
                if (result == RV.RetValue.RET_SUCCESS)
                {
                    RV.RV_SendConnectInfo(_hConnection, (uint)RV.CID_CNT.CID_CNT_NEWTECH_APP, 1, 0, 0, 0,
                        "New Technology Client");
                    return true;
                }
                // Login failed after the connection was created, so it is closed before the handle
                // is cleared.
                RV.RV_CloseConnection(_hConnection);
            }
            // Reached on any failure; zeroing undoes whatever the ref argument wrote, so
            // IsConnected stays false.
            _hConnection = 0;
            return false;
        }

        public void Close()
        {
            if (_hConnection != 0) {
                RV.RV_CloseConnection(_hConnection);
                _hConnection = 0;
            }
        }

        public RV.HWCONFIG? GetHardwareConfig(int cameraNumber)
        {
            EnsureConnected();
            // bufSize goes in as the buffer capacity and comes back as the number of bytes the
            // reply filled.
            var buf = new byte[65536];
            int bufSize = buf.Length;
            int notUsed = 0;
            var rc = RV.RV_ConfigCommand(
                    _hConnection,
                    (uint)RV.RVConfigCommand.CFG_GETHWCONFIG,
                    0, 0, null, ref notUsed, buf, ref bufSize);
            // A negative return code or an empty reply gives null, the same result as no matching
            // camera.
            if (rc < 0 || bufSize == 0)
                return null;
            var hdrSize = Marshal.SizeOf(typeof(RV.HWCONFIGHEADER));
            var headerlessSize = bufSize - hdrSize;
            var entrySize = Marshal.SizeOf(typeof(RV.HWCONFIG));
            // Integer division drops a trailing partial entry: with a hypothetical 8-byte header
            // and 32-byte entries, 104 bytes gives 96/32 = 3 entries.
            var numEntries = headerlessSize/entrySize;
            for (var i = 0; i < numEntries; i++) {
                var tmpConfig = Raw.Deserialize<RV.HWCONFIG>(buf, hdrSize + i*entrySize, entrySize);
                // Only the first entry whose wCamera equals cameraNumber is returned.
                if (tmpConfig.wCamera != cameraNumber)
                    continue;
                return tmpConfig;
            }
            return null;
        }

        public void SetHardwareConfig(RV.HWCONFIG config)
        {
            EnsureConnected();
            int notUsed = 0;
            // The serialized bytes are sent with their length; nothing is read back.
            var data = Raw.Serialize(config);
            RV.RV_ConfigCommand(_hConnection,
                (uint) RV.RVConfigCommand.CFG_SETHWCONFIG,
                0, (uint) data.Length, data,
                ref notUsed, null, ref notUsed);
        }

        public void SetBrightness(uint pValue)
        {
            EnsureConnected();
            int notUsed = 0;
            // The value goes in the argument that carries the data length in SetHardwareConfig,
            // and no data buffer is sent.
            RV.RV_ConfigCommand(_hConnection,
                (uint) RV.RVConfigCommand.CFG_SETBRIGHTNESS,
                0, pValue, null,
                ref notUsed, null, ref notUsed);
        }

        public void SetContrast(uint pValue)
        {
            EnsureConnected();
            int notUsed = 0;
            RV.RV_ConfigCommand(_hConnection,
                (uint) RV.RVConfigCommand.CFG_SETCONTRAST,
                0, pValue, null,
                ref notUsed, null, ref notUsed);
        }

        public void SetHue(uint pValue)
        {
            EnsureConnected();
            int notUsed = 0;
            RV.RV_ConfigCommand(_hConnection,
                (uint)RV.RVConfigCommand.CFG_SETHUE,
                0, pValue, null,
                ref notUsed, null, ref notUsed);
        }

        public void SetSaturation(uint pValue)
        {
            EnsureConnected();
            int notUsed = 0;
            RV.RV_ConfigCommand(_hConnection,
                (uint)RV.RVConfigCommand.CFG_SETSATURATION,
                0, pValue, null,
                ref notUsed, null, ref notUsed);
        }

        private void EnsureConnected() {
            if(_hConnection == 0) {
                throw new InvalidOperationException("Not connected.");
            }
        }

        /// <summary>
        /// Lets callers make other native calls with the raw handle, but only while connected.
        /// </summary>
        public void RunCommand(Action<int> action)
        {
            EnsureConnected();
            action(_hConnection);
        }

        public bool IsConnected
        {
            get { return _hConnection != 0; }
        }

        public string Username { get; protected set; }
        public string IpAddress { get; protected set; }
        public int Port { get; protected set; }


        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // With disposing false nothing is released; Close itself can be called repeatedly
            // because it checks the handle.
            if (!disposing) return;
            Close();
            GC.SuppressFinalize(this);
        }
    }
}
