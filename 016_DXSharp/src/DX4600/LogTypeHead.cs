/*
 * Top-byte group codes used to build LogTypeMerged values, numbered 0 to 0x0A.
 */
namespace DXSharp.DX4600
{
    public enum LogTypeHead : uint
    {
        LOG_SYSTEM = 0x00000000,
        LOG_IN = 0x00000001,
        LOG_OUT = 0x00000002,
        /// <summary>
        /// Has the same value as LOG_IN (1), so a switch or ToString cannot tell the two names
        /// apart.
        /// </summary>
        LOG_INOUT = LOG_IN, // For backward compatibility
        LOG_CONFIG = 0x00000003,
        LOG_BACKUP = 0x00000004,
        LOG_REC_ERR = 0x00000005,
        LOG_KEY = 0x00000006,
        LOG_CMD = 0x00000007,
        LOG_STORAGE = 0x00000008,
        LOG_EVENT = 0x00000009,
        LOG_reserved = 0x0000000A  //reserved
        
    }
}
