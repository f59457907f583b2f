/*
 * Captures an immutable, serializable record of an exception or a message: UTC timestamp, call
 * stack, computer, user, source, category, ID, severity and text. Every public constructor chains
 * into one private constructor. That constructor fills defaults from the environment and, when an
 * exception is given, takes the text and source from it. MessageSeverity gives more severe levels
 * lower values, and EventType maps them onto Windows event log entry types.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Text;

namespace Integral.ErrorHandler
{
    /// <summary>
    /// Lower values are more severe; DSLogger relies on this ordering when it compares against
    /// InformationHigh.
    /// </summary>
    public enum MessageSeverity
    {
        None                = 0x0,
        Critical            = 0x1,
        Error               = 0x2,
        Warning             = 0x3,
        FailureAudit        = 0x4,
        SuccessAudit        = 0x5,
        InformationHigh     = 0x6,
        InformationMedium   = 0x7,
        InformationLow      = 0x8,
        Verbose             = 0x9,
        All                 = int.MaxValue,
    }

    /// <summary>
    /// Informational class relaying information about exceptions.
    /// </summary>
    [Serializable]
    [ImmutableObject(true)]
    public class Endogram
    {
        /// <summary>
        /// Stored for a null source or category; an empty string is kept as it is.
        /// </summary>
        public const string NULL_STRING = "[null]";

        readonly DateTime _timestamp;
        readonly string _callstack;
        readonly string _computer;
        readonly string _user;
        readonly string _source;
        readonly string _category;
        readonly int _id;
        readonly MessageSeverity _severity;
        readonly string _message;

        /// <summary>
        /// Exception overloads default to ID 0 and Error severity when these are not given.
        /// </summary>
        public Endogram(Exception e)
            : this(e, 0, null, null, null, MessageSeverity.Error, null, null) { }
        public Endogram(MessageSeverity severity, Exception e)
            : this(e, 0, null, null, null, severity, null, null) { }
        public Endogram(int id, MessageSeverity severity, Exception e)
            : this(e, id, null, null, null, severity, null, null) { }
        public Endogram(int id, string category, MessageSeverity severity, Exception e)
            : this(e, id, null, null, category, severity, null, null) { }
        public Endogram(int id, string computer, string category, MessageSeverity severity, Exception e)
            : this(e, id, computer, null, category, severity, null, null) { }
        public Endogram(int id, string computer, string user, string category, MessageSeverity severity, Exception e)
            : this(e, id, computer, user, category, severity, null, null) { }

        public Endogram(MessageSeverity severity, string source, string message)
            : this(null, 0, null, null, null, severity, source, message) { }
        public Endogram(int id, MessageSeverity severity, string source, string message)
            : this(null, id, null, null, null, severity, source, message) { }
        public Endogram(int id, string category, MessageSeverity severity, string source, string message)
            : this(null, id, null, null, category, severity, source, message) { }
        public Endogram(int id, string computer, string category, MessageSeverity severity, string source, string message)
            : this(null, id, computer, null, category, severity, source, message) { }
        public Endogram(int id, string computer, string user, string category, MessageSeverity severity, string source, string message)
            : this(null, id, computer, user, category, severity, source, message) { }

        /// <summary>
        /// When e is not null, its expanded chain and its Source replace the message and source
        /// arguments.
        /// </summary>
        Endogram(Exception e, int id, string computer, string user, string category, MessageSeverity severity, string source, string message)
        {
            _timestamp = DateTime.UtcNow;

            if (e != null)
            {
                // Built from the exception, so the stack shows where it was thrown rather than
                // where the Endogram was made.
                _callstack = new StackTrace(e, true).ToString();
                message    = ExpandException(e);
                source     = e.Source;
            }
            else
            {
                // Skips this constructor's own frame so the trace starts at its caller, with file
                // and line information where available.
                _callstack = new StackTrace(1, true).ToString();
            }

            _computer = computer;
            // Only null is replaced; an empty computer or user string is kept.
            if(computer == null)
                _computer = Environment.MachineName;

            _user = user;
            if (user == null)
                if(String.IsNullOrEmpty(Environment.UserDomainName))
                    _user = Environment.UserName;
                else
                    _user = String.Format("{0}\\{1}", Environment.UserDomainName, Environment.UserName);                

            _source = source;
            if(source == null)
                _source = NULL_STRING;

            _category = category;
            if(category == null)
                _category = NULL_STRING;

            // Message is not defaulted and can be null for the string overloads.
            _message = message;
            _id = id;
            _severity = severity;
        }

        public int ID
        {
            get { return _id; }
        }
        public string CallStack
        {
            get { return _callstack; }
        }
        public DateTime TimeStamp
        {
            get { return _timestamp; }
        }
        public string Computer
        {
            get { return _computer; }
        }
        public string User
        {
            get { return _user; }
        }
        public string Source
        {
            get	{ return _source; }
	    }
        public string Category
        {
            get	{ return _category; }
        }
        public MessageSeverity Severity
        {
            get { return _severity;}
        }
        /// <summary>
        /// Critical and Error map to Error, Warning to Warning, and the two audit levels to their
        /// audit types. All other values, None and All included, map to Information.
        /// </summary>
        public EventLogEntryType EventType
        {
            get
            {
                switch (Severity)
                {
                    case MessageSeverity.Critical:
                    case MessageSeverity.Error:
                        return EventLogEntryType.Error;
                    case MessageSeverity.Warning:
                        return EventLogEntryType.Warning;
                    case MessageSeverity.FailureAudit:
                        return EventLogEntryType.FailureAudit;
                    case MessageSeverity.SuccessAudit:
                        return EventLogEntryType.SuccessAudit;
                    default:
                        return EventLogEntryType.Information;
                }
            }
        }
        public string Message
        {
            get 
            {
                return _message;
            }
        }

        /// <summary>
        /// Returns the first 4 upper-case letters that can be found in the specified string, padded with '_'.
        /// Returns NULL_STRING if the string is empty or contains no letters.
        /// </summary>
        string Get4CHARString(string s)
        {
            // Example: "ab1c-de" gives "ABCD", "x9" gives "X___", and "123" has no letters and
            // gives NULL_STRING.
            if (string.IsNullOrEmpty(s))
                return NULL_STRING;

            s = s.ToUpperInvariant();

            char[] output = new char[] { '_', '_', '_', '_' };
            int o = 0;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                // Only ASCII A to Z count, so accented letters are skipped even after
                // upper-casing.
                if (c >= 'A' && c <= 'Z')
                    output[o++] = c;

                // Stopping at four keeps o inside the four-slot array.
                if (o >= 4)
                    break;
            }

            if (o == 0)
                return NULL_STRING;

            return new string(output);
        }

        /// <summary>
        /// Expands the full exception chain to provide a string with each exception information.
        /// </summary>
        /// <param name="e">An exception that can be null.</param>
        /// <returns>A string containing expanded information about each exception. Can be empty if the exception is null.</returns>
        string ExpandException(Exception e)
        {
            StringBuilder msg = new StringBuilder();
            // i is the depth in the chain. An exception wrapping one inner exception yields two
            // lines numbered 0 and 1, each ending in a line break, and a null e yields an empty
            // string.
            for (int i = 0; e != null; i++)
            {
                msg.AppendFormat("{0}: type:[{1}] source:[{2}] msg:{3}", i, e.GetType(), e.Source, e.Message);
                msg.AppendLine();

                e = e.InnerException;
            }

            return msg.ToString();
        }
    }
}
