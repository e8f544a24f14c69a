/*
 * Lists the printer statuses reported to clients, numbered 0 to 13 without gaps.
 */
namespace Common.Data.Enums
{
    /// <summary>
    /// Printer status reported to clients.
    /// </summary>
    public enum ePrinterStatus
    {
        Disconnected = 0,
        GettingConnectedToPrinter = 1,
        /// <summary>
        /// From here on the names match eTrayState but the values differ: Opened is 2 here and 10
        /// there.
        /// </summary>
        Opened = 2,
        Prepareing = 3,
        Prepared = 4,
        Printing = 5,
        Pausing = 6,
        Paused = 7,
        Aborting = 8,
        Aborted = 9,
        Completing = 10,
        Completed = 11,
        CompletionSuccessfulConditional = 12,
        Error = 13
    }
}
