/*
 * One material canister, identified by serial, batch number and name, with its readings; IsSupport
 * is nullable, so it may be unset.
 */
using System.Collections.Generic;

namespace Gatherer.Model
{
    public class GathererPrinterHistoryCanister
    {
        public string Serial { get; set; }
        public string BatchNumber { get; set; }
        public bool? IsSupport { get; set; }

        public string Name { get; set; }

        public List<GathererPrinterHistoryCanisterValue> CanisterValues { get; set; }
    }
}
