using System;
using System.Text; // For StringBuilder
using System.Diagnostics;
using System.Threading;

namespace Integral.ErrorHandler
{
	/// <summary>
	/// Debugging helpers for exceptions and diagnostic messages.
	/// </summary>
	public class ErrorDebug
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public ErrorDebug()
		{
		} // Constructor()
		
		/// <summary>
		/// Generate a full string representation of the exception with all the 
		/// InnerExceptions.
		/// </summary>
		/// <returns>A string representing the complete exception</returns>
        [DebuggerHidden]
		public static string ExpandException(Exception exc)
		{
			StringBuilder sb = new StringBuilder();
			// Only the direct InnerException is appended separately; exc.ToString() already
			// includes the nested chain text.
			sb.AppendLine(exc.ToString());
			if(exc.InnerException != null)
			{
				sb.AppendLine();
				sb.AppendLine(string.Format("InnerException: {0} ", exc.InnerException));
			}			 
			return sb.ToString();
		} // ExpandException()
		
		/// <summary>
		/// Breaks into the debugger if one is attached.
		/// </summary>
        [DebuggerHidden]
		public static void ShowException(Exception exc)
		{
			// The exception is not recorded; it only halts an attached debugger.
			Break();
		}// ShowException()

		/// <summary>
		/// Builds a debug message prefixed with the calling method's name.
		/// </summary>
		/// <param name="msg">Debug message</param>
        [DebuggerHidden]
		public static void DebugMsg(string msg)
		{
            // Frame 1 is the direct caller; when reached through the formatting overload, it is
            // that overload rather than the user's method.
            StackTrace sTrace = new StackTrace(true);
  			
			string outMsg = @"Msg: ";

			// Get function from which this is being called
			outMsg += sTrace.GetFrame(1).GetMethod().ReflectedType.FullName;
			outMsg += @".";
			outMsg += sTrace.GetFrame(1).GetMethod().ToString();
			outMsg += @": ";
			// The assembled text is built but not written anywhere.
			outMsg += msg;
		} // DebugMsg()

        [DebuggerHidden]
		public static void DebugMsg(string format, params Object[] args)
		{
			try
			{
				// Formats with the thread's current culture; a format string mismatched with its
				// arguments falls back to the raw format text.
				DebugMsg(String.Format(Thread.CurrentThread.CurrentCulture, format, args));
			}
			catch(FormatException)
			{ // If an exception occurs during string formatting
				DebugMsg(format); // Just print out the format string
            }
		} // DebugMsg()

		/// <summary>
		/// Breaks into the debugger if one is attached.
		/// </summary>
        [DebuggerHidden]
		public static void Suppress(Exception ex)
		{
			Break();
		} // Suppress

        [DebuggerHidden]
        public static void Break()
        {
            // Without an attached debugger this does nothing, so release runs are not interrupted.
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }
    }
}
