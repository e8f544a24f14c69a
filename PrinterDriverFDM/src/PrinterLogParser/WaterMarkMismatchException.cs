using System;

namespace PrinterDriverFDM.PrinterLogParser
{
    /// <summary>
    /// The log no longer holds the line a watermark points at; the log is then read from its start.
    /// </summary>
    public class WaterMarkMismatchException : Exception
    {
        public WaterMarkMismatchException(string message) : base(message)
        {
        }
    }
}
