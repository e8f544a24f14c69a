/*
 * Exception type offering a parameterless constructor and one taking a message.
 */
using System;

namespace Gatherer.CustomExceptions {
    public class OnDemandLogsProcessException : Exception {
        public OnDemandLogsProcessException() { }

        public OnDemandLogsProcessException(string message)
            : base (message) { }
    }
}
