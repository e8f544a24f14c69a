/*
 * A batch of sanitized log files, plus the watermark that is sent when they are uploaded.
 */
using System.Collections.Generic;

namespace Gatherer.Model
{
    public class GathererSanitizedLogsResponse
    {
        public List<GathererSanitizedLog> Logs { get; set; }
        public string Watermark { get; set; }
    }
}
