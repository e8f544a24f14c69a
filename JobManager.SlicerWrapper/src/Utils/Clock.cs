/*
 * Supplies the local current time and DateTime.MinValue through IClock.
 */
using System;

namespace JobManager.SlicerWrapper.Utils
{
    public class Clock : IClock
    {
        public DateTime Now => DateTime.Now;

        public DateTime MinValue => DateTime.MinValue;
    }
}
