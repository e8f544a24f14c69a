/*
 * The base of the exceptions here that implement IUserException; it adds nothing beyond the
 * message and inner-exception constructors.
 */
using System;

namespace PrinterService.Exceptions
{
    public class UserException : Exception, IUserException
    {
        public UserException(string message) : base(message)
        {
        }

        public UserException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
