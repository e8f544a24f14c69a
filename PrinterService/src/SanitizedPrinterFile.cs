using System;

namespace PrinterService
{
    /// <summary>
    /// Provides access to a sanitized printer file (duplicate entries removed, missing entries added).
    /// </summary>
    public class SanitizedPrinterFile
    {
        /// <summary>
        /// Default constructor of the sanitized printer file.
        /// </summary>
        public SanitizedPrinterFile()
        {
            // Unix time in whole seconds, truncated toward zero, taken from the system clock
            // rather than an IClock, so tests cannot control it. It is set once and is read-only
            // from outside the class.
            CollectedAt = (ulong)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
        }

        /// <summary>
        /// Gets or sets the path of the printer file.
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// Gets or sets the type of the sanitized printer file.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Gets or sets the first line number of printer file.
        /// </summary>
        public ulong RangeStart { get; set; }

        /// <summary>
        /// Gets or sets the last line number of the printer file.
        /// </summary>
        public ulong RangeEnd { get; set; }

        /// <summary>
        /// Gets or sets the timestamp in UTC when the file was collected.
        /// </summary>
        public ulong CollectedAt { get; private set; }
    }
}
