using System;

namespace PrinterService.Exceptions
{
    /**
     * The printer requested is not found as being online. 
     * 
     * Having an unknown printer as opposed an offline printer is a separate exception.
     */
    public class PrinterOfflineException : UserException
    {
        /// <summary>
        /// Kept separate from UnknownPrinterException so callers can tell a known printer that is
        /// offline from one that is not known at all.
        /// </summary>
        public PrinterOfflineException(string message) : base(message)
        {
        }

        public PrinterOfflineException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
