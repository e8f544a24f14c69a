/*
 * Carries a printer's custom values back to a caller: a list of per-table entries and a separate
 * string, in fixed body order.
 */
using Common.Data.Helpers.Database;
using System.Collections.Generic;
using System.ServiceModel;

namespace Common.Data.Messages
{
    /// <summary>
    /// The results from a request for the custom values.
    /// </summary>
    [MessageContract]
    public class GetPrinterCustomValuesResult
    {
        /// <summary>
        /// The list starts empty rather than null, so callers can add tables directly.
        /// </summary>
        public GetPrinterCustomValuesResult() => CustomValuesPerTable = new List<CustomValuesTable>();

        [MessageBodyMember(Order = 1)]
        public List<CustomValuesTable> CustomValuesPerTable { get; set; }

        [MessageBodyMember(Order = 2)]
        public string CustomValuesPerTableZipJSON { get; set; }
    }
}
