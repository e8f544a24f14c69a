/*
 * Supplies the current UTC time through IClock and converts times to whole seconds since the Unix
 * epoch.
 */
using System;

namespace PrinterService.Facade
{
    public class Clock : IClock
    {
        public static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public DateTime UtcNow()
        {
            return DateTime.UtcNow;
        }
        
        public ulong UtcNowUnixTimestamp()
        {
            return DateTimeToUnixTimestamp(UtcNow());
        }
        
        public static ulong DateTimeToUnixTimestamp(DateTime dateTime)
        {
            // The time is converted to UTC first, and the cast drops fractions, so 1.9 seconds
            // after the epoch gives 1.
            return (ulong)(dateTime.ToUniversalTime() - Epoch).TotalSeconds;
        }
    }
}
