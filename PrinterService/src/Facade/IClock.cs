namespace PrinterService.Facade
{
    /// <summary>Clock - Proxies all Date Time Utilities </summary>
    public interface IClock
    {
        /// <summary>
        /// Returns the Time in UTC Format.
        /// </summary>
        /// <returns>System.DateTime UTC datetime.</returns>
        System.DateTime UtcNow();

        /// <summary>
        /// Returns the number of seconds since the Unix epoch.
        /// https://en.wikipedia.org/wiki/Unix_time
        /// </summary>
        /// <returns>ulong UnixTimestamp in seconds.</returns>
        ulong UtcNowUnixTimestamp();
    }
}
