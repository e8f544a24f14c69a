/*
 * A plain Exception subclass, outside the UserException family, that carries a message and
 * optionally the exception that caused it.
 */
using System;

namespace PrinterService.Exceptions
{
    public class GetPrinterStatusException : Exception
    {
        public GetPrinterStatusException(string message) : base(message)
        {
        }


        public GetPrinterStatusException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
