using System;

namespace ObraNia.Sources
{
    // The user-right names of DSSystem, apart from the rest of DSSystem.cs (which needs the
    // dsServers library) because UserRightCollection uses them.
    internal partial class DSSystem
    {
        /// <summary>
        /// Inverse of GetUserRightList. Unmapped values return the enum member name.
        /// </summary>
        internal static string GetUserRightString(UserRightList r)
        {
            switch (r)
            {
                case UserRightList.AlarmActivity:
                    {
                        return "Alarm Activity";
                    }
                case UserRightList.AlarmClearer:
                    {
                        return "Alarm Clearer";
                    }
                case UserRightList.AnalogOutputUser:
                    {
                        return "Analog Output User";
                    }
                case UserRightList.ApplicationExit:
                    {
                        return "Application Exit";
                    }
                case UserRightList.AudioMonitor:
                    {
                        return "Audio Monitor";
                    }
                case UserRightList.ChangeColors:
                    {
                        return "Change Colors";
                    }
                case UserRightList.ChangePassword:
                    {
                        return "Change Password";
                    }
                case UserRightList.ConfigManager:
                    {
                        return "Configuration Manager";
                    }
                case UserRightList.ConfigViewer:
                    {
                        return "Configuration Viewer";
                    }
                case UserRightList.CriticalMessage:
                    {
                        return "Critical Messages";
                    }
                case UserRightList.DatabaseAdmin:
                    {
                        return "Database Admin";
                    }
                case UserRightList.DeleteComputer:
                    {
                        return "Delete Computer";
                    }
                case UserRightList.DisableErrorMonitor:
                    {
                        return "Disable System Messages";
                    }
                case UserRightList.DisableEventMonitor:
                    {
                        return "Disable Event Monitor";
                    }
                case UserRightList.ErrorViewer:
                    {
                        return "Error Viewer";
                    }
                case UserRightList.EventViewer:
                    {
                        return "Event Viewer";
                    }
                case UserRightList.ExportUser:
                    {
                        return "Export User";
                    }
                case UserRightList.InformationalMessage:
                    {
                        return "Informational Messages";
                    }
                case UserRightList.LiveVideo:
                    {
                        return "Live Video";
                    }
                case UserRightList.ManualRecord:
                    {
                        return "Manual Record";
                    }
                case UserRightList.NoConfig:
                    {
                        return "No Configuration";
                    }
                case UserRightList.PrintUser:
                    {
                        return "Print User";
                    }
                case UserRightList.PTZUser:
                    {
                        return "PTZ User";
                    }
                case UserRightList.RecordedVideoViewer:
                    {
                        return "Recorded Video Viewer";
                    }
                case UserRightList.ReportsInClient:
                    {
                        return "Reports in Client";
                    }
                case UserRightList.UserAdmin:
                    {
                        return "User Administrator";
                    }
                case UserRightList.WarningMessage:
                    {
                        return "Warning Messages";
                    }
                case UserRightList.ZoneAdmin:
                    {
                        return "Zone Administrator";
                    }
                case UserRightList.__UNKNOWN:
                    {
                        return "Unknown";
                    }
                case UserRightList.PTZAdmin:
                    {
                        return "PTZ Admin";
                    }
                default:
                    {
                        if (System.Diagnostics.Debugger.IsAttached)
                        {
                            System.Diagnostics.Trace.TraceWarning("You forgot to add the string conversion for {0} you idiot.", r);
                            System.Diagnostics.Debugger.Break();
                        }

                        break;
                    }
            }
            return r.ToString();
        }
    }
}
