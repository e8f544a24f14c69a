/*
 * Records one canister's identity and its time-stamped counter readings for a historic print job.
 * Partial records of the same canister can be combined with MergeWithCanister: newer non-empty
 * identity fields win, and all readings are appended.
 */
using System.Collections.Generic;

namespace PrinterService
{
    public class HistoricPrintJobCanister
    {
        public string Serial { get; set; }

        public string BatchNumber { get; set; }

        /// <summary>
        /// Private setter plus constructor initialisation mean the list is never replaced from
        /// outside and is non-null after construction.
        /// </summary>
        public List<HistoricPrintJobCanisterValue> CanisterValues { get; private set; }

        public bool? IsSupport { get; set; }

        public string Name { get; set; }

        public HistoricPrintJobCanister()
        {
            CanisterValues = new List<HistoricPrintJobCanisterValue>();
        }

        /// <summary>
        /// Appends one reading; earlier readings with the same timestamp are kept, not replaced.
        /// </summary>
        public virtual void AddCanisterCounterValue(ulong timestamp, double value, string valueUnit, string eventName)
        {
            CanisterValues.Add(new HistoricPrintJobCanisterValue { Timestamp = timestamp, Value = value, Unit = valueUnit, eventName = eventName});
        }

        /// <summary>
        /// Only non-empty BatchNumber and Name and a non-null IsSupport overwrite this canister's
        /// values, so an incomplete record cannot blank out known data. Serial is never changed.
        /// The other canister's readings are appended after the existing ones, with no sorting or
        /// de-duplication, and the same value objects end up in both lists.
        /// </summary>
        public void MergeWithCanister(HistoricPrintJobCanister historicPrintJobCanister)
        {
            if (!string.IsNullOrEmpty(historicPrintJobCanister.BatchNumber))
            {
                BatchNumber = historicPrintJobCanister.BatchNumber;
            }
            
            if (!string.IsNullOrEmpty(historicPrintJobCanister.Name))
            {
                Name = historicPrintJobCanister.Name;
            }

            if (historicPrintJobCanister.IsSupport != null)
            {
                IsSupport = historicPrintJobCanister.IsSupport;
            }

            CanisterValues.AddRange(historicPrintJobCanister.CanisterValues);
        }
    }

    public class HistoricPrintJobCanisterValue
    {
        public ulong Timestamp { get; set; }
        public double Value { get; set; }
        public string eventName { get; set; }
        public string Unit { get; set; }
    }
}
