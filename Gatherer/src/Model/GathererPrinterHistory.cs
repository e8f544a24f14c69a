/*
 * One printer's history: its jobs, canister readings and free-form metadata, from which the log
 * upload reads embeddedHaspSerial.
 */
using System.Collections.Generic;

namespace Gatherer.Model
{
    public class GathererPrinterHistory
    {
        public string Watermark { get; set; }

        public List<GathererPrinterHistoryJob> Jobs { get; set; }

        public List<GathererPrinterHistoryCanister> Canisters { get; set; }

        public Dictionary<string, string> PrinterHistoryMetadata { get; set; }
    }
}
