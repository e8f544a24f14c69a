/*
 * Custom exception that carries a message and, optionally, the inner exception that caused it.
 */
using System;

namespace PrinterServiceAPI
{
    public class MessageFailureException : Exception
    {
        public MessageFailureException(String message) : base(message)
        {
        }

        public MessageFailureException(String message, Exception inner) : base(message, inner)
        {
        }
    }
}
