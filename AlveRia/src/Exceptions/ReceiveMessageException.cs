/*
 * Declares three message-only exception types for receive failures, response building and request
 * deserialization. The last derives from ApplicationException, the other two from Exception.
 */
using System;

namespace AlveRia.Exceptions
{
    public class ReceiveMessageException : Exception
    {
        public ReceiveMessageException(string message) : base(message) { }
    }

    public class BuildResponseException : Exception
    {
        public BuildResponseException(string message) : base(message) { }
    }

    public class RequestDeserializationException : ApplicationException
    {
        public RequestDeserializationException(string message) : base(message) { }
    }
}
