/*
 * Raised by the status factory for missing blocks and failed parsing or population, optionally
 * wrapping the underlying cause.
 */
using System;

namespace FDMStatusTypes.StatusParsing
{
    public class StatusParsingException: Exception
    {
        public StatusParsingException(string message): base(message)
        {
        }

        public StatusParsingException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
