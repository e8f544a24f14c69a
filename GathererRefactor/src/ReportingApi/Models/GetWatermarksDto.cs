/*
 * JSON body for the watermark lookups. It carries the version strings, the account and flag
 * values, and one entry per printer with its identity, address and printer version, all under
 * fixed camelCase names.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace GathererRefactor.ReportingApi.Models
{
    public class GetWatermarksDto
    {
        public class Printer
        {
            [JsonProperty("printerSerial")]
            public string PrinterSerial { get; set; }
            [JsonProperty("uniqueId")]
            public string UniqueId { get; set; }
            [JsonProperty("ipAddress")]
            public string IpAddress { get; set; }
            [JsonProperty("vendor")]
            public string Vendor { get; set; }
            [JsonProperty("model")]
            public string Model { get; set; }
            [JsonProperty("printerVersion")]
            public string PrinterVersion { get; set; }
        }

        [JsonProperty("printerServiceVersion")]
        public string PrinterServiceVersion { get; set; }
        [JsonProperty("dataServiceVersion")]
        public string DataServiceVersion { get; set; }

        [JsonProperty("printers")]
        public List<Printer> Printers { get; set; }
        
        /// <summary>
        /// Left null by the history lookup, which passes no account id; Json.NET then writes it as
        /// a JSON null.
        /// </summary>
        [JsonProperty("accountId")]
        public string AccountId { get; set; }
        
        /// <summary>
        /// Always serialized as true or false. It is never left out.
        /// </summary>
        [JsonProperty("isBi2Enabled")]
        public bool IsBi2Enabled { get; set; }
    }
}
