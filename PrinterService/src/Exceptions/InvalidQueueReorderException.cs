/*
 * A UserException subclass, and so an IUserException, that adds nothing beyond the message and
 * inner-exception constructors.
 */
using System;

namespace PrinterService.Exceptions
{
    public class InvalidQueueReorderException : UserException
    {
        public InvalidQueueReorderException(string message) : base(message)
        {
        }

        public InvalidQueueReorderException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
