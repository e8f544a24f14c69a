/*
 * Describes one log package upload: the zip file to stream, and the printer, version and watermark
 * values for the URL.
 */
using GathererRefactor.Models;

namespace GathererRefactor.ReportingApi.Models
{
    public class UploadLogFilePackageRequest
    {
        /// <summary>
        /// The file is opened for streaming during the upload and read again in full for the debug
        /// copy.
        /// </summary>
        public string FilePath { get; set; }
        public string PrinterVendor { get; set; }
        public string PrinterModel { get; set; }
        public string PrinterVersion { get; set; }
        public string PrinterSerial { get; set; }
        public string PrinterServiceVersion { get; set; }
        public string DataServiceVersion { get; set; }
        /// <summary>
        /// Sent as the logWatermark query parameter.
        /// </summary>
        public string Watermark { get; set; }
        public string UniqueId { get; set; }
        public string PrinterIpAddress { get; set; }
        /// <summary>
        /// When this is null, the embeddedHaspSerial parameter is left out.
        /// </summary>
        public string EmbeddedHaspSerial { get; set; }
        public bool IsBi2Enabled { get; set; }
        public bool IsOnDemandUpload { get; set; }
    }
}
