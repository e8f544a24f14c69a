using System.Collections.Generic;
using System.Threading.Tasks;
using PrinterDriverORIGIN.Models;
using PrinterService;

namespace PrinterDriverORIGIN.Interfaces
{
    /// <summary>
    /// Calls to the print-management service; token handling comes from ITokenActions.
    /// </summary>
    public interface IOriginAPI : ITokenActions
    {
        /// <summary>
        /// An API call for user information for the user account belonging to the token used to access the API.
        /// </summary>
        /// <returns></returns>
        Task<UserInfoModel> UserInfo();

        /// <summary>
        /// Get all the printer info available to the current user
        /// </summary>
        /// <returns></returns>
        Task<OriginPrinterModel[]> PrintersInfo();

        /// <summary>
        /// Get information about a particular printer
        /// </summary>
        /// <returns></returns>
        Task<OriginPrinterModel[]> PrintersInfo(string printersId);

        /// <summary>
        /// Get information printers
        /// </summary>
        /// <returns></returns>
        Task<OriginPrinterModel[]> PrintersInfo(string[] printersId);
        
        /// <summary>
        /// Get a light weight printer status
        /// </summary>
        /// <returns></returns>
        Task<bool> PrinterStatusOk(string printerId);
        /// <summary>
        /// Keyed by printer id, so each id yields at most one entry.
        /// </summary>
        Task<Dictionary<string, OriginPrinterSlimModel>> GetPrintersStatuses(string[] printerIds);

        /// <summary>
        /// Returns the list of prints on a printer
        /// </summary>
        /// <param name="printerId"></param>
        /// <param name="maxHistory"></param>
        /// <returns></returns>
        Task<OriginPrinterHistory> GetPrinterHistory(string printerId, int maxHistory);

        /// <summary>
        /// Create Print Job
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<JobData> CreateJob(CreateJobModel model);

        /// <summary>
        /// Get job data
        /// </summary>
        /// <param name="printerId"></param>
        /// <param name="maxJobs"></param>
        /// <returns></returns>
        Task<JobsData> GetJobs(string printerId, int maxJobs);

        /// <summary>
        /// Delete Job
        /// </summary>
        /// <param name="printerId"></param>
        /// <param name="jobId"></param>
        /// <returns></returns>
        Task<bool> DeleteJob(string printerId, string jobId);

        /// <summary>
        /// Bump Print Job
        /// </summary>
        /// <param name="id"></param>
        /// <param name="jobId"></param>
        /// <returns></returns>
        Task<bool> BumpPrintJob(string id, string jobId);
    }
}
