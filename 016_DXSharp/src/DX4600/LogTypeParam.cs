/*
 * Codes for the param byte, and in some members for bits 8 to 15 or the low byte, of the packed
 * LogTypeMerged values. They are numbered 0 to 0x14 with no gaps.
 */
namespace DXSharp.DX4600
{
    public enum LogTypeParam : uint
    {
        // Type은 Head 8bit (상위 16bit), Param 8bit (상위16bit)으로 구성
        LOG_NONE = 0x00,
        LOG_START = 0x01,
        LOG_STOP = 0x02,
        LOG_ON =  0x03,
        LOG_OFF = 0x04,
        LOG_NETWORK = 0x05,
        LOG_OFFLINE = 0x06,
        LOG_ADMIN = 0x07,
        LOG_POWERUSER = 0x08,
        LOG_NORMALUSER = 0x09,
        LOG_GUEST = 0x0A,
        LOG_RECOVERY = 0x0B,
        LOG_WRITE = 0x0C,
        LOG_IMPORT = 0x0D,
        LOG_FAIL = 0x0E,
        LOG_EXPORT = 0x0F,
        LOG_HDD = 0x10,
        LOG_VLOSS = 0x11,
        LOG_ALARM = 0x12,
        /// <summary>
        /// Also placed in the low byte of login codes, where 0x13 marks a login and LOG_OUT's 0x14
        /// a logout.
        /// </summary>
        LOG_IN = 0x13,
        LOG_OUT = 0x14
    }
}
