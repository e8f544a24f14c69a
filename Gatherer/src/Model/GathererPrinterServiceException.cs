/*
 * Exception carrying a message and its inner exception, so callers can catch printer service
 * failures by type.
 */
using System;

namespace Gatherer.Model
{
    public class GathererPrinterServiceException : Exception
    {
        public GathererPrinterServiceException(string msg, Exception exception) : base(msg, exception)
        {
        }
    }
}
