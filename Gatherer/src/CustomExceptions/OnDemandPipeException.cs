/*
 * Exception type offering a parameterless constructor and one taking a message.
 */
using System;

namespace Gatherer.CustomExceptions {
    public class OnDemandPipeException : Exception {
        public OnDemandPipeException() : base() { }

        public OnDemandPipeException(string message)
            : base(message) { }
    }
}
