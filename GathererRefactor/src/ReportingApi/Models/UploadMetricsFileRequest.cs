/*
 * Names the metrics file to stream and the printer type that forms its upload path.
 */
namespace GathererRefactor.ReportingApi.Models
{
    public class UploadMetricsFileRequest
    {
        public string PrinterType { get; set; }
        public string FilePath { get; set; }
    }
}
