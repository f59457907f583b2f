/*
 * Actions and sources placed in bits 8 to 15 of the drive, fan and config codes, numbered 1 to 10.
 */
namespace DXSharp.DX4600
{
    public enum LogTypeParamExt : uint
    {
        LOG_INITIALIZED = 1,
        LOG_FORMATTED = 2,
        LOG_POWERFAN = 3,
        LOG_SYSTEMFAN = 4,
        LOG_TEMPERATURE = 5,
        LOG_ADDED = 6,
        LOG_REMOVED = 7,
        LOG_REPLACED = 8,
        LOG_BADDETECTED = 9,
        LOG_UPDATED = 10
       
    }
}
