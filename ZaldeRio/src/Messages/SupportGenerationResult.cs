/*
 * Reports the result of support generation. It holds an STL path for each item and the anchor
 * points left unsupported for each item. Status is stored as an int and starts as
 * ErrorSupportGeneration until it is set to OkSupportGeneration.
 */
using System.Collections.Generic;
using TrayData;

namespace ZaldeRio.Messages
{
    public class SupportGenerationResult
    {
        public enum SupportGenerationRc
        {
            OkSupportGeneration,
            ErrorSupportGeneration
        };

        public Dictionary<string, string> STLpathPerItem { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Stored as int rather than as the enum, with 0 for OkSupportGeneration and 1 for
        /// ErrorSupportGeneration.
        /// </summary>
        public int Status { get; set; } = (int)SupportGenerationRc.ErrorSupportGeneration;

        public Dictionary<string, List<Point>> UnsupportedAnchorsPerItem { get; set; } = new Dictionary<string, List<Point>>();
    }
}
