/*
 * Turns a device system-log entry into a fixed English description. The version-taking entry point
 * first strips the channel bits from the entry's LogType and writes the result back into the item.
 * It then picks one of two lookup tables: version 1 reads the code through LogTypeMerged, and
 * every other version reads it through LogTypeMergedOld. The two tables give the same texts for
 * most events but differ on logins and logouts: the old one names the user role, while the Ex one
 * only says local or remote. Any code a table does not list gives "Unknown Log Type".
 */
using System;

namespace DXSharp.DX4600
{
    public static class DX4600Messages
    {
        /// <summary>
        /// The item is changed in place. After this call the caller's SystemLogItem holds the code
        /// without its channel bits, not the value that came in.
        /// </summary>
        public static string CreateLogDescription(SystemLogItem item, int logVersion)
        {
            // Video loss and alarm codes carry the channel number in the low bits, which the tables
            // leave out.
            item.LogType = DX4600SystemLogData.GetLogTypeWithoutChannel(item, logVersion);
            // Only version 1 selects the newer table. Version 0, 2 or a negative version falls to
            // the default and uses the old one.
            switch (logVersion)
            {
                case 1:
                    return CreateLogDescriptionEx(item);

                default:
                    return CreateLogDescription(item);
            }
        }
        /// <summary>
        /// Reads LogType as LogTypeMergedOld and maps each listed value to one text. When called
        /// directly, nothing strips the channel bits first, so the caller must pass an item whose
        /// LogType is already stripped.
        /// </summary>
        public static string CreateLogDescription(SystemLogItem item)
        {
            switch ((LogTypeMergedOld)item.LogType)
            {
                case LogTypeMergedOld.LOG_POWERON:
                    return "Power On";

                case LogTypeMergedOld.LOG_POWEROFF:
                    return "Power Off";

                // Logins keep the user role and the side apart: admin, power user and normal user
                // each have a local and a remote case, six texts in all.
                case LogTypeMergedOld.LOG_OADMIN_IN:
                    return "Admin Login (Local)";

                case LogTypeMergedOld.LOG_OPOWER_IN:
                    return "Power user Login (Local)";

                case LogTypeMergedOld.LOG_ONORMAL_IN:
                    return "Normal user Login (Local)";

                case LogTypeMergedOld.LOG_CADMIN_IN:
                    return "Admin Login (Remote)";

                case LogTypeMergedOld.LOG_CPOWER_IN:
                    return "Power user Login (Remote)";

                case LogTypeMergedOld.LOG_CNORMAL_IN:
                    return "Normal user Login (Remote)";

                // Logouts mirror the six login cases with the same split by role and by local or
                // remote side.
                case LogTypeMergedOld.LOG_OADMIN_OUT:
                    return "Admin Logout (Local)";

                case LogTypeMergedOld.LOG_OPOWER_OUT:
                    return "Power user Logout (Local)";

                case LogTypeMergedOld.LOG_ONORMAL_OUT:
                    return "Normal user Logout (Local)";

                case LogTypeMergedOld.LOG_CADMIN_OUT:
                    return "Admin Logout (Remote)";

                case LogTypeMergedOld.LOG_CPOWER_OUT:
                    return "Power user Logout (Remote)";

                case LogTypeMergedOld.LOG_CNORMAL_OUT:
                    return "Normal user Logout (Remote)";

                // Configuration, power, backup and export events map one code to one text, and the
                // Ex table gives the same texts for them. Backup and export each have start,
                // finish and fail cases.
                case LogTypeMergedOld.LOG_CONFIG_CHANGED:
                    return "Configuration changed";

                case LogTypeMergedOld.LOG_CONFIG_IMPORT:
                    return "Configuration imported";

                case LogTypeMergedOld.LOG_POWER_RECOVERY:
                    return "Power Recovery";

                case LogTypeMergedOld.LOG_BACKUP_START:
                    return "Backup Started";

                case LogTypeMergedOld.LOG_BACKUP_STOP:
                    return "Backup Finished";

                case LogTypeMergedOld.LOG_BACKUP_FAIL:
                    return "Backup Failed";

                case LogTypeMergedOld.LOG_EXPORT_START:
                    return "Export Started";

                case LogTypeMergedOld.LOG_EXPORT_STOP:
                    return "Export Finished";

                case LogTypeMergedOld.LOG_EXPORT_FAIL:
                    return "Export Failed";

                case LogTypeMergedOld.LOG_SW_UPDATED:
                    return "S/W Updated";

                case LogTypeMergedOld.LOG_POWERFAN_FAIL:
                    return "Power Fan Failure";

                case LogTypeMergedOld.LOG_CONFIG_FACTORY:
                    return "Factory Default Set";

                case LogTypeMergedOld.LOG_SYSTEMFAN_FAIL:
                    return "System Fan Failure";

                case LogTypeMergedOld.LOG_TEMPERATURE_FAIL:
                    return "Temperature Failure";

                // HDD events come in groups of four, one case each for the PM, PS, SM and SS
                // suffixes, with the suffix copied into the text in brackets. Damaged, added,
                // removed, formatted and replaced each follow this pattern, 20 cases in all.
                // Removed events read "Deleted" and replaced events read "Changed".
                case LogTypeMergedOld.LOG_BADHDD_DETECTED_PM:
                    return "HDD Damaged (PM)";

                case LogTypeMergedOld.LOG_BADHDD_DETECTED_PS:
                    return "HDD Damaged (PS)";

                case LogTypeMergedOld.LOG_BADHDD_DETECTED_SM:
                    return "HDD Damaged (SM)";

                case LogTypeMergedOld.LOG_BADHDD_DETECTED_SS:
                    return "HDD Damaged (SS)";

                case LogTypeMergedOld.LOG_HDD_ADDED_PM:
                    return "HDD Added (PM)";

                case LogTypeMergedOld.LOG_HDD_ADDED_PS:
                    return "HDD Added (PS)";

                case LogTypeMergedOld.LOG_HDD_ADDED_SM:
                    return "HDD Added (SM)";

                case LogTypeMergedOld.LOG_HDD_ADDED_SS:
                    return "HDD Added (SS)";

                case LogTypeMergedOld.LOG_HDD_REMOVED_PM:
                    return "HDD Deleted (PM)";

                case LogTypeMergedOld.LOG_HDD_REMOVED_PS:
                    return "HDD Deleted (PS)";

                case LogTypeMergedOld.LOG_HDD_REMOVED_SM:
                    return "HDD Deleted (SM)";

                case LogTypeMergedOld.LOG_HDD_REMOVED_SS:
                    return "HDD Deleted (SS)";

                case LogTypeMergedOld.LOG_HDD_FORMATTED_PM:
                    return "HDD Fotmatted (PM)";

                case LogTypeMergedOld.LOG_HDD_FORMATTED_PS:
                    return "HDD Fotmatted (PS)";

                case LogTypeMergedOld.LOG_HDD_FORMATTED_SM:
                    return "HDD Fotmatted (SM)";

                case LogTypeMergedOld.LOG_HDD_FORMATTED_SS:
                    return "HDD Fotmatted (SS)";

                case LogTypeMergedOld.LOG_HDD_REPLACED_PM:
                    return "HDD Changed (PM)";

                case LogTypeMergedOld.LOG_HDD_REPLACED_PS:
                    return "HDD Changed (PS)";

                case LogTypeMergedOld.LOG_HDD_REPLACED_SM:
                    return "HDD Changed (SM)";

                case LogTypeMergedOld.LOG_HDD_REPLACED_SS:
                    return "HDD Changed (SS)";

                // Guest has only remote login and logout cases in this table.
                case LogTypeMergedOld.LOG_CGUEST_IN:
                    return "Guest Login (Remote)";

                case LogTypeMergedOld.LOG_CGUEST_OUT:
                    return "Guest Logout (Remote)";

                // These two cases match only once the channel bits are gone, which the
                // version-taking overload does before it calls here.
                case LogTypeMergedOld.LOG_VIDEOLOSS_DETECTED:
                    return "Video Loss Detected";

                case LogTypeMergedOld.LOG_ALARM_DETECTED:
                    return "Alarm Detected";

                // Any value not listed yields this fallback text rather than an exception.
                default:
                    return "Unknown Log Type";
            }
        }
        /// <summary>
        /// Reads LogType as LogTypeMerged. It keeps the event texts of the old table but folds
        /// logins and logouts into four texts, so the result tells local from remote but no longer
        /// which role was used. Like the old table, it expects the channel bits already stripped.
        /// </summary>
        public static string CreateLogDescriptionEx(SystemLogItem item)
        {
            switch ((LogTypeMerged)item.LogType)
            {
                case LogTypeMerged.LOG_POWERON:
                    return "Power On";

                case LogTypeMerged.LOG_POWEROFF:
                    return "Power Off";

                // Admin, power and normal user local logins and the role-free LOG_IN_OFFLINE code
                // all fall through to one text. The old table has no case named LOG_IN_OFFLINE.
                case LogTypeMerged.LOG_OADMIN_IN:
                case LogTypeMerged.LOG_OPOWER_IN:
                case LogTypeMerged.LOG_ONORMAL_IN:
                case LogTypeMerged.LOG_IN_OFFLINE:
                    return "Local Login";

                // Remote logins, guest included, and the role-free LOG_IN_NETWORK code share one
                // text, so a guest login reads the same as an admin login here.
                case LogTypeMerged.LOG_CADMIN_IN:
                case LogTypeMerged.LOG_CPOWER_IN:
                case LogTypeMerged.LOG_CNORMAL_IN:
                case LogTypeMerged.LOG_CGUEST_IN:
                case LogTypeMerged.LOG_IN_NETWORK:
                    return "Remote Login";

                // LOG_OUT_OFFLINE is listed first, but case order inside a group has no effect:
                // all four codes give the same text.
                case LogTypeMerged.LOG_OUT_OFFLINE:
                case LogTypeMerged.LOG_OADMIN_OUT:
                case LogTypeMerged.LOG_OPOWER_OUT:
                case LogTypeMerged.LOG_ONORMAL_OUT:
                    return "Local Logout";

                // The remote logout group mirrors the remote login group, including guest and
                // LOG_OUT_NETWORK.
                case LogTypeMerged.LOG_CADMIN_OUT:
                case LogTypeMerged.LOG_CPOWER_OUT:
                case LogTypeMerged.LOG_CNORMAL_OUT:
                case LogTypeMerged.LOG_CGUEST_OUT:
                case LogTypeMerged.LOG_OUT_NETWORK:
                    return "Remote Logout";

                case LogTypeMerged.LOG_CONFIG_CHANGED:
                    return "Configuration changed";

                case LogTypeMerged.LOG_CONFIG_IMPORT:
                    return "Configuration imported";

                case LogTypeMerged.LOG_POWER_RECOVERY:
                    return "Power Recovery";

                case LogTypeMerged.LOG_BACKUP_START:
                    return "Backup Started";

                case LogTypeMerged.LOG_BACKUP_STOP:
                    return "Backup Finished";

                case LogTypeMerged.LOG_BACKUP_FAIL:
                    return "Backup Failed";

                case LogTypeMerged.LOG_EXPORT_START:
                    return "Export Started";

                case LogTypeMerged.LOG_EXPORT_STOP:
                    return "Export Finished";

                case LogTypeMerged.LOG_EXPORT_FAIL:
                    return "Export Failed";

                case LogTypeMerged.LOG_SW_UPDATED:
                    return "S/W Updated";

                case LogTypeMerged.LOG_POWERFAN_FAIL:
                    return "Power Fan Failure";

                case LogTypeMerged.LOG_CONFIG_FACTORY:
                    return "Factory Default Set";

                case LogTypeMerged.LOG_SYSTEMFAN_FAIL:
                    return "System Fan Failure";

                case LogTypeMerged.LOG_TEMPERATURE_FAIL:
                    return "Temperature Failure";

                // The HDD cases match the old table one for one: four suffixes each for damaged,
                // added, removed, formatted and replaced.
                case LogTypeMerged.LOG_BADHDD_DETECTED_PM:
                    return "HDD Damaged (PM)";

                case LogTypeMerged.LOG_BADHDD_DETECTED_PS:
                    return "HDD Damaged (PS)";

                case LogTypeMerged.LOG_BADHDD_DETECTED_SM:
                    return "HDD Damaged (SM)";

                case LogTypeMerged.LOG_BADHDD_DETECTED_SS:
                    return "HDD Damaged (SS)";

                case LogTypeMerged.LOG_HDD_ADDED_PM:
                    return "HDD Added (PM)";

                case LogTypeMerged.LOG_HDD_ADDED_PS:
                    return "HDD Added (PS)";

                case LogTypeMerged.LOG_HDD_ADDED_SM:
                    return "HDD Added (SM)";

                case LogTypeMerged.LOG_HDD_ADDED_SS:
                    return "HDD Added (SS)";

                case LogTypeMerged.LOG_HDD_REMOVED_PM:
                    return "HDD Deleted (PM)";

                case LogTypeMerged.LOG_HDD_REMOVED_PS:
                    return "HDD Deleted (PS)";

                case LogTypeMerged.LOG_HDD_REMOVED_SM:
                    return "HDD Deleted (SM)";

                case LogTypeMerged.LOG_HDD_REMOVED_SS:
                    return "HDD Deleted (SS)";

                case LogTypeMerged.LOG_HDD_FORMATTED_PM:
                    return "HDD Fotmatted (PM)";

                case LogTypeMerged.LOG_HDD_FORMATTED_PS:
                    return "HDD Fotmatted (PS)";

                case LogTypeMerged.LOG_HDD_FORMATTED_SM:
                    return "HDD Fotmatted (SM)";

                case LogTypeMerged.LOG_HDD_FORMATTED_SS:
                    return "HDD Fotmatted (SS)";

                case LogTypeMerged.LOG_HDD_REPLACED_PM:
                    return "HDD Changed (PM)";

                case LogTypeMerged.LOG_HDD_REPLACED_PS:
                    return "HDD Changed (PS)";

                case LogTypeMerged.LOG_HDD_REPLACED_SM:
                    return "HDD Changed (SM)";

                case LogTypeMerged.LOG_HDD_REPLACED_SS:
                    return "HDD Changed (SS)";

                case LogTypeMerged.LOG_VIDEOLOSS_DETECTED:
                    return "Video Loss Detected";

                case LogTypeMerged.LOG_ALARM_DETECTED:
                    return "Alarm Detected";

                // Any other value, such as a code that still carries channel bits, ends here.
                default:
                    return "Unknown Log Type";
            }
        }
    }
}
