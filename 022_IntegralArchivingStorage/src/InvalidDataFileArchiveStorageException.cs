/*
 * Declares a second serializable ArchiveStorageException subtype whose constructors only forward
 * their arguments to the base class.
 */
using System;

namespace Integral.Archiving.Storage
{
    [Serializable]
    public class InvalidDataFileArchiveStorageException : ArchiveStorageException
    {
        public InvalidDataFileArchiveStorageException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// The parameterless form sets no message of its own.
        /// </summary>
        public InvalidDataFileArchiveStorageException()
        {
        }

        public InvalidDataFileArchiveStorageException(string message) : base(message)
        {
        }
    }
}
