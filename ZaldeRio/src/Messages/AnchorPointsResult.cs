/*
 * Holds generated anchor points per item key, with Status left at ErrorAnchorGeneration (1) until
 * a caller sets OkAnchorGeneration (0).
 */
using System.Collections.Generic;
using TrayData;

namespace ZaldeRio.Messages
{
    public class AnchorPointsResult
    {
        public Dictionary<string, List<Point>> PointsPerItem { get; set; } = new Dictionary<string, List<Point>>();

        public int Status { get; set; } = (int)AnchorGenerationRc.ErrorAnchorGeneration;

        public enum AnchorGenerationRc
        {
            OkAnchorGeneration = 0,
            ErrorAnchorGeneration = 1
        }
    }
}
