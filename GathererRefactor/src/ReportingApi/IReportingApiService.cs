using System.Collections.Generic;
using System.Threading.Tasks;
using GathererRefactor.Models;
using GathererRefactor.ReportingApi.Models;

namespace GathererRefactor.ReportingApi
{
    /// <summary>
    /// Client for the reporting service; watermarks let callers skip history and logs already
    /// uploaded.
    /// </summary>
    public interface IReportingApiService
    {
        /// <summary>
        /// Upload metrics file to usage-api 
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        Task UploadMetricsFile(UploadMetricsFileRequest request);

        /// <summary>
        /// Upload history file to usage-api
        /// </summary>
        /// <param name="request"></param>
        Task UploadHistoryFile(UploadHistoryFileRequest request);

        /// <summary>
        /// Sends metadata to usage-api such as accountId, printerId, printer model and vendor, IP address and Serial Number
        /// <param name="accountId"></param>
        /// <param name="printers">Printers to assosciate with accountId</param>
        /// </summary>
        Task AssociatePrintersWithAccount(string accountId, List<GathererPrinter> printers);

        /// <summary>
        /// Uploads log package
        /// </summary>
        /// <param name="request"></param>
        Task UploadLogFilePackage(UploadLogFilePackageRequest request);

        /// <summary>
        /// Get oldest history file watermark for each printer
        /// </summary>
        Task<Dictionary<System.Tuple<string, string>, string>> GetPrinterHistoryWatermarks(
            GetPrinterWatermarksRequest request);

        /// <summary>
        /// Get most recent log watermark for each printer
        /// <param name="request"></param>
        /// We need an internal user account id to retrieve results.
        /// Any internal accountId should work.
        /// <param name="accountId"></param>
        /// </summary>
        Task<Dictionary<System.Tuple<string, string>, string>> GetPrinterLogWatermarks(
            GetPrinterWatermarksRequest request, string accountId);
        
        /// <summary>
        /// Saves the file that was uploaded for documentation purposes
        /// Create an issue if you need anything more complicated than just the file contents
        /// </summary>
        void SaveUploadedFileLocally(string sourceFilePath, string destinationFileName);
    }
}
