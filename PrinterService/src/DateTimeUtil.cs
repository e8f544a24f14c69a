using System;

namespace PrinterService
{
    /// <summary>
    /// Conversions between DateTime and the Unix timestamps (seconds since 1970-01-01 UTC) the
    /// protocol carries.
    /// </summary>
    public static class DateTimeUtil
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// A local or unspecified time is taken as local time; times before 1970 give 0.
        /// </summary>
        public static ulong DateTimeToUnixTimestamp(DateTime dateTime)
        {
            var seconds = (dateTime.ToUniversalTime() - UnixEpoch).TotalSeconds;
            return seconds > 0 ? (ulong)seconds : 0;
        }

        public static ulong CurrentUtcUnixTimestamp()
        {
            return DateTimeToUnixTimestamp(DateTime.UtcNow);
        }

        /// <summary>
        /// Returns local time.
        /// </summary>
        public static DateTime UnixTimeStampToDateTime(ulong unixTimeStamp)
        {
            return UnixEpoch.AddSeconds(unixTimeStamp).ToLocalTime();
        }

        /// <summary>
        /// Returns local time.
        /// </summary>
        public static DateTime UnixTimeStampMillisecondsToDateTime(ulong unixTimeStampMilliseconds)
        {
            return UnixEpoch.AddMilliseconds(unixTimeStampMilliseconds).ToLocalTime();
        }

        public static ulong DateTimeTicksLocalToUnixTimeStamp(long localTicks)
        {
            return DateTimeToUnixTimestamp(new DateTime(localTicks, DateTimeKind.Local));
        }

        /// <summary>
        /// How far this machine's clock is ahead of the printer's; adding it to a printer time gives
        /// local time. Zero when the printer reports no time.
        /// </summary>
        public static TimeSpan GetTimeOffset(DateTime? printerSystemTime)
        {
            return printerSystemTime.HasValue ? DateTime.Now - printerSystemTime.Value : TimeSpan.Zero;
        }
    }
}
