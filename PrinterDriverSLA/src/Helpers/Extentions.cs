using System;

namespace PrinterDriverSLA.Helpers
{
    internal static class Extentions
    {
        /// <summary>
        /// Returns the UNIX (Epoch) time from a date
        /// </summary>
        /// <param name="dateTimeOffset">Nullable DateTime Offset</param>
        /// <returns>time in seconds. if the parameter was null, it'll return 0</returns>
        public static ulong ToUnixTime(this DateTimeOffset? dateTimeOffset)
        {
            if (dateTimeOffset.HasValue)
            {
                return (ulong)dateTimeOffset.Value.ToUnixTimeSeconds();
            }

            return 0;
        }
    }
}
