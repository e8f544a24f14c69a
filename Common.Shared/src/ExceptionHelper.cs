using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Common.Shared
{
    /// <summary>
    /// Contains important methods related to exceptions
    /// </summary>
    public static class ExceptionHelper
    {
        /// <summary>
        /// Determines whether the specified exception is a connection refused exception.
        /// </summary>
        /// <param name="exception">Associated exception</param>
        /// <returns>Connection refused exception indicator</returns>
        public static bool IsConnectionRefusedException(Exception exception)
        {
            // Null is rejected rather than reported as false.
            if (exception == null)
            {
                throw new ArgumentNullException("exception");
            }

            var webException = exception as WebException;
            if (webException == null)
            {
                return false;
            }

            // Only a SocketException directly inside a WebException counts. A bare
            // SocketException, or one nested deeper, returns false.
            var socketException = webException.InnerException as SocketException;
            if (socketException == null)
            {
                return false;
            }

            return socketException.SocketErrorCode == SocketError.ConnectionRefused;
        }
    }
}
