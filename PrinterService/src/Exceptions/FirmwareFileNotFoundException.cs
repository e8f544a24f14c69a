/*
 * Derives straight from Exception rather than UserException, so it does not implement
 * IUserException; it carries only a message and an optional cause.
 */
using System;

namespace PrinterService.Exceptions
{
    public class FirmwareFileNotFoundException : Exception
    {
        public FirmwareFileNotFoundException(string message) : base(message)
        {
        }

        public FirmwareFileNotFoundException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
