using System;
using System.Runtime.Serialization;

namespace Common.Shared
{
    /// <summary>
    /// Used when the calculated checksum of a file does not match the checksum in the meta file.
    /// </summary>
    [Serializable]
    public class ChecksumMismatchException : Exception
    {
        public ChecksumMismatchException()
        {
        }

        public ChecksumMismatchException(string message)
            : base(message)
        {
        }

        public ChecksumMismatchException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Serialization constructor. It is needed so that the [Serializable] exception can be
        /// rebuilt when it crosses an app domain or remoting boundary.
        /// </summary>
        protected ChecksumMismatchException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
    }
}
