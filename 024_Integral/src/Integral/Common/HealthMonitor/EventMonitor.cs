/*
 * Watches Windows event logs named in the registry and raises WindowsEvent with a formatted
 * description when an entry matches a configured source and event ID. The constructor first parses
 * WatchedEventIDs into MonitoredEventList, then subscribes Log_EntryWritten to each log listed in
 * WatchedEventLogs, so the list is complete before any notification can arrive. If either registry
 * value is null, a warning is logged and nothing is watched.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Diagnostics;

using Integral.ErrorHandler;

namespace Integral.Common.HealthMonitor
{
    /// <summary>
    /// Monitors for targeted event-logs, targeted events and generates and event when the targeted events occur.
    /// </summary>
    public class EventMonitor : IDisposable
    {
        #region Public Data

        public event WindowsEventHandler WindowsEvent;

        #endregion

        #region Private Data

        /// <summary>
        /// One source and event ID pair to match. The source comparison is exact and
        /// case-sensitive.
        /// </summary>
        private class MonitoredEvent
        {
            public string Source;
            public int ID;

            public MonitoredEvent(string source, int id)
            {
                Source = source;
                ID = id;
            }
        }
        private List<MonitoredEvent> MonitoredEventList = new List<MonitoredEvent>();

        #endregion
        #region Constructor and Destructor

        public EventMonitor()
        {
            string eventLogNames = RegistryHelpers.GetDSRegistryKey("WatchedEventLogs");
            string eventIds = RegistryHelpers.GetDSRegistryKey("WatchedEventIDs");
            if (eventLogNames == null || eventIds == null)
            {
                HealthMonitorLogger.Write(MessageSeverity.Warning, (int)ErrorID.DSWatchedEventListNull,
                    "Either WatchedEventLogs or WatchedEventIDs is null for DigitalSENTRY.");
                return;
            }

            // Parse the Event ID string. Example with two items:  "EVENT LOG 1:11,EVENT LOG 1:33"
            string[] eventIDStrings = eventIds.Split(new char[] { ',' });
            // Quotes are stripped; the text before the first colon is the source and the rest is
            // the ID. Example: "App:1000" gives source App and ID 1000. An item with no colon
            // makes Substring throw, and that exception is not caught in this constructor.
            foreach (string rawString in eventIDStrings)
            {
                string singleString = rawString.Replace("\"", "");
                string eventSource = singleString.Substring(0, singleString.IndexOf(':'));
                string eventID = singleString.Substring(singleString.IndexOf(':') + 1);
                int id;
                try
                {
                    // A non-numeric ID such as "App:abc" is logged and only that item is skipped.
                    id = int.Parse(eventID);
                }
                catch (Exception e)
                {
                    HealthMonitorLogger.Write(MessageSeverity.Warning, (int)ErrorID.ParsingDSEventIDException,
                        "Error parsing DS event ID string: " + e.Message);
                    continue;
                }
                MonitoredEventList.Add(new MonitoredEvent(eventSource, id));
            }

            // Parse the Event Log string. Each item is "node:log".
            string[] eventNameStrings = eventLogNames.Split(new char[] { ',' });
            foreach (string rawString in eventNameStrings)
            {
                string singleString = rawString.Replace("\"", "");
                string nodeName = singleString.Substring(0, singleString.IndexOf(':'));
                if (nodeName.Length == 0)  // Empty string means use the local computer.
                    nodeName = Dns.GetHostName();  // Get host name of local computer.  Could still be localhost.
                string logName = singleString.Substring(singleString.IndexOf(':') + 1);
                // The item is split at its first colon into machine and log name. Example:
                // ":Application" watches the local Application log.
                EventLog log = new EventLog(logName, nodeName);
                // EntryWritten only fires while EnableRaisingEvents is on.
                log.EnableRaisingEvents = true;
                log.EntryWritten += new EntryWrittenEventHandler(this.Log_EntryWritten);
            }
        }

        public void Dispose()
        {
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Compares the entry with each watched pair in list order and stops at the first match, so
        /// one entry raises at most one event.
        /// </summary>
        private void Log_EntryWritten(object sender, EntryWrittenEventArgs e)
        {
            foreach (MonitoredEvent m in MonitoredEventList)
            {
                // Only the low 14 bits of InstanceId are compared. Example: an entry with
                // InstanceId 0x400003E8 matches a configured ID of 1000.
                if (m.Source == e.Entry.Source && m.ID == (e.Entry.InstanceId & 0x3fff))
                {
                    var handler = WindowsEvent;
                    if (handler != null)
                    {
                        // A null user is shown as N/A, and the category text (0) as None.
                        String user = (e.Entry.UserName == null) ? "N/A" : e.Entry.UserName;
                        String category = (e.Entry.Category == "(0)") ? "None" : e.Entry.Category;
                        handler("Event Log Message:  Type: " + e.Entry.EntryType +
                              ", User: " + user +
                              ", Source: " + e.Entry.Source +
                              ", Category: " + category +
                              ", Event ID: " + (e.Entry.InstanceId & 0x3fff) + // Getting rid of high order event bits like application error code in bit 30 and 31.
                              ", Description: \"" + e.Entry.Message + "\"");
                    }
                    break;
                }
            }
        }

        #endregion
    }
}
