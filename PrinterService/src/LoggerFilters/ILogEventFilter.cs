using NLog;

namespace PrinterService.LoggerFilters
{
    /// <summary>Logger filter to match
    /// log events.</summary>
    public interface ILogEventFilter
    {
        /// <summary> Match the Log events </summary>
        /// <param name="logEvent"> Log event that is pending. </param>
        /// <returns> True if match is successful.</returns>
        bool Match(LogEventInfo logEvent);
    }
}
