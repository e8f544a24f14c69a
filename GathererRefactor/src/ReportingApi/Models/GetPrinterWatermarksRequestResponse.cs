/*
 * Input and per-printer output types for the watermark lookups. The request is mapped into a JSON
 * body, and each response item is stored under two keys: vendor plus serial, and vendor plus
 * unique id.
 */
using GathererRefactor.Models;
using System.Collections.Generic;

namespace GathererRefactor.ReportingApi.Models
{
    public class GetPrinterWatermarksRequest
    {
        public List<GathererPrinter> Printers { get; set; }

        public string DataServiceVersion { get; set; }

        public string PrinterServiceVersion { get; set; }

        public bool IsBi2Enabled { get; set; }
    }

    public class GetPrinterWatermarksResponse
    {
        public string Vendor { get; set; }

        public string PrinterSerial { get; set; }

        public string UniqueId { get; set; }

        public string IpAddress { get; set; }

        public string Watermark { get; set; }
    }
}
