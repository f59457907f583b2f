using System;
using System.Diagnostics.CodeAnalysis;
using Integral.Rview;

namespace ObraNia.Sources
{
    /// <summary>
    /// Represents an exception that caused an error for an RView Call
    /// </summary>
    sealed class RVException : ApplicationException
    {
        /// <summary>
        /// Gets the return value from the RView call
        /// </summary>
        public readonly RViewInvoke.RetValue ReturnCode;

        /// <summary>
        /// Constructor for the exception
        /// </summary>
        /// <param name="returnCode">RView return code</param>
        public RVException(RViewInvoke.RetValue returnCode)
        {
            // Keeps the typed return code so that a catcher can branch on the specific failure.
            ReturnCode = returnCode;
        }

        /// <summary>
        /// Constructor for the exception
        /// </summary>
        /// <param name="returnCode">RView return code</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "Interop bits are awkward.")]
        public RVException(int returnCode)
        {
            try
            {
                // Casting an int to an enum never throws, so values outside RetValue are kept
                // as-is and the catch below is never reached.
                ReturnCode = (RViewInvoke.RetValue)returnCode;
            }
            catch (InvalidCastException ex)
            {
                throw new ArgumentException(string.Empty, "returnCode", ex);
            }
        }
    }
}
