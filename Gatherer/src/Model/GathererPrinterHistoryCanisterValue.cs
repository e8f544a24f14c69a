/*
 * One canister reading: a numeric value with its unit and event name, and an optional timestamp.
 */
using System;

namespace Gatherer.Model
{
    public class GathererPrinterHistoryCanisterValue
    {
        public DateTime? Timestamp { get; set; }
        public double Value { get; set; }
        public string EventName { get; set; }
        public string Unit { get; set; }
    }
}
