/*
 * One print job in a printer's history. It holds identifiers and completion status, and actual and
 * estimated durations as unsigned 64-bit numbers. It also has optional start and end times, the
 * materials used, owner, name and free-form properties.
 */
using System;
using System.Collections.Generic;

namespace Gatherer.Model
{
    public class GathererPrinterHistoryJob
    {
        public string Id { get; set; }
        public string MivovexId { get; set; }
        public string CompletionStatus { get; set; }
        public UInt64 DurationActual { get; set; }
        public UInt64 DurationEstimated { get; set; }
        public DateTime? EndTime { get; set; }
        public DateTime? StartTime { get; set; }

        public List<GathererPrinterHistoryMaterial> Materials { get; set; }
        public Dictionary<string, string> Properties { get; set; }
        public string Owner { get; set; }
        public string Name { get; set; }
    }
}
