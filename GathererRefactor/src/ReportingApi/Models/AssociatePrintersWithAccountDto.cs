/*
 * Request body posted to associate printers with an account. The JsonProperty names fix the
 * camelCase field names on the wire, whatever the C# property names are.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace GathererRefactor.ReportingApi.Models
{
    public class AssociatePrintersWithAccountDto
    {
        public class Printer
        {
            [JsonProperty("printerSerial")]
            public string PrinterSerial { get; set; }
            [JsonProperty("vendor")]
            public string Vendor { get; set; }
            [JsonProperty("model")]
            public string Model { get; set; }
            [JsonProperty("ipAddress")]
            public string IpAddress { get; set; }
            /// <summary>
            /// AssociatePrintersWithAccount fills this from the printer's Id, not from its serial
            /// number.
            /// </summary>
            [JsonProperty("uniqueId")]
            public string UniqueId { get; set; }
        }

        [JsonProperty("printers")]
        public List<Printer> Printers { get; set; }
    }
}
