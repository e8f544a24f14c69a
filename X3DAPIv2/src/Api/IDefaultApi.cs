using System.IO;
using System.Threading.Tasks;
using RestSharp;
using X3DAPIv2.Client;
using X3DAPIv2.Model;

namespace X3DAPIv2.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IDefaultApi : IApiAccessor
    {
        #region Synchronous Operations

        /// <summary>
        /// Starts a print job
        /// </summary>
        /// <remarks>
        /// Submits a print job and initiates the printing process
        /// </remarks>
        /// <exception cref="X3DAPIv2.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="jobfile">3MF formatted data</param>
        /// <param name="jobName">Name of print job</param>
        /// <returns>JobResponsePBF</returns>
        JobResponsePBF JobPost(Stream jobfile, string jobName);

        /// <summary>
        /// Starts a print job
        /// </summary>
        /// <remarks>
        /// Submits a print job and initiates the printing process
        /// </remarks>
        /// <exception cref="X3DAPIv2.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="jobfile">3MF formatted data</param>
        /// <param name="jobName">Name of print job</param>
        /// <returns>ApiResponse of JobResponsePBF</returns>
        ApiResponse<JobResponsePBF> JobPostWithHttpInfo(Stream jobfile, string jobName);
        /// <summary>
        /// Queries the job queue
        /// </summary>
        /// <remarks>
        /// Request a list of currently queued print jobs
        /// </remarks>
        /// <exception cref="X3DAPIv2.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="watermark">Modifier for GET request - paginated response (optional)</param>
        /// <returns>PrintJobResponsePBF</returns>
        PrintJobResponsePBF JobsGet(string watermark = null);

        /// <summary>
        /// Queries the job queue
        /// </summary>
        /// <remarks>
        /// Request a list of currently queued print jobs
        /// </remarks>
        /// <exception cref="X3DAPIv2.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="watermark">Modifier for GET request - paginated response (optional)</param>
        /// <returns>ApiResponse of PrintJobResponsePBF</returns>
        ApiResponse<PrintJobResponsePBF> JobsGetWithHttpInfo(string watermark = null);
        /// <summary>
        /// Sends back zip archive containing all log files
        /// </summary>
        /// <remarks>
        /// Packages and sends all log files contained on the printer in a zip archive
        /// </remarks>
        /// <exception cref="X3DAPIv2.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="watermark">Modifier for PUT request - indicates log extraction type (optional)</param>
        /// <param name="requestType">Modifier for PUT request - indicates status update event log retrieval (optional)</param>
        /// <returns>Stream</returns>
        Stream LogFilesGet(string watermark = null, string requestType = null);

        /// <summary>
        /// Sends back zip archive containing all log files
        /// </summary>
        /// <remarks>
        /// Packages and sends all log files contained on the printer in a zip archive
        /// </remarks>
        /// <exception cref="X3DAPIv2.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="watermark">Modifier for PUT request - indicates log extraction type (optional)</param>
        /// <param name="requestType">Modifier for PUT request - indicates status update event log retrieval (optional)</param>
        /// <returns>ApiResponse of Stream</returns>
        ApiResponse<Stream> LogFilesGetWithHttpInfo(string watermark = null, string requestType = null);
        /// <summary>
        /// Gets printer profile
        /// </summary>
        /// <remarks>
        /// Returns all printer profile information 
        /// </remarks>
        /// <exception cref="X3DAPIv2.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>PrinterProfilePBF</returns>
        PrinterProfilePBF ProfileGet();

        /// <summary>
        /// Gets printer profile
        /// </summary>
        /// <remarks>
        /// Returns all printer profile information 
        /// </remarks>
        /// <exception cref="X3DAPIv2.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of PrinterProfilePBF</returns>
        ApiResponse<PrinterProfilePBF> ProfileGetWithHttpInfo();
        /// <summary>
        /// Gets printer status
        /// </summary>
        /// <remarks>
        /// Returns all operating information about the printer
        /// </remarks>
        /// <exception cref="X3DAPIv2.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>PrinterStatusPBF</returns>
        PrinterStatusPBF StatusGet();

        /// <summary>
        /// Gets printer status
        /// </summary>
        /// <remarks>
        /// Returns all operating information about the printer
        /// </remarks>
        /// <exception cref="X3DAPIv2.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of PrinterStatusPBF</returns>
        ApiResponse<PrinterStatusPBF> StatusGetWithHttpInfo();
        /// <summary>
        /// Sends back zip archive containing all support logs
        /// </summary>
        /// <remarks>
        /// Packages and sends all support logs contained on the printer in a zip archive
        /// </remarks>
        /// <exception cref="X3DAPIv2.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Stream</returns>
        Stream SupportLogsGet();

        /// <summary>
        /// Sends back zip archive containing all support logs
        /// </summary>
        /// <remarks>
        /// Packages and sends all support logs contained on the printer in a zip archive
        /// </remarks>
        /// <exception cref="X3DAPIv2.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>ApiResponse of Stream</returns>
        ApiResponse<Stream> SupportLogsGetWithHttpInfo();
        #endregion Synchronous Operations
        #region Asynchronous Operations

        /// <summary>
        /// Starts a print job
        /// </summary>
        /// <remarks>
        /// Submits a print job and initiates the printing process
        /// </remarks>
        /// <exception cref="X3DAPIv2.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="jobfile">3MF formatted data</param>
        /// <param name="jobName">Name of print job</param>
        /// <returns>Task of JobResponsePBF</returns>
        System.Threading.Tasks.Task<JobResponsePBF> JobPostAsync(Stream jobfile, string jobName);

        /// <summary>
        /// Starts a print job
        /// </summary>
        /// <remarks>
        /// Submits a print job and initiates the printing process
        /// </remarks>
        /// <exception cref="X3DAPIv2.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="jobfile">3MF formatted data</param>
        /// <param name="jobName">Name of print job</param>
        /// <returns>Task of ApiResponse (JobResponsePBF)</returns>
        System.Threading.Tasks.Task<ApiResponse<JobResponsePBF>> JobPostAsyncWithHttpInfo(Stream jobfile, string jobName);
        /// <summary>
        /// Queries the job queue
        /// </summary>
        /// <remarks>
        /// Request a list of currently queued print jobs
        /// </remarks>
        /// <exception cref="X3DAPIv2.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="watermark">Modifier for GET request - paginated response (optional)</param>
        /// <returns>Task of PrintJobResponsePBF</returns>
        System.Threading.Tasks.Task<PrintJobResponsePBF> JobsGetAsync(string watermark = null);

        /// <summary>
        /// Queries the job queue
        /// </summary>
        /// <remarks>
        /// Request a list of currently queued print jobs
        /// </remarks>
        /// <exception cref="X3DAPIv2.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="watermark">Modifier for GET request - paginated response (optional)</param>
        /// <returns>Task of ApiResponse (PrintJobResponsePBF)</returns>
        System.Threading.Tasks.Task<ApiResponse<PrintJobResponsePBF>> JobsGetAsyncWithHttpInfo(string watermark = null);
        /// <summary>
        /// Sends back zip archive containing all log files
        /// </summary>
        /// <remarks>
        /// Packages and sends all log files contained on the printer in a zip archive
        /// </remarks>
        /// <exception cref="X3DAPIv2.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="watermark">Modifier for PUT request - indicates log extraction type (optional)</param>
        /// <param name="requestType">Modifier for PUT request - indicates status update event log retrieval (optional)</param>
        /// <returns>Task of Stream</returns>
        System.Threading.Tasks.Task<Stream> LogFilesGetAsync(string watermark = null, string requestType = null);

        /// <summary>
        /// Sends back zip archive containing all log files
        /// </summary>
        /// <remarks>
        /// Packages and sends all log files contained on the printer in a zip archive
        /// </remarks>
        /// <exception cref="X3DAPIv2.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="watermark">Modifier for PUT request - indicates log extraction type (optional)</param>
        /// <param name="requestType">Modifier for PUT request - indicates status update event log retrieval (optional)</param>
        /// <returns>Task of ApiResponse (Stream)</returns>
        System.Threading.Tasks.Task<ApiResponse<Stream>> LogFilesGetAsyncWithHttpInfo(string watermark = null, string requestType = null);
        /// <summary>
        /// Gets printer profile
        /// </summary>
        /// <remarks>
        /// Returns all printer profile information 
        /// </remarks>
        /// <exception cref="X3DAPIv2.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of PrinterProfilePBF</returns>
        System.Threading.Tasks.Task<PrinterProfilePBF> ProfileGetAsync();

        /// <summary>
        /// Gets printer profile
        /// </summary>
        /// <remarks>
        /// Returns all printer profile information 
        /// </remarks>
        /// <exception cref="X3DAPIv2.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse (PrinterProfilePBF)</returns>
        System.Threading.Tasks.Task<ApiResponse<PrinterProfilePBF>> ProfileGetAsyncWithHttpInfo();
        /// <summary>
        /// Gets printer status
        /// </summary>
        /// <remarks>
        /// Returns all operating information about the printer
        /// </remarks>
        /// <exception cref="X3DAPIv2.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of PrinterStatusPBF</returns>
        System.Threading.Tasks.Task<PrinterStatusPBF> StatusGetAsync();

        /// <summary>
        /// Gets printer status
        /// </summary>
        /// <remarks>
        /// Returns all operating information about the printer
        /// </remarks>
        /// <exception cref="X3DAPIv2.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse (PrinterStatusPBF)</returns>
        System.Threading.Tasks.Task<ApiResponse<PrinterStatusPBF>> StatusGetAsyncWithHttpInfo();
        /// <summary>
        /// Sends back zip archive containing all support logs
        /// </summary>
        /// <remarks>
        /// Packages and sends all support logs contained on the printer in a zip archive
        /// </remarks>
        /// <exception cref="X3DAPIv2.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of Stream</returns>
        System.Threading.Tasks.Task<Stream> SupportLogsGetAsync();

        /// <summary>
        /// Sends back zip archive containing all support logs
        /// </summary>
        /// <remarks>
        /// Packages and sends all support logs contained on the printer in a zip archive
        /// </remarks>
        /// <exception cref="X3DAPIv2.Client.ApiException">Thrown when fails to make API call</exception>
        /// <returns>Task of ApiResponse (Stream)</returns>
        System.Threading.Tasks.Task<ApiResponse<Stream>> SupportLogsGetAsyncWithHttpInfo();
        #endregion Asynchronous Operations
    }

}
