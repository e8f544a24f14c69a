/*
 * Describes one history upload: the zip bytes to send, and the printer and version values that go
 * into the URL path and query string.
 */
using GathererRefactor.Models;

namespace GathererRefactor.ReportingApi.Models
{
    public class UploadHistoryFileRequest
    {
        /// <summary>
        /// These bytes are sent as the request body and, when a debug folder is set, copied to
        /// disk.
        /// </summary>
        public byte[] Data { get; set; }
        public string PrinterVendor { get; set; }
        public string PrinterModel { get; set; }
        public string PrinterVersion { get; set; }
        public string PrinterSerial { get; set; }
        public string PrinterServiceVersion { get; set; }
        public string DataServiceVersion { get; set; }
        public string UniqueId { get; set; }
        public string PrinterIpAddress { get; set; }
        /// <summary>
        /// When this is false, the fullHistory query flag is left out rather than sent as false.
        /// </summary>
        public bool IsFullHistory { get; set; }
        public bool IsBi2Enabled { get; set; }
    }
}
