using RestSharp;
using GALSATO.Client;
using GALSATO.Model;

namespace GALSATO.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IDefaultApi : IApiAccessor
    {
        #region Synchronous Operations
        /// <remarks>
        /// Send a job to the printer
        /// </remarks>
        /// <exception cref="GALSATO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="jobfile">If provided the job to send to the printer.</param>
        /// <param name="jobName">The print job name.</param>
        /// <returns>JobResponsePBF</returns>
        JobResponsePBF JobPost(System.IO.Stream jobfile, string jobName);
        /// <remarks>
        /// Send a job to the printer
        /// </remarks>
        /// <exception cref="GALSATO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="jobfile">If provided the job to send to the printer.</param>
        /// <param name="jobName">The print job name.</param>
        /// <returns>ApiResponse of JobResponsePBF</returns>
        ApiResponse<JobResponsePBF> JobPostWithHttpInfo(System.IO.Stream jobfile, string jobName);
        /// <remarks>
        /// Retrives state and queue of jobs on the printer.
        /// </remarks>
        /// <exception cref="GALSATO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="watermark">Used to query only for changes that are newer than the watermark. Will  return all jobs if the value is 0.</param>
        /// <returns>PrintJobResponsePBF</returns>
        PrintJobResponsePBF JobsGet(string watermark = null);
        /// <remarks>
        /// Retrives state and queue of jobs on the printer.
        /// </remarks>
        /// <exception cref="GALSATO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="watermark">Used to query only for changes that are newer than the watermark. Will  return all jobs if the value is 0.</param>
        /// <returns>ApiResponse of PrintJobResponsePBF</returns>
        ApiResponse<PrintJobResponsePBF> JobsGetWithHttpInfo(string watermark = null);
        /// <remarks>
        /// Retrives log files updated since a timestamp
        /// </remarks>
        /// <exception cref="GALSATO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="watermark">Used to query only for changes that are newer than the watermark. Will  return all files if the value is 0.</param>
        /// <returns>System.IO.Stream</returns>
        System.IO.Stream LogFilesGet(string watermark = null);
        /// <remarks>
        /// Retrives log files updated since a timestamp
        /// </remarks>
        /// <exception cref="GALSATO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="watermark">Used to query only for changes that are newer than the watermark. Will  return all files if the value is 0.</param>
        /// <returns>ApiResponse of System.IO.Stream</returns>
        ApiResponse<System.IO.Stream> LogFilesGetWithHttpInfo(string watermark = null);
        /// <remarks>
        /// Retrives profile information about the printer.
        /// </remarks>
        /// <exception cref="GALSATO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>PrinterProfilePBF</returns>
        PrinterProfilePBF ProfileGet();
        /// <remarks>
        /// Retrives profile information about the printer.
        /// </remarks>
        /// <exception cref="GALSATO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of PrinterProfilePBF</returns>
        ApiResponse<PrinterProfilePBF> ProfileGetWithHttpInfo();
        /// <remarks>
        /// Retrives the current status of the printer.
        /// </remarks>
        /// <exception cref="GALSATO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>PrinterStatusPBF</returns>
        PrinterStatusPBF StatusGet();
        /// <remarks>
        /// Retrives the current status of the printer.
        /// </remarks>
        /// <exception cref="GALSATO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of PrinterStatusPBF</returns>
        ApiResponse<PrinterStatusPBF> StatusGetWithHttpInfo();
        /// <remarks>
        /// Retrives support logs
        /// </remarks>
        /// <exception cref="GALSATO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>System.IO.Stream</returns>
        System.IO.Stream SupportLogsGet();
        /// <remarks>
        /// Retrives support logs
        /// </remarks>
        /// <exception cref="GALSATO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of System.IO.Stream</returns>
        ApiResponse<System.IO.Stream> SupportLogsGetWithHttpInfo();
        #endregion Synchronous Operations
        #region Asynchronous Operations
        /// <remarks>
        /// Send a job to the printer
        /// </remarks>
        /// <exception cref="GALSATO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="jobfile">If provided the job to send to the printer.</param>
        /// <param name="jobName">The print job name.</param>
        /// <returns>Task of JobResponsePBF</returns>
        System.Threading.Tasks.Task<JobResponsePBF> JobPostAsync(System.IO.Stream jobfile, string jobName);
        /// <remarks>
        /// Send a job to the printer
        /// </remarks>
        /// <exception cref="GALSATO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="jobfile">If provided the job to send to the printer.</param>
        /// <param name="jobName">The print job name.</param>
        /// <returns>Task of ApiResponse (JobResponsePBF)</returns>
        System.Threading.Tasks.Task<ApiResponse<JobResponsePBF>> JobPostAsyncWithHttpInfo(System.IO.Stream jobfile, string jobName);
        /// <remarks>
        /// Retrives state and queue of jobs on the printer.
        /// </remarks>
        /// <exception cref="GALSATO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="watermark">Used to query only for changes that are newer than the watermark. Will  return all jobs if the value is 0.</param>
        /// <returns>Task of PrintJobResponsePBF</returns>
        System.Threading.Tasks.Task<PrintJobResponsePBF> JobsGetAsync(string watermark = null);
        /// <remarks>
        /// Retrives state and queue of jobs on the printer.
        /// </remarks>
        /// <exception cref="GALSATO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="watermark">Used to query only for changes that are newer than the watermark. Will  return all jobs if the value is 0.</param>
        /// <returns>Task of ApiResponse (PrintJobResponsePBF)</returns>
        System.Threading.Tasks.Task<ApiResponse<PrintJobResponsePBF>> JobsGetAsyncWithHttpInfo(string watermark = null);
        /// <remarks>
        /// Retrives log files updated since a timestamp
        /// </remarks>
        /// <exception cref="GALSATO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="watermark">Used to query only for changes that are newer than the watermark. Will  return all files if the value is 0.</param>
        /// <returns>Task of System.IO.Stream</returns>
        System.Threading.Tasks.Task<System.IO.Stream> LogFilesGetAsync(string watermark = null);
        /// <remarks>
        /// Retrives log files updated since a timestamp
        /// </remarks>
        /// <exception cref="GALSATO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="watermark">Used to query only for changes that are newer than the watermark. Will  return all files if the value is 0.</param>
        /// <returns>Task of ApiResponse (System.IO.Stream)</returns>
        System.Threading.Tasks.Task<ApiResponse<System.IO.Stream>> LogFilesGetAsyncWithHttpInfo(string watermark = null);
        /// <remarks>
        /// Retrives profile information about the printer.
        /// </remarks>
        /// <exception cref="GALSATO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of PrinterProfilePBF</returns>
        System.Threading.Tasks.Task<PrinterProfilePBF> ProfileGetAsync();
        /// <remarks>
        /// Retrives profile information about the printer.
        /// </remarks>
        /// <exception cref="GALSATO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse (PrinterProfilePBF)</returns>
        System.Threading.Tasks.Task<ApiResponse<PrinterProfilePBF>> ProfileGetAsyncWithHttpInfo();
        /// <remarks>
        /// Retrives the current status of the printer.
        /// </remarks>
        /// <exception cref="GALSATO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of PrinterStatusPBF</returns>
        System.Threading.Tasks.Task<PrinterStatusPBF> StatusGetAsync();
        /// <remarks>
        /// Retrives the current status of the printer.
        /// </remarks>
        /// <exception cref="GALSATO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse (PrinterStatusPBF)</returns>
        System.Threading.Tasks.Task<ApiResponse<PrinterStatusPBF>> StatusGetAsyncWithHttpInfo();
        /// <remarks>
        /// Retrives support logs
        /// </remarks>
        /// <exception cref="GALSATO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of System.IO.Stream</returns>
        System.Threading.Tasks.Task<System.IO.Stream> SupportLogsGetAsync();
        /// <remarks>
        /// Retrives support logs
        /// </remarks>
        /// <exception cref="GALSATO.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse (System.IO.Stream)</returns>
        System.Threading.Tasks.Task<ApiResponse<System.IO.Stream>> SupportLogsGetAsyncWithHttpInfo();
        #endregion Asynchronous Operations
    }
}
