/*
 * Packages an exception as event data for error handlers that use the matching delegate.
 */
using System;

namespace PrinterServiceAPI
{
    public class ErrorEventArgs : EventArgs
    {
        public ErrorEventArgs(Exception exception)
        {
            Exception = exception;
        }

        /// <summary>
        /// Assigned only by the constructor.
        /// </summary>
        public Exception Exception { get; private set; }
    }

    public delegate void ErrorEventHandler(object sender, ErrorEventArgs e);
}
