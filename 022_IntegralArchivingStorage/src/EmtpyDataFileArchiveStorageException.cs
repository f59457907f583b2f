/*
 * Declares a serializable exception that subclasses ArchiveStorageException, so handlers catching
 * the base type also catch it.
 */
using System;

namespace Integral.Archiving.Storage
{
    [Serializable]
    public class EmtpyDataFileArchiveStorageException : ArchiveStorageException
    {
        /// <summary>
        /// Passes the message and inner cause straight to the base.
        /// </summary>
        public EmtpyDataFileArchiveStorageException(string message, Exception inner) : base(message, inner)
        {
        }

        public EmtpyDataFileArchiveStorageException()
        {
        }

        public EmtpyDataFileArchiveStorageException(string message) : base(message)
        {
        }
    }
}
