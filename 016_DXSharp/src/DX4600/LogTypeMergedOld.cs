/*
 * Uses the same four-byte packing as LogTypeMerged, but two groups of members are built
 * differently. The user login and logout codes leave the low byte at zero, and the logout codes
 * take head LOG_OUT (2) instead of LOG_INOUT. The drive, video-loss, alarm and trigger codes have
 * no head term, so their top byte is 0. Members with the same name in the two enums can therefore
 * hold different numbers, and a raw log value matches only the enum built the same way.
 */
namespace DXSharp.DX4600
{
    public enum LogTypeMergedOld : uint
    {
        // Type은 Head 8bit (상위 16bit), Param 8bit (상위16bit)으로 구성
        //SYSTEM
        LOG_POWERON = ((uint)LogTypeHead.LOG_SYSTEM << 24) | ((uint)LogTypeParam.LOG_START << 16), //전원 OFF -> ON시
        LOG_POWEROFF = ((uint)LogTypeHead.LOG_SYSTEM << 24) | ((uint)LogTypeParam.LOG_STOP << 16), //전원 ON -> OFF시,
        
        //IN
        LOG_OADMIN_IN = ((uint)LogTypeHead.LOG_IN << 24) | ((uint)LogTypeParam.LOG_OFFLINE << 16) | ((uint)LogTypeParam.LOG_ADMIN << 8), //user admin
        /// <summary>
        /// Head LOG_IN (1), LOG_OFFLINE (6), LOG_POWERUSER (8) and an empty low byte give
        /// 0x01060800, where LogTypeMerged's member of the same name is 0x01060813.
        /// </summary>
        LOG_OPOWER_IN = ((uint)LogTypeHead.LOG_IN << 24) | ((uint)LogTypeParam.LOG_OFFLINE << 16) | ((uint)LogTypeParam.LOG_POWERUSER << 8), //user poweruser
        LOG_ONORMAL_IN = ((uint)LogTypeHead.LOG_IN << 24) | ((uint)LogTypeParam.LOG_OFFLINE << 16) | ((uint)LogTypeParam.LOG_NORMALUSER << 8),      //user normaluser
        
        /// <summary>
        /// LOG_NETWORK (5) in the param byte gives 0x01050700.
        /// </summary>
        LOG_CADMIN_IN = ((uint)LogTypeHead.LOG_IN << 24) | ((uint)LogTypeParam.LOG_NETWORK << 16) | ((uint)LogTypeParam.LOG_ADMIN << 8), //user admin
        LOG_CPOWER_IN = ((uint)LogTypeHead.LOG_IN << 24) | ((uint)LogTypeParam.LOG_NETWORK << 16) | ((uint)LogTypeParam.LOG_POWERUSER << 8), //user poweruser
        LOG_CNORMAL_IN = ((uint)LogTypeHead.LOG_IN << 24) | ((uint)LogTypeParam.LOG_NETWORK << 16) | ((uint)LogTypeParam.LOG_NORMALUSER << 8),//user normaluser
        LOG_CGUEST_IN = ((uint)LogTypeHead.LOG_IN << 24) | ((uint)LogTypeParam.LOG_NETWORK << 16) | ((uint)LogTypeParam.LOG_GUEST << 8),//user guest

        //OUT
        LOG_OADMIN_OUT = ((uint)LogTypeHead.LOG_OUT << 24) | ((uint)LogTypeParam.LOG_OFFLINE << 16) | ((uint)LogTypeParam.LOG_ADMIN << 8), //user admin
        /// <summary>
        /// The head byte comes from LOG_OUT (2), so this is 0x02060800; the matching login code,
        /// 0x01060800, differs only in the top byte.
        /// </summary>
        LOG_OPOWER_OUT = ((uint)LogTypeHead.LOG_OUT << 24) | ((uint)LogTypeParam.LOG_OFFLINE << 16) | ((uint)LogTypeParam.LOG_POWERUSER << 8), //user poweruser
        LOG_ONORMAL_OUT = ((uint)LogTypeHead.LOG_OUT << 24) | ((uint)LogTypeParam.LOG_OFFLINE << 16) | ((uint)LogTypeParam.LOG_NORMALUSER << 8), //user normaluser
        
        /// <summary>
        /// The network admin logout is 0x02050700.
        /// </summary>
        LOG_CADMIN_OUT = ((uint)LogTypeHead.LOG_OUT << 24) | ((uint)LogTypeParam.LOG_NETWORK << 16) | ((uint)LogTypeParam.LOG_ADMIN << 8), //user admin
        LOG_CPOWER_OUT = ((uint)LogTypeHead.LOG_OUT << 24) | ((uint)LogTypeParam.LOG_NETWORK << 16) | ((uint)LogTypeParam.LOG_POWERUSER << 8), //user poweruser
        LOG_CNORMAL_OUT = ((uint)LogTypeHead.LOG_OUT << 24) | ((uint)LogTypeParam.LOG_NETWORK << 16) | ((uint)LogTypeParam.LOG_NORMALUSER << 8),//user normaluser
        LOG_CGUEST_OUT = ((uint)LogTypeHead.LOG_OUT << 24) | ((uint)LogTypeParam.LOG_NETWORK << 16) | ((uint)LogTypeParam.LOG_GUEST << 8),//user guest
        
        /// <summary>
        /// This group has the same values as in LogTypeMerged: the low byte carries LOG_IN (0x13)
        /// or LOG_OUT (0x14), giving 0x01060013 here.
        /// </summary>
        LOG_IN_OFFLINE = ((uint)LogTypeHead.LOG_IN << 24) | ((uint)LogTypeParam.LOG_OFFLINE << 16) | (uint)LogTypeParam.LOG_IN,
        LOG_IN_NETWORK = ((uint)LogTypeHead.LOG_IN << 24) | ((uint)LogTypeParam.LOG_NETWORK << 16) | (uint)LogTypeParam.LOG_IN,
        /// <summary>
        /// Uses LOG_INOUT (1) as its head rather than LOG_OUT as the user logout codes above do, so
        /// it is 0x01060014 while LOG_OADMIN_OUT is 0x02060700.
        /// </summary>
        LOG_OUT_OFFLINE = ((uint)LogTypeHead.LOG_INOUT << 24) | ((uint)LogTypeParam.LOG_OFFLINE << 16) | (uint)LogTypeParam.LOG_OUT,
        LOG_OUT_NETWORK = ((uint)LogTypeHead.LOG_INOUT << 24) | ((uint)LogTypeParam.LOG_NETWORK << 16) | (uint)LogTypeParam.LOG_OUT,
        
        //CONFIG
        LOG_CONFIG_CHANGED = ((uint)LogTypeHead.LOG_CONFIG << 24) | ((uint)LogTypeParam.LOG_WRITE << 16), //configuration changed
        LOG_CONFIG_IMPORT = ((uint)LogTypeHead.LOG_CONFIG << 24) | ((uint)LogTypeParam.LOG_IMPORT << 16), //configuration changed
        /// <summary>
        /// The config and backup codes hold the same values as in LogTypeMerged; this one is
        /// 0x030C0100.
        /// </summary>
        LOG_CONFIG_FACTORY = ((uint)LogTypeHead.LOG_CONFIG << 24) | ((uint)LogTypeParam.LOG_WRITE << 16) | ((uint)LogTypeParamExt.LOG_INITIALIZED << 8),
        LOG_POWER_RECOVERY = ((uint)LogTypeHead.LOG_SYSTEM << 24) | ((uint)LogTypeParam.LOG_RECOVERY << 16),
        
        //BACKUP
        LOG_BACKUP_START = ((uint)LogTypeHead.LOG_BACKUP << 24) | (0x04 << 16) | ((uint)LogTypeParam.LOG_START << 8), //storage backup started
        /// <summary>
        /// The bare literal 0x04 sits in the param byte, giving 0x04040200.
        /// </summary>
        LOG_BACKUP_STOP = ((uint)LogTypeHead.LOG_BACKUP << 24) | (0x04 << 16) | ((uint)LogTypeParam.LOG_STOP << 8), //storage backup stopped
        LOG_BACKUP_FAIL = ((uint)LogTypeHead.LOG_BACKUP << 24) | (0x04 << 16) | ((uint)LogTypeParam.LOG_FAIL << 8), //storage backup failed
        LOG_EXPORT_START = ((uint)LogTypeHead.LOG_BACKUP << 24) | ((uint)LogTypeParam.LOG_EXPORT << 16) | ((uint)LogTypeParam.LOG_START << 8), //storage backup started
        LOG_EXPORT_STOP = ((uint)LogTypeHead.LOG_BACKUP << 24) | ((uint)LogTypeParam.LOG_EXPORT << 16) | ((uint)LogTypeParam.LOG_STOP << 8), //storage backup stopped
        LOG_EXPORT_FAIL = ((uint)LogTypeHead.LOG_BACKUP << 24) | ((uint)LogTypeParam.LOG_EXPORT << 16) | ((uint)LogTypeParam.LOG_FAIL << 8), //storage backup failed
        
        //CUSTOM
        LOG_SW_UPDATED = (0x0A << 16),

        //EVENT
        LOG_POWERFAN_FAIL = ((uint)LogTypeParam.LOG_FAIL << 16) | ((uint)LogTypeParamExt.LOG_POWERFAN << 8),
        /// <summary>
        /// With no head term the top byte is 0, giving 0x000E0400.
        /// </summary>
        LOG_SYSTEMFAN_FAIL = ((uint)LogTypeParam.LOG_FAIL << 16) | ((uint)LogTypeParamExt.LOG_SYSTEMFAN << 8),
        LOG_TEMPERATURE_FAIL = ((uint)LogTypeParam.LOG_FAIL << 16) | ((uint)LogTypeParamExt.LOG_TEMPERATURE << 8),
        /// <summary>
        /// Without a head, the drive codes begin in bits 16 to 23: LOG_HDD (0x10), LOG_BADDETECTED
        /// (9) and drive bit 0x1 give 0x00100901, against 0x08100901 in LogTypeMerged.
        /// </summary>
        LOG_BADHDD_DETECTED_PM = ((uint)LogTypeParam.LOG_HDD << 16) | ((uint)LogTypeParamExt.LOG_BADDETECTED << 8) | 0x1, //Primary Master Hdd Bad
        LOG_BADHDD_DETECTED_PS = ((uint)LogTypeParam.LOG_HDD << 16) | ((uint)LogTypeParamExt.LOG_BADDETECTED << 8) | 0x2, //Primary Slave Hdd Bad
        LOG_BADHDD_DETECTED_SM = ((uint)LogTypeParam.LOG_HDD << 16) | ((uint)LogTypeParamExt.LOG_BADDETECTED << 8) | 0x4, //Secondary Master Hdd Bad
        LOG_BADHDD_DETECTED_SS = ((uint)LogTypeParam.LOG_HDD << 16) | ((uint)LogTypeParamExt.LOG_BADDETECTED << 8) | 0x8, //Secondary Slave Hdd Bad
        /// <summary>
        /// This member is 0x00100601; the second to fourth positions set bit 1, 2 or 3 of the low
        /// byte instead.
        /// </summary>
        LOG_HDD_ADDED_PM = ((uint)LogTypeParam.LOG_HDD << 16) | ((uint)LogTypeParamExt.LOG_ADDED << 8) | 0x1,
        LOG_HDD_ADDED_PS = ((uint)LogTypeParam.LOG_HDD << 16) | ((uint)LogTypeParamExt.LOG_ADDED << 8) | 0x2,
        LOG_HDD_ADDED_SM = ((uint)LogTypeParam.LOG_HDD << 16) | ((uint)LogTypeParamExt.LOG_ADDED << 8) | 0x4,
        LOG_HDD_ADDED_SS = ((uint)LogTypeParam.LOG_HDD << 16) | ((uint)LogTypeParamExt.LOG_ADDED << 8) | 0x8,
        /// <summary>
        /// LOG_REMOVED (7) gives 0x00100701.
        /// </summary>
        LOG_HDD_REMOVED_PM = ((uint)LogTypeParam.LOG_HDD << 16) | ((uint)LogTypeParamExt.LOG_REMOVED << 8) | 0x1,
        LOG_HDD_REMOVED_PS = ((uint)LogTypeParam.LOG_HDD << 16) | ((uint)LogTypeParamExt.LOG_REMOVED << 8) | 0x2,
        LOG_HDD_REMOVED_SM = ((uint)LogTypeParam.LOG_HDD << 16) | ((uint)LogTypeParamExt.LOG_REMOVED << 8) | 0x4,
        LOG_HDD_REMOVED_SS = ((uint)LogTypeParam.LOG_HDD << 16) | ((uint)LogTypeParamExt.LOG_REMOVED << 8) | 0x8,
        /// <summary>
        /// LOG_FORMATTED (2) gives 0x00100201.
        /// </summary>
        LOG_HDD_FORMATTED_PM = ((uint)LogTypeParam.LOG_HDD << 16) | ((uint)LogTypeParamExt.LOG_FORMATTED << 8) | 0x1,
        LOG_HDD_FORMATTED_PS = ((uint)LogTypeParam.LOG_HDD << 16) | ((uint)LogTypeParamExt.LOG_FORMATTED << 8) | 0x2,
        LOG_HDD_FORMATTED_SM = ((uint)LogTypeParam.LOG_HDD << 16) | ((uint)LogTypeParamExt.LOG_FORMATTED << 8) | 0x4,
        LOG_HDD_FORMATTED_SS = ((uint)LogTypeParam.LOG_HDD << 16) | ((uint)LogTypeParamExt.LOG_FORMATTED << 8) | 0x8,
        /// <summary>
        /// LOG_REPLACED (8) gives 0x00100801.
        /// </summary>
        LOG_HDD_REPLACED_PM = ((uint)LogTypeParam.LOG_HDD << 16) | ((uint)LogTypeParamExt.LOG_REPLACED << 8) | 0x1,
        LOG_HDD_REPLACED_PS = ((uint)LogTypeParam.LOG_HDD << 16) | ((uint)LogTypeParamExt.LOG_REPLACED << 8) | 0x2,
        LOG_HDD_REPLACED_SM = ((uint)LogTypeParam.LOG_HDD << 16) | ((uint)LogTypeParamExt.LOG_REPLACED << 8) | 0x4,
        LOG_HDD_REPLACED_SS = ((uint)LogTypeParam.LOG_HDD << 16) | ((uint)LogTypeParamExt.LOG_REPLACED << 8) | 0x8,
        /// <summary>
        /// Only the param byte is set, giving 0x00110000.
        /// </summary>
        LOG_VIDEOLOSS_DETECTED = ((uint)LogTypeParam.LOG_VLOSS << 16),
        LOG_ALARM_DETECTED = ((uint)LogTypeParam.LOG_ALARM << 16),
        /// <summary>
        /// The value 0x15 alone in bits 16 to 23 gives 0x00150000.
        /// </summary>
        LOG_TRIGGER_ON = (0x15 << 16)
        
    }
}
