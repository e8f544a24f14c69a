/*
 * An exception that carries an optional user-facing message code alongside the technical message.
 * The inner-exception constructor leaves UserMessageCode null.
 */
using System;

namespace PrinterServiceAPI
{
    public class PrinterServiceException : Exception
    {
        public string UserMessageCode { get; private set; }

        public PrinterServiceException(string message, string userErrorMessage = null) : base(message)
        {
            this.UserMessageCode = userErrorMessage;
        }

        public PrinterServiceException(string message, Exception inner) : base(message, inner)
        {}
    }
}
