namespace PrinterService.Exceptions
{
    /**
     * The printer requested is completely unknown and not in a list of cached printers
     */
    public class UnknownPrinterException : UserException
    {
        /// <summary>
        /// Derives from UserException; use PrinterOfflineException for a known printer that is
        /// offline.
        /// </summary>
        public UnknownPrinterException(string message) : base(message)
        {
        }

        public UnknownPrinterException(string message, System.Exception inner) : base(message, inner)
        {
        }
    }
}
