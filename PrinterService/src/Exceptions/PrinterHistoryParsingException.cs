/*
 * Derives directly from Exception, not UserException, so it is no IUserException; it carries a
 * message and an optional inner exception.
 */
using System;

namespace PrinterService.Exceptions
{
    public class PrinterHistoryParsingException : Exception
    {
        public PrinterHistoryParsingException(string message) : base(message)
        {
        }

        public PrinterHistoryParsingException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
