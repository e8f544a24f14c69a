using System;

namespace PrinterService.PSUtil
{
    /// <summary>
    /// Timer interface.
    /// </summary>
    public interface ITimer
    {
        /// <summary>
        /// Elapsed Event. Raised when a time interval has elapsed.
        /// </summary>
        event EventHandler Elapsed;

        /// <summary>
        /// Start Time.
        /// </summary>
        void Start();

        /// <summary>
        /// Stop Timer.
        /// </summary>
        void Stop();
    }
}
