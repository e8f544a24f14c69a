namespace PJService.Data.Printers
{
    /// <summary>
    /// Printer type represents if the printer is online or offline
    /// </summary>
    public enum ePrinterType
    {
        /// <summary>
        /// Online printer
        /// </summary>
        online = 0,

        /// <summary>
        /// Offline printer
        /// </summary>
        offline = 1,

        /// <summary>
        /// Unknown printer
        /// </summary>
        unknown = 2
    }
}
