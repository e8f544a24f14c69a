/*
 * One sanitized log file: its type, its path (which is zipped and then deleted), the time range it
 * covers, and when it was collected.
 */
using System;

namespace Gatherer.Model
{
    public class GathererSanitizedLog
    {
        public string Type {get; set;}
        public string FileName { get; set; }
        public DateTime? RangeStart { get; set; }
        public DateTime? RangeEnd { get; set; }
        public DateTime? CollectedAt { get; set; }
}
}
