/*
 * A plain Exception, not a UserException, so it does not implement IUserException; it holds a
 * message and an optional inner exception.
 */
using System;

namespace PrinterService.Exceptions
{
    
    public class SanitizedLogException : Exception
    {
        public SanitizedLogException(string message) : base(message)
        {
        }

        public SanitizedLogException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
