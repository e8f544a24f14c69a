/*
 * Converts between DateTime values and whole seconds counted from the Unix epoch, held as an
 * unspecified-kind DateTime, so no time-zone conversion takes place.
 */
using System;

namespace JobManager.SlicerWrapper.Utils
{
    public static class DateTimeExtensions
    {
        private static readonly DateTime UnixZeroTime = new DateTime(1970, 1, 1);

        public static ulong ToUnixTimestamp(this DateTime instance)
        {
            if (instance < UnixZeroTime)
            {
                throw new ArgumentOutOfRangeException(nameof(instance), instance, string.Format("Value cannot be less than '{0:yyyy-MM-dd HH:mm:ss.fff}'.", UnixZeroTime));
            }

            // The cast drops fractional seconds, so 90.7 seconds after the epoch becomes 90;
            // earlier values were rejected above because they would be negative.
            return (ulong) instance.Subtract(UnixZeroTime).TotalSeconds;
        }

        public static DateTime FromUnixTimestamp(ulong timestamp)
        {
            return UnixZeroTime.AddSeconds(timestamp);
        }
    }
}
