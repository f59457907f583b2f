/*
 * Holds one alarm connection's handle, capability flags, server version, last check time and event
 * buffers.
 */
using System;

namespace Integral.Common.HealthMonitor
{
    class AlarmConnectionEventState
    {
        #region [ Properties ]
        public DateTime CheckedTime { get; set; }
        public RemoteViewHelper.AMEVENT EventBuffer { get; set; }
        public Byte[] MiscBuffer { get; set; }
        public int AlarmConnectionHandle { get; set; }
        public uint ServerCaps { get; set; }
        public uint UserCaps { get; set; }
        public uint ServerVersion { get; set; }        
        #endregion
        public AlarmConnectionEventState()
        {
            EventBuffer = new RemoteViewHelper.AMEVENT();
            // Both buffers are allocated here, so a new instance starts with non-null buffers;
            // MiscBuffer is 2048 bytes.
            MiscBuffer = new byte[2048];
        }
    }
}
