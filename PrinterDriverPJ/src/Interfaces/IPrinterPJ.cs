using PrinterService;

namespace PrinterDriverPJ.Interfaces
{
    /// <summary>
    /// Internal driver contract that combines the remote and local printer interfaces.
    /// </summary>
    internal interface IPrinterPJ : IPrinterRemote, IPrinter
    {
        /// <summary>
        /// Asynchronous), retrieves quick data, and uses it to update Printer instance properties plus PrinterQueue (next and currentJob)
        /// </summary>
        void QuickRefreshCache();
    }
}
