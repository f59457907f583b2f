using System;
using System.ComponentModel;
using System.Diagnostics;

namespace Integral.ErrorHandler
{
	/// <summary>
	/// Prefer calling the static property for any subsystem code that needs base exception routing.
	/// </summary> 
	public class EventLogger
	{        
        static EventLogger _defaultLogger;
        EventLog eventLog;

        /// <summary>
        /// Constructor; setting the default logger first.
        /// </summary>
        static EventLogger()
        {
            // Built once per process; if the custom source cannot be created, the fallbacks keep
            // the default logger from ever being null.
            _defaultLogger = CreateDefaultLogger();
        }

        /// <summary>
        /// Creates the default logger, falling back to the Application source and 
        /// finally to an unconfigured EventLog if the event source cannot be used.
        /// </summary>
        public static EventLogger CreateDefaultLogger()
        {
            EventLog newEventLog;
            try
            {
                // Creating a new event source usually needs administrative rights; a failure drops
                // to the Application source, then to an EventLog without source or log name.
                return new EventLogger("DigitalSENTRY", "Application");
            }
            catch
            {
                try
                {
                    return new EventLogger("Application", "Application");
                }
                catch
                {
                    newEventLog = new EventLog();
                    return new EventLogger(newEventLog);
                }
            }
        }

        /// <summary>
        /// Default EventLog logger
        /// </summary>
        public static EventLogger DefaultLogger
        {
            get
            {
                return _defaultLogger;
            }
            set
            {
                // Assigning null rebuilds the default instead of leaving callers without a logger.
                if(value == null)
                {
                    _defaultLogger = CreateDefaultLogger();
                }
                else
                {
                    _defaultLogger = value;
                }
            }
        }

        protected EventLogger(EventLog log)
        {
            eventLog = log;
        }

		/// <summary>
		/// Creates the event source if needed and opens the specified event log.
		/// </summary>
		public EventLogger(object source, string LogName)
		{
            // Check if the Event Source Exists.
            if(!EventLog.SourceExists(source.ToString()))
            {
                // if not then create it!
                EventLog.CreateEventSource(source.ToString(), LogName);
            }

            // Initialise the Event Database
            eventLog = new EventLog();
            eventLog.Source = source.ToString();
            eventLog.Log = LogName;
            // Overwrite-as-needed keeps writes from failing when the log reaches its size limit;
            // the 0 is the retention-days argument.
            if (eventLog.OverflowAction != OverflowAction.OverwriteAsNeeded) 
            {
                // A log whose policy cannot be changed (NotSupportedException) keeps its own.
                try { eventLog.ModifyOverflowPolicy(OverflowAction.OverwriteAsNeeded, 0); }
                catch (NotSupportedException) { }
            }
        }

        public EventLog EventLog
        { 
            get
            {
                return eventLog;
            }
        }

        protected void WriteInnerExceptions(Exception ex)
        {
            WriteInnerExceptions(ex, EventLogEntryType.Error);
        }

        protected void WriteInnerExceptions(Exception ex, EventLogEntryType type)
        {
            // Starts at the first inner exception; the outer one has already been written by the
            // caller, so each inner level gets its own entry.
            for (Exception innerEx = ex.InnerException; innerEx != null; innerEx = innerEx.InnerException)
                WriteEntry(String.Format("INNER EXCEPTION: {0}", ErrorDebug.ExpandException(innerEx)), type);    
        }

        /// <summary>
        /// Write an exception to the EventLog
        /// </summary>
        public void WriteEntry(Exception e)
        {            
            WriteEntry(ErrorDebug.ExpandException(e), EventLogEntryType.Error);
            WriteInnerExceptions(e);
        }

        /// <summary>
        /// Write an exception which has an entry string to the EventLog
        /// </summary>
		public void WriteEntry(Exception e, string entry) 
		{   
            WriteEntry(entry + " " + ErrorDebug.ExpandException(e), EventLogEntryType.Error);    
            WriteInnerExceptions(e);
        }

        /// <summary>
        /// Write a formatted exception string to the EventLog
        /// </summary>
        public void WriteEntry(Exception e, string formattedEntry, params object[] args)
		{
            WriteEntry(String.Format(formattedEntry, args) + " " + ErrorDebug.ExpandException(e), EventLogEntryType.Error);    
            WriteInnerExceptions(e);
        }

        /// <summary>
        /// Write an informational string to the EventLog
        /// </summary>
        public void WriteEntry(string entry)
        {
            WriteEntry(entry, EventLogEntryType.Information);            
        }

        /// <summary>
        /// Write an exception which has an entry string and eventID to the EventLog
        /// </summary>
        /// <remarks>
        /// This is mainly a function used for Subsystems.  If the method fails with an error of "Event Log File is Full" then
        /// the EventLog will be cleared.
        /// </remarks>
        public void WriteEntry(Exception e, string entry, EventLogEntryType type, int eventID)
        {            
            // Always log exceptions, regardless of the type of exception (i.e. don't check the InnerException's type)
            Win32Exception lastError = new Win32Exception();
            if(e is Win32Exception || lastError.NativeErrorCode == 0)
                WriteEntry(entry + " " + ErrorDebug.ExpandException(e), type, eventID);           
            else
                WriteEntry(entry + " " + ErrorDebug.ExpandException(e) + " - Win32Exception = " + lastError.Message, type, eventID);            
            WriteInnerExceptions(e, type);
        }

        /// <summary>
        /// Write a formatted entry-type string and eventID to the EventLog       
        /// </summary>
        /// <remarks>
        /// This is mainly a function used for Subsystems.  If the method fails with an error of "Event Log File is Full" then
        /// the EventLog will be cleared
        /// </remarks> 
        public void WriteEntry(string entry, EventLogEntryType type, int eventID)
        {
            try 
            {
                // Each entry is echoed to the console before it reaches the event log.
                Console.WriteLine(entry);
                eventLog.WriteEntry(entry, type, eventID);
            } 
            catch (Win32Exception e) 
            {
                // Matches the English message text exactly; the log is cleared but this entry is
                // not written again.
                if (e.Message == @"The event log file is full")
                {
                    eventLog.Clear();
                }
            } 
            catch (Exception e) 
            {
                // Any other failure is swallowed after breaking into an attached debugger, so
                // logging never throws to the caller.
                ErrorDebug.ShowException(e);
                if (Debugger.IsAttached) Debugger.Break();
            }    
        }

        /// <summary>
        /// Write an exception and entry-type to the EventLog        
        /// </summary>
        public void WriteEntry(Exception e, EventLogEntryType type) 
        {    
            WriteEntry(ErrorDebug.ExpandException(e), type);
            WriteInnerExceptions(e, type);
        }

        /// <summary>
        /// Write an exception, entry-type and an entry string to the EventLog
        /// </summary>
        public void WriteEntry(Exception e, string entry, EventLogEntryType type) 
        {    
            WriteEntry(entry + " " + ErrorDebug.ExpandException(e), type);
            WriteInnerExceptions(e, type);
        }

        /// <summary>
        /// Write an entry-type and entry string to the EventLog
        /// </summary>		
        public void WriteEntry(string entry, EventLogEntryType type)
        {
            WriteEntry(entry, type, 0);
        }

        public void WriteEntry(Endogram e)
        {
            // A null endogram is not checked here, unlike DSLogger.Write.
            WriteEntry(e.Message, e.EventType, e.ID);
        }
        
	}
}
